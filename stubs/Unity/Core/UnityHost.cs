// Stand-in for Unity's player loop: the host driver that steps frames, plus the driver's settings and records.
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class UnityHost
    {
        /// <summary>The fixed unscaled frame time of a Step.</summary>
        public const float FrameTime = 1f / 60f;

        private static string dataPath;
        private static readonly List<Object> pendingDestroys = new List<Object>();

        /// <summary>Application.persistentDataPath (created if missing); PlayerPrefs reload from it.</summary>
        public static string DataPath
        {
            get { if (dataPath == null) DataPath = Path.Combine(Path.GetTempPath(), "unity-headless-data"); return dataPath; }
            set { dataPath = Path.GetFullPath(value); Directory.CreateDirectory(dataPath); PlayerPrefs.Unload(); }
        }

        /// <summary>The folder Resources.Load reads text assets from.</summary>
        public static string ResourcesPath { get; set; }
        public static string Version { get; set; } = "1.0";
        public static RuntimePlatform Platform { get; set; } = RuntimePlatform.Android;

        #region Frames

        /// <summary>One frame: Start, Update, coroutines, animators, 2D physics, LateUpdate, end-of-frame coroutines, destroys.</summary>
        public static void Step()
        {
            Time.Advance();
            MonoBehaviour[] behaviours = MonoBehaviour.all.ToArray();
            foreach (MonoBehaviour mb in behaviours)
                if (!mb.started && mb.awoken && Runs(mb))
                {
                    mb.started = true;
                    if (Lifecycle.Call(mb, "Start") is IEnumerator routine) mb.StartCoroutine(routine);
                }
            Send(behaviours, "Update");
            Coroutine.ResumeAll(false);
            Animator.UpdateAll(Time.deltaTime);
            // Physics runs here after Update and the coroutines, unlike Unity, which steps physics
            // and sends trigger messages before Update in each frame.
            Physics2D.Step();
            Send(behaviours, "LateUpdate");
            Coroutine.ResumeAll(true);
            Input.EndFrame();
            ProcessDestroys();
        }

        /// <summary>Destroys every object and clears Time, Input, coroutines, PlayerPrefs memory and the records.</summary>
        public static void Reset()
        {
            foreach (GameObject go in GameObject.all.ToArray())
                if (go.m_Transform.m_Parent == null) Lifecycle.DestroyNow(go, false);
            foreach (ScriptableObject so in ScriptableObject.all.ToArray()) Lifecycle.DestroyNow(so, false);
            Lifecycle.Compact();
            GameObject.all.Clear();
            MonoBehaviour.all.Clear();
            pendingDestroys.Clear();
            Coroutine.Clear();
            PlayerPrefs.Unload();
            Time.Reset();
            Input.Reset();
            RenderTexture.active = null;
        }

        #endregion

        private static bool Runs(MonoBehaviour mb) => !mb.destroyed && mb.enabled && mb.m_GameObject.activeInHierarchy;

        private static void Send(MonoBehaviour[] behaviours, string message)
        {
            foreach (MonoBehaviour mb in behaviours)
                if (mb.started && Runs(mb)) Lifecycle.Call(mb, message);
        }

        internal static void QueueDestroy(Object obj) => pendingDestroys.Add(obj);

        private static void ProcessDestroys()
        {
            if (pendingDestroys.Count == 0) return;
            while (pendingDestroys.Count > 0)
            {
                Object[] ready = pendingDestroys.ToArray();
                pendingDestroys.Clear();
                foreach (Object obj in ready) Lifecycle.DestroyNow(obj, false);
            }
            Lifecycle.Compact();
        }
    }
}
