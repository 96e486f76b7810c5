/// <summary>
/// Item windows also show the delete button.
/// </summary>
public enum TypesWindow
{
    Default,
    Item
}
