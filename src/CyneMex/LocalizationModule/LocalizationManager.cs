using System.Collections.Generic;
using CyneMex.Utilities;
using UnityEngine;

namespace CyneMex.LocalizationModule
{
    /// <summary>
    /// Localized lines from the text asset Resources/Localization/en, one "Key=Line" per row.
    /// </summary>
    public class LocalizationManager : Singleton<LocalizationManager>
    {
        private const string LanguageFile = "Localization/en";

        private readonly Dictionary<string, string> lines = new Dictionary<string, string>();

        protected override void Awake()
        {
            base.Awake();
            TextAsset asset = Resources.Load<TextAsset>(LanguageFile);
            foreach (string row in asset.text.Split('\n'))
            {
                int separator = row.IndexOf('=');
                if (separator > 0)
                {
                    lines[row.Substring(0, separator).Trim()] = row.Substring(separator + 1).Trim();
                }
            }
        }

        /// <summary>
        /// An unknown key is returned as it is.
        /// </summary>
        public string GetLocalizedLine(string key)
        {
            return lines.TryGetValue(key, out string line) ? line : key;
        }
    }
}
