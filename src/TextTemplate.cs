/*
 * Asset giving text containers their font, size, color and layout padding.
 */
using UnityEngine;
using UnityEngine.UI;

[CreateAssetMenu(fileName = "Text Template", menuName = "DialogWindow/TemplateElements/Text", order = 1)]
public class TextTemplate : TemplateElements
{
    public Font currentFont;
    public int minSizeFont = 20;
    public Color colorText;
    public RectOffset textOffset;
}
