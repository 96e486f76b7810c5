// Stand-in for Unity's UnityEngine.Events: UnityAction delegates and UnityEvent with runtime and persistent listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// Persistent calls (the scene's, set through AddPersistentListener) are copied by Instantiate;
    /// runtime calls (AddListener) are not. Invoke runs persistent calls first, then runtime ones,
    /// skipping calls whose target Object was destroyed.
    /// </summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] private List<Delegate> persistentCalls = new List<Delegate>();
        [NonSerialized] private List<Delegate> runtimeCalls;

        protected void AddCall(Delegate call)
        {
            (runtimeCalls ??= new List<Delegate>()).Add(call);
        }

        protected void RemoveCall(Delegate call)
        {
            runtimeCalls?.RemoveAll(c => c != null && c.Equals(call));
        }

        protected void AddPersistentCall(Delegate call)
        {
            persistentCalls.Add(call);
        }

        public void RemoveAllListeners()
        {
            runtimeCalls?.Clear();
        }

        protected List<Delegate> PrepareInvoke()
        {
            var calls = new List<Delegate>(persistentCalls);
            if (runtimeCalls != null) calls.AddRange(runtimeCalls);
            calls.RemoveAll(c => c == null || (c.Target is UnityEngine.Object o && o == null));
            return calls;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddCall(call);
        public void RemoveListener(UnityAction call) => RemoveCall(call);
        /// <summary>Stand-in only: a listener as the scene would serialize it (copied on Instantiate).</summary>
        public void AddPersistentListener(UnityAction call) => AddPersistentCall(call);

        public void Invoke()
        {
            foreach (var call in PrepareInvoke()) ((UnityAction)call)();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        /// <summary>Stand-in only: a listener as the scene would serialize it (copied on Instantiate).</summary>
        public void AddPersistentListener(UnityAction<T0> call) => AddPersistentCall(call);

        public void Invoke(T0 arg0)
        {
            foreach (var call in PrepareInvoke()) ((UnityAction<T0>)call)(arg0);
        }
    }
}
