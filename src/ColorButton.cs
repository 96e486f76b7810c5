using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A palette button: a colour with its number.
/// </summary>
public class ColorButton : MonoBehaviour
{
    [SerializeField] private Button button;
    [SerializeField] private Image colorImage;
    [SerializeField] private Text numberText;
    [SerializeField] private GameObject selectedMark;

    public Color Color { get; private set; }

    /// <summary>
    /// A second Init leaves the first listener in place, so one click would then invoke both.
    /// </summary>
    public void Init(int number, Color color, Action<int> onClick)
    {
        Color = color;
        // Number 3 gives the object the name "Color3".
        gameObject.name = "Color" + number;
        colorImage.color = color;
        numberText.text = number.ToString();
        button.onClick.AddListener(() => onClick(number));
    }

    public void SetSelected(bool value)
    {
        selectedMark.SetActive(value);
    }
}
