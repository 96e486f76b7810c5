/*
 * Sizes an image container from an ImageTemplate and shows the info's sprite. The image is first
 * reset to zero size and origin. It is then shrunk by the padding and shifted toward the side with
 * less padding.
 */
using UnityEngine;
using UnityEngine.UI;

using Elronex.Core.Helpers;

public class DialogImageContainer : DialogWindowElementContainer
{
    [SerializeField] private DialogWindowElementContainerInfo info;

    [Header("View Settigns")]
    [SerializeField] private Image image;
    public override void Constuct(DialogWindowElementContainerInfo info)
    {
        this.info = info;
        SetTemplate(info.template);
        SetImage(info.image);
    }

    private void SetTemplate(TemplateElements templateInfo)
    {
        // Resetting first keeps the subtraction and the shift below from piling up when the
        // container is built again.
        SetDefaultSize();

        ImageTemplate template = (templateInfo != null) ? (ImageTemplate)templateInfo : (ImageTemplate)defaultTemplate;

        GetComponent<RectTransform>().sizeDelta = template.sizeContainer;

        // sizeDelta shrinks by the total padding on each axis. Left 10, right 30, top 5 and bottom
        // 5 shrink it by (40, 10).
        image.rectTransform.sizeDelta -= new Vector2(template.paddingImage.left + template.paddingImage.right, template.paddingImage.top + template.paddingImage.bottom);
        // RectOffset fields are ints, so halving truncates: left 10, right 15 gives -2, not -2.5.
        // Left 10, right 30 moves the image 10 to the left.
        float paddingHorizontal = (template.paddingImage.left - template.paddingImage.right) / 2;
        // Top 10, bottom 30 moves the image 10 up.
        float paddingVertical = (template.paddingImage.bottom - template.paddingImage.top) / 2;

        RectTransform rectTransform = image.rectTransform;
        rectTransform.localPosition += new Vector3(paddingHorizontal, paddingVertical, 0);
    }

    private void SetDefaultSize()
    {
        image.rectTransform.sizeDelta = Vector2.zero;
        image.rectTransform.localPosition = Vector3.zero;
    }

    private void SetImage(Sprite sprite, int height = 0)
    {
        image.sprite = sprite;
    }
}
