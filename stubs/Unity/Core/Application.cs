// Stand-in for Unity's Application, Screen and SystemInfo (device facts of a headless phone).
namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxEditor = 16 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        /// <summary>Every Debug message, as Unity raises it (tests can listen).</summary>
        public static event LogCallback logMessageReceived;

        public static string persistentDataPath => UnityHost.DataPath;
        public static string version => UnityHost.Version;
        public static RuntimePlatform platform => UnityHost.Platform;
        public static bool isMobilePlatform => platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer;
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>Recorded in UnityHost.OpenedUrls.</summary>
        public static void OpenURL(string url) => UnityHost.OpenedUrls.Add(url);

        internal static void RaiseLog(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;

        /// <summary>Also the driver's way to set the simulated screen size.</summary>
        public static void SetResolution(int w, int h, bool fullscreen) { width = w; height = h; }
    }

    public static class SystemInfo
    {
        public static bool supportsVibration => Application.isMobilePlatform;
    }
}
