/// <summary>
/// When a panel's open or close action runs around its slide: before it, after it, or both.
/// </summary>
public enum PanelActionType
{
    Pre,
    Post,
    PreAndPost
}
