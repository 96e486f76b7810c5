/*
 * Settings panel that writes the localized version label at Start, hides toggles in Init, and on
 * each open shows subsBlock only while GameController's RoyalMode is off.
 */
using CyneMex.LocalizationModule;
using CyneMex.Utilities;
using UnityEngine;
using UnityEngine.UI;

public class SettingsPanel : Panel
{
    [SerializeField] private GameObject vibrationToggle;
    [SerializeField] private GameObject vibrationIOSToggle;
    [SerializeField] private GameObject subsBlock;
    [SerializeField] private Text textVersion;

    public void Start()
    {
        textVersion.text = $"{Singleton<LocalizationManager>.Instance.GetLocalizedLine("Version")} {Application.version}";
    }

    public override void Init()
    {
        // The iOS toggle is hidden on every device; the other only where SystemInfo reports no
        // vibration support.
        vibrationIOSToggle.SetActive(false);

        // Called from WindowManager.InitPanel as a plain method call, so it runs even while the
        // panel is inactive.
        if (!SystemInfo.supportsVibration)
        {
            vibrationToggle.SetActive(false);
        }
    }

    public override void OpenAction()
    {
        base.OpenAction(); 
        subsBlock.SetActive(!GameController.instance.RoyalMode);
    }
}
