using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Elronex.Core.Utilities
{
    public static class Utility
    {
        /// <summary>
        /// True when a and b differ by less than threshold.
        /// </summary>
        public static bool Approximate(this float a, float b, float threshold)
        {
            return Mathf.Abs(a - b) < threshold;
        }

        /// <summary>
        /// True when the distance between a and b is less than threshold.
        /// </summary>
        public static bool Approximate(Vector2 a, Vector2 b, float threshold)
        {
            return Vector2.Distance(a, b) < threshold;
        }

        /// <summary>
        /// Eases t, clamped to 0..1, so it starts and ends slowly: 0 -> 0, 0.5 -> 0.5, 1 -> 1.
        /// </summary>
        public static float SmoothStep(float t)
        {
            t = Mathf.Clamp01(t);
            return t * t * (3f - 2f * t);
        }

        /// <summary>
        /// Coroutine body: waits delay seconds, then runs action.
        /// </summary>
        public static IEnumerator InvokeDelayed(float delay, Action action)
        {
            yield return new WaitForSeconds(delay);
            action();
        }

        public static List<T> EnumList<T>()
        {
            return Enum.GetValues(typeof(T)).Cast<T>().ToList();
        }

        /// <summary>
        /// Where value lies between min and max, as 0..1.
        /// </summary>
        public static float CalculatePercent(float value, float max, float min = 0f)
        {
            return (value - min) / (max - min);
        }

        /// <summary>
        /// The value at percent (0..1) between min and max.
        /// </summary>
        public static float GetPercentValue(float percent, float min, float max)
        {
            return percent * (max - min) + min;
        }
    }
}
