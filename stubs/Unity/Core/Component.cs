// Stand-in for Unity's Component, Behaviour, MonoBehaviour (lifecycle, coroutines) and ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject m_GameObject;

        public GameObject gameObject => m_GameObject;
        public Transform transform => m_GameObject.m_Transform;
        /// <summary>
        /// The stub offers only these lookups, while Unity's Component also has GetComponents,
        /// GetComponentInParent, TryGetComponent and CompareTag.
        /// </summary>
        public T GetComponent<T>() => m_GameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        private bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (this is MonoBehaviour mb && mb.awoken && m_GameObject.activeInHierarchy)
                {
                    if (value) Lifecycle.Enable(mb);
                    else Lifecycle.Disable(mb);
                }
            }
        }

        public bool isActiveAndEnabled => m_Enabled && m_GameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Every live MonoBehaviour in creation order (the player loop walks it).</summary>
        internal static readonly List<MonoBehaviour> all = new List<MonoBehaviour>();

        [NonSerialized] internal bool awoken, started, enableCalled;

        /// <summary>Runs the routine at once up to its first yield; null when the object is inactive, as Unity.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!m_GameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            return Coroutine.Start(this, routine);
        }

        /// <summary>
        /// The stub has only the enumerator and handle forms, while Unity's MonoBehaviour also has
        /// StopAllCoroutines and name-based StartCoroutine and StopCoroutine overloads.
        /// </summary>
        public void StopCoroutine(IEnumerator routine) => Coroutine.Stop(c => c.owner == (object)this && c.root == routine);
        public void StopCoroutine(Coroutine routine) => Coroutine.Stop(c => c.owner == (object)this && c == routine);
    }

    public class ScriptableObject : Object
    {
        internal static readonly List<ScriptableObject> all = new List<ScriptableObject>();

        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        public static ScriptableObject CreateInstance(Type type)
        {
            ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
            Serializer.Fill(so);
            Register(so);
            return so;
        }

        /// <summary>Registers a new instance and sends Awake and OnEnable, as Unity does on load.</summary>
        internal static void Register(ScriptableObject so)
        {
            all.Add(so);
            Lifecycle.Call(so, "Awake", null);
            Lifecycle.Call(so, "OnEnable", null);
        }
    }
}
