/*
 * Panel that applies status bar style 1 at Start and on each open, and style 4 on close.
 */
using UnityEngine;

public class LibraryPanel : Panel
{
    public void Start()
    {
        StatusBarManager.BarStyle(1);
    }

    public override void OpenAction()
    {
        base.OpenAction();
        StatusBarManager.BarStyle(1);
    }

    public override void CloseAction()
    {
        base.CloseAction();
        StatusBarManager.BarStyle(4);
    }
}
