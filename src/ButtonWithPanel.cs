using Elronex.Core.Helpers;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A tab button: a click opens its panel through WindowManager; SetActive shows or hides its selected view.
/// </summary>
[RequireComponent(typeof(Button))]
public class ButtonWithPanel : MonoBehaviour
{
    [SerializeField] private GameObject selectedView;

    private void Awake()
    {
        GetComponent<Button>().onClick.AddListener(OnClick);
    }

    private void OnClick()
    {
        Singleton<WindowManager>.Instance.OpenPanel(this);
    }

    public void SetActive(bool value)
    {
        selectedView.SetActive(value);
    }
}
