/*
 * Picks the opening screen at Start from the PlayerPrefs key ClearPrivacyRoyalTab writes: with the
 * key, the privacy panel is hidden and the clear panel activated; without it, the privacy panel,
 * ad banner and status bar are shown.
 */
using Elronex.Core.Helpers;
using UnityEngine;

public class PrivacyPolicyInit : MonoBehaviour
{
    [SerializeField] private Panel PrivacyPanel;
    [SerializeField] private Panel ClearPanel;
    
    private void Start()
    {
        if (PlayerPrefs.HasKey("PrivacyPolice"))
        {
            Enable(false);
            // These index and order changes only alter a group's starting entry if
            // WindowManager.Start reads them afterwards.
            Singleton<WindowManager>.Instance.ChangeIndexCurrentKeyPairForPanel(PrivacyPanel, 1);
            Singleton<WindowManager>.Instance.ChangeIndexPanelInGroup(ClearPanel, 1);
            ClearPanel.gameObject.SetActive(true);
        }
        else
        {
            Enable(true);
            Singleton<WindowManager>.Instance.ChangeIndexCurrentKeyPairForPanel(PrivacyPanel, 0);
            Singleton<WindowManager>.Instance.ChangeIndexPanelInGroup(ClearPanel, 2);
            Singleton<AdsManager>.Instance.ShowBanner(true);
           Singleton<StatusBarController>.Instance.Show(true);
        }
    }

    private void Enable(bool on)
    {
        PrivacyPanel.gameObject.SetActive(on);
    }
}
