/// <summary>
/// Enumerates five event kinds, each also named in AmplitudeEvents.
/// </summary>
public enum AppsFlyerEvents
{
    trial_accepted,
    tutorial_completed,
    picture_completed,
    purchase,
    purchase_canceled,
}
