/*
 * Panel that hides the status bar each time it opens.
 */
using Elronex.Core.Helpers;

public class CompleteCreateCleatTab : Panel
{
    public override void OpenAction()
    {
        base.OpenAction();
        Singleton<StatusBarController>.Instance.Show(false);
    }
}
