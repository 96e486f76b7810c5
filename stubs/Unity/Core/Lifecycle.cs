// Stand-in for Unity's message dispatch: Awake/OnEnable/OnDisable/OnDestroy found by reflection, destroy.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        private static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();

        /// <summary>The most derived instance method of that name (any visibility); one taking an argument when hasArg.</summary>
        internal static MethodInfo Find(Type type, string name, bool hasArg)
        {
            if (methods.TryGetValue((type, name, hasArg), out MethodInfo found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(Object); t = t.BaseType)
            {
                MethodInfo fallback = null;
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n == (hasArg ? 1 : 0)) { found = m; break; }
                    if (n <= 1) fallback = m;
                }
                found = found ?? fallback;
            }
            methods[(type, name, hasArg)] = found;
            return found;
        }

        /// <summary>Calls the message on the target, logging an exception as Unity does; returns the method's result.</summary>
        internal static object Call(Object target, string name, object arg = null)
        {
            MethodInfo m = Find(target.GetType(), name, arg != null);
            if (m == null) return null;
            try
            {
                return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        internal static void SendMessage(GameObject go, string name, object arg)
        {
            // A message that no behaviour handles is dropped silently, whereas Unity's SendMessage
            // logs an error by default when there is no receiver.
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed) Call(mb, name, arg);
        }

        /// <summary>Awake (once) then OnEnable when enabled: a component becoming active.</summary>
        internal static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (mb.enabled && !mb.enableCalled && !mb.destroyed && mb.m_GameObject.activeInHierarchy) Enable(mb);
        }

        internal static void Enable(MonoBehaviour mb)
        {
            if (mb.enableCalled) return;
            mb.enableCalled = true;
            Call(mb, "OnEnable");
        }

        internal static void Disable(MonoBehaviour mb)
        {
            if (!mb.enableCalled) return;
            mb.enableCalled = false;
            Call(mb, "OnDisable");
        }

        /// <summary>The object became active in hierarchy: wake its behaviours and its active children.</summary>
        internal static void Activate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (c is MonoBehaviour mb && !mb.destroyed) Wake(mb);
            }
            foreach (Transform child in go.m_Transform.children.ToArray())
                if (child.m_GameObject.m_Active && go.activeInHierarchy) Activate(child.m_GameObject);
        }

        /// <summary>The object became inactive in hierarchy: OnDisable and its coroutines stopped, children too.</summary>
        internal static void Deactivate(GameObject go)
        {
            HashSet<GameObject> gone = new HashSet<GameObject>();
            DeactivateTree(go, gone);
            Coroutine.Stop(c => gone.Contains(c.owner.m_GameObject));
        }

        private static void DeactivateTree(GameObject go, HashSet<GameObject> gone)
        {
            gone.Add(go);
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb) Disable(mb);
            foreach (Transform child in go.m_Transform.children.ToArray())
                if (child.m_GameObject.m_Active) DeactivateTree(child.m_GameObject, gone);
        }

        /// <summary>Destroys at once: OnDisable, OnDestroy (for woken behaviours), detach; compacts the registries unless batching.</summary>
        internal static void DestroyNow(Object obj, bool compact = true)
        {
            if (obj.destroyed) return;
            switch (obj)
            {
                case GameObject go:
                    if (go.activeInHierarchy) Deactivate(go);
                    go.m_Transform.m_Parent?.children.Remove(go.m_Transform);
                    DestroyTree(go);
                    break;
                case MonoBehaviour mb:
                    Disable(mb);
                    Coroutine.Stop(c => c.owner == (object)mb);
                    if (mb.awoken) Call(mb, "OnDestroy");
                    mb.destroyed = true;
                    mb.m_GameObject.components.Remove(mb);
                    break;
                case Component c:
                    c.destroyed = true;
                    c.m_GameObject.components.Remove(c);
                    break;
                case ScriptableObject so:
                    Call(so, "OnDisable");
                    Call(so, "OnDestroy");
                    so.destroyed = true;
                    ScriptableObject.all.Remove(so);
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
            if (compact) Compact();
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) Call(mb, "OnDestroy");
            foreach (Transform child in go.m_Transform.children.ToArray()) DestroyTree(child.m_GameObject);
            go.destroyed = true;
            foreach (Component c in go.components) c.destroyed = true;
        }

        internal static void Compact()
        {
            GameObject.all.RemoveAll(g => g.destroyed);
            MonoBehaviour.all.RemoveAll(m => m.destroyed);
        }
    }
}
