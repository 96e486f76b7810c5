/*
 * Fills one dialog button from a DialogWindowElementContainerInfo. Constuct applies the template
 * colors, the optional icon sprite and one or more labels, then rewires the button. A click runs
 * the info's action, either at once or deferred until the window closes. With a loadingCallbacker
 * the button shows a loading panel and stays disabled until that callbacker fires. The container
 * may be reused across windows, so every step overwrites what an earlier Constuct left.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Elronex.Core.Helpers;

public class DialogButtonContainer : DialogWindowElementContainer
{
    [SerializeField] private DialogWindowElementContainerInfo info;

    [Header("View Settigns")]
    [SerializeField] private Image image;
    [SerializeField] private List<Text> texts;
    [SerializeField] private Button currentButton;
    [SerializeField] private GameObject LoadingPanel;
    [SerializeField] private Image border;

    [Header("Button Special Settings")]
    [SerializeField] private List<GameObject> textAreas;
    [SerializeField] private GameObject iconArea;

    /// <summary>
    /// Stored after SetAction, but it is only read when the button is clicked, so InvokeAction sees
    /// the value set here.
    /// </summary>
    [SerializeField] private Action currentAction;

    public override void Constuct(DialogWindowElementContainerInfo info)
    {
        this.info = info;

        SetTemplate(info.template);
        SetImage(info.image);
        SetTexts(info.texts, info.image != null);
        SetAction();
        currentAction = info.action;
    }

    private void SetTemplate(TemplateElements templateInfo)
    {

        // A non-null template must be a ButtonTemplate, and defaultTemplate is used when the info
        // has none.
        ButtonTemplate template = (templateInfo != null) ? (ButtonTemplate)templateInfo : (ButtonTemplate)defaultTemplate;

        currentButton.GetComponent<Image>().color = template.colorButton;
        border.color = template.colorBorder;

        foreach (var item in texts)
        {
            item.color = template.colotText;
        }
    }

    /// <summary>
    /// image switches the icon area on and decides how a single label is aligned.
    /// </summary>
    private void SetTexts(List<string> listTexts, bool image = false)
    {
        if (iconArea != null)
        {
            iconArea.SetActive(image);
        }

        foreach (var item in textAreas)
        {
            item.SetActive(false);
        }
        // Each of several strings needs a matching entry in textAreas and texts. Three strings
        // fill labels 0 to 2, all left-aligned.
        if (listTexts.Count > 1)
        {
            for (int i = 0; i < listTexts.Count; i++)
            {
                textAreas[i].SetActive(true);
                texts[i].alignment = TextAnchor.MiddleLeft;
                texts[i].text = listTexts[i];
                ContentSizeFitter contentSizeFitter = texts[i].GetComponent<ContentSizeFitter>();
                if (contentSizeFitter != null)
                {
                    ForceReconstructLayout(contentSizeFitter);
                }
            }
        }
        else
        {
            // The single-text branch reads element 0, so the list must hold at least one string.
            textAreas[0].SetActive(true);
            texts[0].text = listTexts[0];
            texts[0].alignment = (!image) ? TextAnchor.MiddleCenter : TextAnchor.MiddleLeft;
        }
        // Rebuilds the whole button after the labels change so its size fits the new text in this
        // frame.
        ForceReconstructLayout(GetComponent<ContentSizeFitter>());
    }

    /// <summary>
    /// Listeners run in the order added: the action, the optional window close, the sound, then the
    /// loading state. Clearing first drops listeners left by an earlier Constuct.
    /// </summary>
    private void SetAction()
    {
        currentButton.onClick.RemoveAllListeners();
        currentButton.onClick.AddListener(InvokeAction);

        if (info.actionAtEndOfWindowСlosing)
        {
            currentButton.onClick.AddListener(Singleton<DialogWindow>.Instance.OnCloseWindow);
        }

        currentButton.onClick.AddListener(ClickSound);

        if (info.loadingCallbacker != null)
        {
            currentButton.onClick.AddListener(LoadingState);
            // The callbacker firing ends the loading state and makes the button clickable again.
            info.loadingCallbacker.loadingCallback += UnloadingState;

            // When the window closes, the callbacker's listeners are cleared so a later window's
            // button is not unloaded by it.
            Singleton<DialogWindow>.Instance.OnClose += ClearCallback;
        }

        // Every Constuct starts the button idle and interactable.
        UnloadingState();
    }

    private void ClearCallback()
    {
        if (info.loadingCallbacker != null)
        {
            info.loadingCallbacker.ClearListeners();
        }
    }

    private void ClickSound()
    {
        Singleton<SoundManager>.Instance.PlayButton();
    }

    public void InvokeAction()
    {
        // When the action is deferred it is added to DialogWindow.OnClose, so it runs when the
        // window closes rather than on this click.
        if (info.actionAtEndOfWindowСlosing)
        {
            if (currentAction != null)
            {
                Singleton<DialogWindow>.Instance.OnClose += currentAction;
            }
        }
        else
        {
            if (currentAction != null)
            {
                currentAction();
            }
        }
    }

    private void LoadingState()
    {
        LoadingPanel.SetActive(true);
        currentButton.interactable = false;

        if (info.loadingCallbacker == null)
        {
            UnloadingState();
        }
    }

    private void UnloadingState()
    {
        LoadingPanel.SetActive(false);
        currentButton.interactable = true;
    }

    /// <summary>
    /// The sprite is set only when the info has an image; otherwise the previous sprite stays.
    /// </summary>
    private void SetImage(Sprite sprite, int height = 0)
    {
        if (info.image != null)
        {
            image.sprite = sprite;
        }
    }

    /// <summary>
    /// Disables the fitter, sizes the rect vertically and rebuilds it at once, then re-enables the
    /// fitter, so the new size applies without waiting for the next layout pass.
    /// </summary>
    private void ForceReconstructLayout(ContentSizeFitter contentSize)
    {
        contentSize.enabled = false;
        contentSize.SetLayoutVertical();
        LayoutRebuilder.ForceRebuildLayoutImmediate((RectTransform)contentSize.transform);
        contentSize.enabled = true;
    }
}
