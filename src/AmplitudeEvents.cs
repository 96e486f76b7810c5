/// <summary>
/// Enumerates eleven event kinds, from permission and purchase steps to ads and errors.
/// </summary>
public enum AmplitudeEvents
{
    push_allowed,
    privacy_accepted,
    trial_accepted,
    purchase,
    purchase_canceled,
    tutorial_completed,
    picture_completed,
    picture_created,
    picture_shared,
    ads_shown,
    error
}
