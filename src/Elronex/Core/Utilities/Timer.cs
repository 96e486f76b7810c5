using System;
using UnityEngine;

namespace Elronex.Core.Utilities
{
    public static class Timer
    {
        /// <summary>
        /// Runs action after delay seconds on owner's coroutines; a delay of 0 waits one frame.
        /// </summary>
        public static Coroutine Schedule(MonoBehaviour owner, float delay, Action action)
        {
            return owner.StartCoroutine(Utility.InvokeDelayed(delay, action));
        }
    }
}
