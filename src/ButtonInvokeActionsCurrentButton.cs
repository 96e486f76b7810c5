/*
 * Forwards clicks on this object's Button to currentButton, firing its listeners only while that
 * button's own object is active.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonInvokeActionsCurrentButton : MonoBehaviour
{
    [SerializeField] private Button currentButton;

    private void Start()
    {
        GetComponent<Button>().onClick.AddListener(InvokeActionsCurrentButton);
    }

    private void InvokeActionsCurrentButton()
    {
        if (currentButton.gameObject.activeSelf)
        {
            currentButton.onClick.Invoke();
        }
    }
}
