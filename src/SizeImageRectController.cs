/*
 * At start, makes each listed rect square. When width/height is under 0.57, the height is set to
 * the rect's width; otherwise the rect is anchored at its parent's centre and its width set to its
 * height.
 */
using UnityEngine;

public class SizeImageRectController : MonoBehaviour
{
    [SerializeField] private RectTransform[] currentRects;
    
    private void Start()
    {
        var _aspectRatio = (float)Screen.width/Screen.height;
        for (int i = 0; i < currentRects.Length; i++)
        {
            // A 1080x1920 screen gives 0.5625, so it takes the first branch.
            if(_aspectRatio < 0.57f)
                currentRects[i].sizeDelta = new Vector2(currentRects[i].sizeDelta.x,currentRects[i].rect.width);
            else
            {
                currentRects[i].anchorMax = new Vector2(0.5f, 0.5f);
                currentRects[i].anchorMin = new Vector2(0.5f, 0.5f);
                currentRects[i].sizeDelta = new Vector2(currentRects[i].sizeDelta.y,currentRects[i].sizeDelta.y);
            }
        }
    }
}
