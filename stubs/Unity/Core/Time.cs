// Stand-in for UnityEngine.Time and UnityEngine.Debug (logs to the console).
using System;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Always a fixed 1/60 s here; Unity measures each frame and applies timeScale.
        /// </summary>
        public static float deltaTime => UnityHost.FrameTime;
        public static float time { get; private set; }
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            time += UnityHost.FrameTime;
        }

        internal static void Reset()
        {
            frameCount = 0;
            time = 0f;
        }
    }

    public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);

        private static void Write(LogType type, object message)
        {
            string text = message is Exception e ? e.GetType().Name + ": " + e.Message : message?.ToString() ?? "Null";
            string stack = (message as Exception)?.StackTrace ?? "";
            Console.WriteLine(type == LogType.Log ? text : $"[{type}] {text}{(stack.Length > 0 ? "\n" + stack : "")}");
            Application.RaiseLog(text, stack, type);
        }
    }
}
