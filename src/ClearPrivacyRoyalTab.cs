/*
 * Tab panel that hides the ad banner and status bar on close after recording whether each was
 * shown, and restores them on open. On the first open ever, with no "PrivacyPolice" key in
 * PlayerPrefs, it writes the key, shows both and sends the privacy_accepted analytics event, so
 * that event goes out once per PlayerPrefs store.
 */
using Elronex.Core.Helpers;

public class ClearPrivacyRoyalTab : Panel
{
    /// <summary>
    /// Both flags stay false until the first CloseAction, so an open before any close restores
    /// nothing.
    /// </summary>
    private bool showBanner;
    private bool showStatusBar;

    public override void CloseAction()
    {
        base.CloseAction();
        
        showBanner = Singleton<AdsManager>.Instance.OnShowBanner;
        Singleton<AdsManager>.Instance.ShowBanner(false);
        
       showStatusBar = Singleton<StatusBarController>.Instance.OnShowStatusBar;
       Singleton<StatusBarController>.Instance.Show(false);
    }

    public override void OpenAction()
    {
        base.OpenAction();
        
        if (showBanner)
        {
            Singleton<AdsManager>.Instance.ShowBanner(true);
        }

        if (showStatusBar)
        {
           Singleton<StatusBarController>.Instance.Show(true);
        }
        
        if (!UnityEngine.PlayerPrefs.HasKey("PrivacyPolice"))
        {
            UnityEngine.PlayerPrefs.SetInt("PrivacyPolice", 1);
            Singleton<AdsManager>.Instance.ShowBanner(true);
           Singleton<StatusBarController>.Instance.Show(true);
            Singleton<AnalyticsManager>.Instance.SendEventToAmplitude(AmplitudeEvents.privacy_accepted);
        }
    }
}
