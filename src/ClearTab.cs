/*
 * Panel that shows the ad banner each time it opens.
 */
using Elronex.Core.Helpers;

public class ClearTab : Panel
{
    public override void OpenAction()
    {
        base.OpenAction();
        Singleton<AdsManager>.Instance.ShowBanner(true);
    }
}
