/*
 * Builds one dialog window from a WindowInfo. Constuct sets the close and delete buttons, then
 * Clear hides the three container prefabs and zeroes their counters. Each container info is then
 * laid out in list order. The first container of each type reuses the scene prefab object. Later
 * ones are instantiated under panelTransform and added to DialogWindow.Garbage. Deleting goes
 * through a confirm panel whose button runs currentConfirm, hides the panel and closes the window.
 */
using CyneMex.LocalizationModule;
using CyneMex.Utilities;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using Elronex.Core.Helpers;

public class DialogWindowPanel : MonoBehaviour
{
    [SerializeField] private WindowInfo info;
    [SerializeField] private Transform panelTransform;
    [Header("Angular Item")]
    [SerializeField] private Button closeButton;
    [SerializeField] private Button deleteItemButton;

    [Header("Container Prefabs")]
    [SerializeField] private DialogWindowElementContainer imageContainer;
    [SerializeField] private DialogWindowElementContainer textContainer;
    [SerializeField] private DialogWindowElementContainer buttonContainer;
    [Header("")]
    [SerializeField] private GameObject confirmPanel;
    [SerializeField] private Text confirmText;
    [SerializeField] private Button confrimButton;
    /// <summary>
    /// Count the containers of each type placed in the current Constuct. They decide between
    /// reusing and instantiating, and Clear zeroes them.
    /// </summary>
    private int imageCount = 0;
    private int textCount = 0;
    private int buttonCount = 0;

    public string ConfirmText
    {
        set
        {
            confirmText.text = value;
        }
    }

    private UnityAction currentConfirm;
    private UnityAction currentActionDelete;

    public UnityAction CurrentConfirm { get => currentConfirm; set => currentConfirm = value; }

    public void Start()
    {
        closeButton.onClick.AddListener(ClickSound);
        closeButton.onClick.AddListener(Elronex.Core.Helpers.Singleton<DialogWindow>.Instance.OnCloseWindow);
    }

    public void OpenShowMessageConfirm()
    {
        confrimButton.onClick.RemoveAllListeners();

        // AddListener takes currentConfirm's value at this moment, so it must be set before this
        // call; changing it later does not affect this click.
        confrimButton.onClick.AddListener(currentConfirm);
        confrimButton.onClick.AddListener(CloseConfirmPanel);
        confrimButton.onClick.AddListener(Elronex.Core.Helpers.Singleton<DialogWindow>.Instance.OnCloseWindow);

        confirmPanel.SetActive(true);
    }

    private void CloseConfirmPanel()
    {
        confirmPanel.SetActive(false);
    }

    private void SelectDeleteItem()
    {
        // Runs before OpenShowMessageConfirm on the delete button, so the confirm button is wired
        // with the delete action and the text reads the localized delete line.
        currentConfirm = currentActionDelete;
        confirmText.text = CyneMex.Utilities.Singleton<LocalizationManager>.Instance.GetLocalizedLine("DW_Delete");
    }

    public void Constuct(WindowInfo info, UnityAction deleteItem = null, bool hideCloseButton = false)
    {
        this.info = info;

        closeButton.gameObject.SetActive(!hideCloseButton);

        // The delete button is shown only for TypesWindow.Item windows.
        deleteItemButton.gameObject.SetActive(info.type == TypesWindow.Item);
        if (deleteItem != null)
        {
            // Delete listeners are replaced only when a delete action is passed. The order is
            // sound, selection, then opening the confirm panel.
            deleteItemButton.onClick.RemoveAllListeners();
            deleteItemButton.onClick.AddListener(ClickSound);
            currentActionDelete = deleteItem;
            deleteItemButton.onClick.AddListener(SelectDeleteItem);
            deleteItemButton.onClick.AddListener(OpenShowMessageConfirm);
        }

        // Clear must come before the loop so the counters start at zero and unused prefab types
        // stay hidden.
        Clear();
        int i = 0;
        foreach (DialogWindowElementContainerInfo item in info.containers)
        {
            DialogWindowElementContainer containerCopied = null;
            DialogWindowElementContainer container = null;
            switch (item.type)
            {
                case TypesWindowElementContainer.Image:
                    AddContainer(ref imageCount, ref containerCopied, imageContainer, item, ref container);
                    break;
                case TypesWindowElementContainer.Text:
                    AddContainer(ref textCount, ref containerCopied, textContainer, item, ref container);
                    break;
                case TypesWindowElementContainer.Button:
                    AddContainer(ref buttonCount, ref containerCopied, buttonContainer, item, ref container);
                    break;
            }
            // Only instantiated copies are added to Garbage. A reused prefab is kept, and its
            // reference is moved into containerCopied for the sibling step.
            if (containerCopied != null)
            {
                Elronex.Core.Helpers.Singleton<DialogWindow>.Instance.Garbage.Add(containerCopied.gameObject);
            }
            else
            {
                containerCopied = container;
            }

            // Sibling index follows the position in info.containers, so the panel shows containers
            // in listed order.
            containerCopied.transform.SetSiblingIndex(i);
            i++;
        }
    }

    /// <summary>
    /// counter is the count for this type. container receives a new copy, and preContainer receives
    /// the reused prefab; exactly one of them is set.
    /// </summary>
    private void AddContainer(ref int counter, ref DialogWindowElementContainer container, DialogWindowElementContainer prefabContainer, DialogWindowElementContainerInfo item, ref DialogWindowElementContainer preContainer)
    {
        counter++;
        // The first Text sets textCount to 1 and fills the prefab. The second sets it to 2 and
        // gets a new instance.
        if (counter > 1)
        {
            container = Instantiate(prefabContainer, panelTransform);
            container.gameObject.SetActive(true);
            container.Constuct(item);
        }
        else
        {
            preContainer = prefabContainer;
            prefabContainer.gameObject.SetActive(true);
            prefabContainer.Constuct(item);
        }
    }

    private void Clear()
    {
        // Hiding the prefabs leaves types absent from the new info invisible.
        imageContainer.gameObject.SetActive(false);
        textContainer.gameObject.SetActive(false);
        buttonContainer.gameObject.SetActive(false);

        imageCount = 0;
        textCount = 0;
        buttonCount = 0;
    }

    private void ClickSound()
    {
        Elronex.Core.Helpers.Singleton<SoundManager>.Instance.PlayButton();
    }
}
