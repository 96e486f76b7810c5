/*
 * Panel that shows the status bar each time it opens.
 */
using Elronex.Core.Helpers;

public class CreateClearTab : Panel
{
    public override void OpenAction()
    {
        base.OpenAction();
        Singleton<StatusBarController>.Instance.Show(true);
    }
}
