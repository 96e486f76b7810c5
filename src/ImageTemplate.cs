/*
 * Asset setting an image container's size and the padding around its image.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Image Template", menuName = "DialogWindow/TemplateElements/Image", order = 1)]
public class ImageTemplate : TemplateElements
{
    public Vector2 sizeContainer;
    public RectOffset paddingImage;
}
