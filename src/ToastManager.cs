using Elronex.Core.Helpers;
using Elronex.Core.Utilities;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a short message for a few seconds; a new message replaces the one shown.
/// </summary>
public class ToastManager : Singleton<ToastManager>
{
    [SerializeField] private GameObject toast;
    [SerializeField] private Text messageText;

    private Coroutine hideRoutine;

    public void ShowMessage(string text, float seconds)
    {
        messageText.text = text;
        toast.SetActive(true);
        if (hideRoutine != null)
        {
            StopCoroutine(hideRoutine);
        }
        hideRoutine = Timer.Schedule(this, seconds, () => toast.SetActive(false));
    }
}
