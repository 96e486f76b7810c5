/*
 * Singleton debug console whose button shows only when DebugMode is set; Log appends each object's
 * ToString text as a new line.
 */
using Elronex.Core.Helpers;
using UnityEngine;
using UnityEngine.UI;

public class DebugController : Singleton<DebugController>
{
    [SerializeField] private bool DebugMode;
    [SerializeField] private Text consoleText;
    [SerializeField] private Button button;

    private void Start()
    {
        button.gameObject.SetActive(DebugMode);
    }
    public void Log(object text)
    {
        consoleText.text += text.ToString() + "\n";
    }
}
