using System.Collections.Generic;
using Amplitude;
using AppsFlyerSDK;
using Elronex.Core.Helpers;
using UnityEngine;

/// <summary>
/// Sends the game's events to Amplitude and AppsFlyer.
/// </summary>
public class AnalyticsManager : Singleton<AnalyticsManager>
{
    [SerializeField] private string amplitudeApiKey;
    [SerializeField] private string appsFlyerDevKey;
    [SerializeField] private string appId;

    /// <summary>
    /// base.Awake runs before any SDK starts. AppsFlyer needs initSDK before startSDK.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        AmplitudeClient.Instance.init(amplitudeApiKey);
        AppsFlyer.initSDK(appsFlyerDevKey, appId);
        AppsFlyer.startSDK();
    }

    /// <summary>
    /// properties may be null and is passed through unchanged.
    /// </summary>
    public void SendEventToAmplitude(AmplitudeEvents amplitudeEvent, Dictionary<string, object> properties = null)
    {
        AmplitudeClient.Instance.logEvent(amplitudeEvent.ToString(), properties);
    }

    public void SendEventToAppsflyer(AppsFlyerEvents appsFlyerEvent, Dictionary<string, string> values)
    {
        AppsFlyer.sendEvent(appsFlyerEvent.ToString(), values);
    }

    /// <summary>
    /// Sends value as the event's content.
    /// </summary>
    public void SendEventToAppsflyer(AppsFlyerEvents appsFlyerEvent, string value)
    {
        // A shortcut: the value goes under the single key af_content.
        SendEventToAppsflyer(appsFlyerEvent, new Dictionary<string, string> { { "af_content", value } });
    }
}
