/*
 * Panel that hides the ad banner and status bar on open; on close it shows the banner again but
 * not the status bar.
 */
using Elronex.Core.Helpers;

public class CreateEditPanel : Panel
{
    public override void OpenAction()
    {
        base.OpenAction();
        Singleton<AdsManager>.Instance.ShowBanner(false);
        Singleton<StatusBarController>.Instance.Show(false);
    }


    public override void CloseAction()
    {
        base.CloseAction();
        Singleton<AdsManager>.Instance.ShowBanner(true);
    }

}
