using System;
using System.Collections.Generic;
using Elronex.Core.Helpers;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Opens and closes the one dialog window. The window's Animator plays "Open" and "Close"; its
/// states report back through DialogWindowStateMachine.
/// </summary>
public class DialogWindow : Singleton<DialogWindow>
{
    [SerializeField] private DialogWindowPanel panel;
    [SerializeField] private Animator animator;

    [Header("Sprites")]
    public Sprite CompleteIcon;
    public Sprite ConsTools;
    public Sprite WatchVideo;
    public Sprite CrownRoyal;
    public Sprite ConsBomb;
    public Sprite ConsMagicWand;
    public Sprite ConsLamp;

    [Header("Templates")]
    public TextTemplate TemplateTextLabel;
    public ImageTemplate TemplateImage1;
    public ButtonTemplate TemplateButton1;
    public ImageTemplate TemplateWatchVideoForCons;
    public TextTemplate TemplateTextLabelCons;
    public TextTemplate TemplateTextCons;

    private bool isOpen;

    /// <summary>
    /// Runs once when the window has closed, then is cleared.
    /// </summary>
    public event Action OnClose;

    /// <summary>
    /// Container copies made for the open window; destroyed when it closes.
    /// </summary>
    public List<GameObject> Garbage { get; } = new List<GameObject>();

    public void ShowWindow(List<DialogWindowElementContainerInfo> containers, TypesWindow type = TypesWindow.Default, UnityAction deleteItem = null)
    {
        WindowInfo info = new WindowInfo { type = type, containers = containers };
        animator.gameObject.SetActive(true);
        panel.Constuct(info, deleteItem);
        animator.SetTrigger("Open");
    }

    /// <summary>
    /// Plays the close animation of an open window; WindowStatClose ends it.
    /// </summary>
    public void OnCloseWindow()
    {
        if (!isOpen)
        {
            return;
        }
        isOpen = false;
        animator.SetTrigger("Close");
    }

    public void WindowStateOpen()
    {
        isOpen = true;
    }

    public void WindowStatClose()
    {
        animator.gameObject.SetActive(false);
        foreach (GameObject copy in Garbage)
        {
            Destroy(copy);
        }
        Garbage.Clear();

        Action onClose = OnClose;
        OnClose = null;
        if (onClose != null)
        {
            onClose();
        }
    }
}
