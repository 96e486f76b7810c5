using System.Runtime.CompilerServices;
using UnityEngine;

namespace Elronex.Core.DataManagement
{
    /// <summary>
    /// Stores flags and JSON objects under string keys in the source chosen with SetSource.
    /// </summary>
    public static class DataManager
    {
        private static IDataSource source;

        public static void SetSource<T>() where T : IDataSource, new()
        {
            source = new T();
        }

        public static bool HasEntry(string key)
        {
            return source.HasEntry(key);
        }

        public static bool GetBool(string key)
        {
            return source.GetString(key) == bool.TrueString;
        }

        public static void SetBool(string key, bool value)
        {
            source.SetString(key, value.ToString());
        }

        /// <summary>
        /// Saves the object's serialized fields as JSON.
        /// </summary>
        public static void SaveObject(string key, object value)
        {
            source.SetString(key, JsonUtility.ToJson(value));
        }

        /// <summary>
        /// Fills a new T from the stored JSON without running T's constructor, since a constructor
        /// may itself load the entry.
        /// </summary>
        public static T LoadObject<T>(string key)
        {
            T value = (T)RuntimeHelpers.GetUninitializedObject(typeof(T));
            JsonUtility.FromJsonOverwrite(source.GetString(key), value);
            return value;
        }
    }
}
