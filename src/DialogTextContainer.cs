/*
 * Fills a text container from a TextTemplate and a list of strings. Every label gets the template
 * font, size and color, and the layout group gets its padding. Strings go into labels by index,
 * and labels without a string are blanked.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Elronex.Core.Helpers;

public class DialogTextContainer : DialogWindowElementContainer
{
    [SerializeField] private DialogWindowElementContainerInfo info;

    [Header("View Settigns")]
    [SerializeField] private List<Text> texts;
    [SerializeField] private LayoutGroup layoutGroup;

    /// <summary>
    /// Editor reset fills layoutGroup from a VerticalLayoutGroup on the same object.
    /// </summary>
    private void Reset()
    {
        layoutGroup = GetComponent<VerticalLayoutGroup>();
    }

    public override void Constuct(DialogWindowElementContainerInfo info)
    {
        this.info = info;

        SetTemplate(info.template);
        SetTexts(info.texts);
    }

    private void SetTemplate(TemplateElements templateInfo)
    {
        TextTemplate template = (templateInfo != null) ? (TextTemplate)templateInfo : (TextTemplate)defaultTemplate;

        foreach (var item in texts)
        {
            // minSizeFont is used both as the font size and as the best-fit maximum, which caps
            // auto-resizing at that size.
            item.font = template.currentFont;
            item.fontSize = template.minSizeFont;
            item.resizeTextMaxSize = template.minSizeFont;
            item.color = template.colorText;
            // Assigned inside the loop, so the same padding is set once per label.
            layoutGroup.padding = template.textOffset;
        }
    }

    private void SetTexts(List<string> list)
    {
        // Several strings need at least as many labels, and each one's fitter is rebuilt right
        // away.
        if (list.Count > 1)
        {
            for (int i = 0; i < list.Count; i++)
            {
                texts[i].text = list[i];
                ContentSizeFitter contentSizeFitter = texts[i].GetComponent<ContentSizeFitter>();
                if (contentSizeFitter != null)
                {
                    ForceReconstructLayout(contentSizeFitter);
                }
            }
        }
        else
        {
            // A single string reads element 0, so the list must not be empty.
            texts[0].text = list[0];
        }
        // Labels beyond the list are emptied, so a reused container shows no earlier dialog's text.
        for (int i = list.Count; i < texts.Count; i++)
        {
            texts[i].text = string.Empty;
        }
    }

    /// <summary>
    /// Same immediate rebuild as the button container: disable, size vertically, rebuild,
    /// re-enable.
    /// </summary>
    private void ForceReconstructLayout(ContentSizeFitter contentSize)
    {
        contentSize.enabled = false;
        contentSize.SetLayoutVertical();
        LayoutRebuilder.ForceRebuildLayoutImmediate((RectTransform)contentSize.transform);
        contentSize.enabled = true;
    }
}
