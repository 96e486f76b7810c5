using UnityEngine;

namespace Elronex.Core.DataManagement
{
    /// <summary>
    /// Keeps the entries in PlayerPrefs.
    /// </summary>
    public class PrefsSource : IDataSource
    {
        public bool HasEntry(string key)
        {
            return PlayerPrefs.HasKey(key);
        }

        /// <summary>
        /// Use HasEntry to tell a missing key apart from a stored value.
        /// </summary>
        public string GetString(string key)
        {
            return PlayerPrefs.GetString(key);
        }

        public void SetString(string key, string value)
        {
            PlayerPrefs.SetString(key, value);
            // Every write is saved to disk straight away, not only when the app quits.
            PlayerPrefs.Save();
        }
    }
}
