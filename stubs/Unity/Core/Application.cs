// Stand-in for Unity's Application, Screen and SystemInfo (device facts of a headless phone).
namespace UnityEngine
{
    public enum RuntimePlatform { WindowsEditor = 7, IPhonePlayer = 8, Android = 11 }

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

        internal static void RaiseLog(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);
    }

    public static class Screen
    {
        /// <summary>
        /// These are fixed at 1080 by 1920 and never change in this stub, unlike Unity, where they
        /// follow the actual screen or window.
        /// </summary>
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
    }

    public static class SystemInfo
    {
        public static bool supportsVibration => Application.isMobilePlatform;
    }
}
