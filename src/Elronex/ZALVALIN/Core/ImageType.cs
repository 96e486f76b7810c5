namespace Elronex.ZALVALIN.Core
{
    /// <summary>
    /// Which picture of an item an image is: the colour one, the gray one or the painting so far.
    /// </summary>
    public enum ImageType
    {
        Color,
        Gray,
        Progress
    }
}
