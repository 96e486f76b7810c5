/// <summary>
/// When a panel's open or close action runs around its slide: before it or after it.
/// </summary>
public enum PanelActionType
{
    Pre,
    Post
}
