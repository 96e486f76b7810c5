namespace Elronex.ZALVALIN.Core
{
    /// <summary>
    /// Which device camera is used; the From camera button sets BackCamera.
    /// </summary>
    public enum CameraMode
    {
        FrontCamera,
        BackCamera
    }
}
