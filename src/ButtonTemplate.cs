/*
 * Asset holding the button, border and text colors a button container applies.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Button Template", menuName = "DialogWindow/TemplateElements/Button", order = 1)]
public class ButtonTemplate : TemplateElements
{
    public Color colorButton;
    public Color colorBorder;
    public Color colotText;
}
