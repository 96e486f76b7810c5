// Stand-in for UnityEngine.Object: name, instance id, destroy (end of frame), Instantiate, Find.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private static int nextId;
        [NonSerialized] private readonly int instanceId = ++nextId;
        /// <summary>True once destroyed: the object then compares equal to null.</summary>
        [NonSerialized] internal bool destroyed;
        [NonSerialized] internal bool destroyQueued;
        [NonSerialized] private string m_Name = "";

        public string name
        {
            get { return this is Component c ? c.gameObject.m_Name : m_Name; }
            set { if (this is Component c) c.gameObject.m_Name = value; else m_Name = value ?? ""; }
        }

        public override int GetHashCode() => instanceId;
        public override bool Equals(object other) => other is Object o ? this == o : other == null && destroyed;
        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = (object)x == null || x.destroyed, yNull = (object)y == null || y.destroyed;
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object o) => (object)o != null && !o.destroyed;

        #region Destroy

        /// <summary>Destroyed at the end of the current (or next) frame step, as Unity does.</summary>
        public static void Destroy(Object obj)
        {
            if (obj == null || obj.destroyQueued) return;
            if (obj is Transform) { Debug.LogError("Destroying the transform component is not permitted."); return; }
            obj.destroyQueued = true;
            UnityHost.QueueDestroy(obj);
        }

        #endregion

        #region Instantiate

        /// <summary>A copy of the object (a GameObject's whole hierarchy) at the root, named with "(Clone)".</summary>
        public static Object Instantiate(Object original) => Cloner.Instantiate(original, null);
        /// <summary>The copy placed under parent with the original's local values.</summary>
        public static Object Instantiate(Object original, Transform parent) => Cloner.Instantiate(original, parent);
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);

        #endregion

        #region Find

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static T[] FindObjectsOfType<T>() where T : Object => Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o);

        public static Object FindObjectOfType(Type type)
        {
            Object[] all = FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }

        /// <summary>Live objects of the type on active GameObjects (components, GameObjects) and loaded ScriptableObjects.</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in GameObject.all.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.components)
                    if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
            }
            foreach (ScriptableObject so in ScriptableObject.all)
                if (!so.destroyed && type.IsInstanceOfType(so)) found.Add(so);
            return found.ToArray();
        }

        #endregion
    }
}
