/// <summary>
/// The kind of block a dialog container builds.
/// </summary>
public enum TypesWindowElementContainer
{
    Image,
    Text,
    Button
}
