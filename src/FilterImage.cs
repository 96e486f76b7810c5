/*
 * Pooled RawImage wrapper. Init records the starting color, and Setup moves and recolors the image
 * only when the values differ. Deactivating through SetActive(false) restores the recorded color,
 * so Init must run before the first return to the pool.
 */
using UnityEngine;
using UnityEngine.UI;

using Elronex.Core.Management;

public class FilterImage : PoolObject
{
    [SerializeField] private RawImage image;

    public RawImage Image => image;

    private Sprite originalSprite;

    private Color originalColor;

    private bool isInit;

    public void Init()
    {
        originalColor = image.color;
    }

    public void Setup(Vector3 position, Color color)
    {
        if (Image.rectTransform.localPosition != position)
        {
            Image.rectTransform.localPosition = position;
        }

        if (Image.color != color)
        {
            Image.color = color;
        }
    }

    public override void Disable()
    {
        image.color = originalColor;
    }

    public override void SetActive(bool value)
    {
        gameObject.SetActive(value);

        if (!value)
        {
            Disable();
        }
    }

    /// <summary>
    /// Editor reset fills image from a RawImage on the same object.
    /// </summary>
    private void Reset()
    {
        image = GetComponent<RawImage>();
    }
}
