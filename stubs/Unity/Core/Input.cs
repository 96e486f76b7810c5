// Stand-in for UnityEngine.Input (touches, mouse, keys) with setters for the host driver.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        A = 97
    }

    public static class Input
    {
        private static Touch[] touchList = new Touch[0];
        private static bool mouseHeld;
        private static int mouseDownFrame = -1, mouseUpFrame = -1;
        private static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
        private static readonly Dictionary<KeyCode, int> keyDownFrame = new Dictionary<KeyCode, int>();

        public static int touchCount => touchList.Length;
        public static Touch GetTouch(int index) => touchList[index];
        public static Vector3 mousePosition { get; private set; }
        /// <summary>Only button 0 (the primary button) is simulated.</summary>
        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDownFrame == Time.frameCount;
        public static bool GetMouseButtonUp(int button) => button == 0 && mouseUpFrame == Time.frameCount;
        public static bool GetKeyDown(KeyCode key) => keyDownFrame.TryGetValue(key, out int f) && f == Time.frameCount;

        #region Driver

        /// <summary>Driver: the touches seen from now on. A touch keeping its fingerId gets deltaPosition from its last position
        /// when none is given. After each frame Began/Moved become Stationary and Ended/Canceled touches are removed.</summary>
        public static void SetTouches(params Touch[] touches)
        {
            for (int i = 0; i < touches.Length; i++)
            {
                if (touches[i].deltaPosition != Vector2.zero) continue;
                foreach (Touch old in touchList)
                    if (old.fingerId == touches[i].fingerId) touches[i].deltaPosition = touches[i].position - old.position;
            }
            touchList = (Touch[])touches.Clone();
        }

        /// <summary>Driver: the mouse position and whether button 0 is held; a change shows as Down/Up in the next frame step.</summary>
        public static void SetMouse(Vector3 position, bool held)
        {
            mousePosition = position;
            if (mouseHeld == held) return;
            mouseHeld = held;
            if (held) mouseDownFrame = Time.frameCount + 1;
            else mouseUpFrame = Time.frameCount + 1;
        }

        /// <summary>Driver: a key pressed or released; GetKeyDown is true during the next frame step after a press.</summary>
        public static void SetKey(KeyCode key, bool held)
        {
            if (held == keysHeld.Contains(key)) return;
            if (held) keysHeld.Add(key); else keysHeld.Remove(key);
            if (held) keyDownFrame[key] = Time.frameCount + 1;
        }

        #endregion

        /// <summary>End of a frame: touch phases move on.</summary>
        internal static void EndFrame()
        {
            if (touchList.Length == 0) return;
            List<Touch> next = new List<Touch>();
            foreach (Touch t in touchList)
            {
                if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) continue;
                Touch n = t;
                n.phase = TouchPhase.Stationary;
                n.deltaPosition = Vector2.zero;
                next.Add(n);
            }
            touchList = next.ToArray();
        }

        internal static void Reset()
        {
            touchList = new Touch[0];
            mousePosition = Vector3.zero;
            mouseHeld = false;
            mouseDownFrame = mouseUpFrame = -1;
            keysHeld.Clear();
            keyDownFrame.Clear();
        }
    }
}
