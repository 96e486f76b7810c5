using System;
using System.Collections.Generic;
using System.Linq;

namespace Elronex.Core.Utilities
{
    /// <summary>
    /// Lists kept as one separated string, e.g. "a|b|c" in PlayerPrefs.
    /// </summary>
    public static class CUtils
    {
        /// <summary>
        /// An empty string gives an empty list.
        /// </summary>
        public static List<T> BuildListFromString<T>(string text, char separator)
        {
            if (string.IsNullOrEmpty(text))
            {
                return new List<T>();
            }
            return text.Split(separator).Select(part => (T)Convert.ChangeType(part, typeof(T))).ToList();
        }

        public static string BuildStringFromCollection<T>(IEnumerable<T> collection, char separator)
        {
            return string.Join(separator.ToString(), collection);
        }
    }
}
