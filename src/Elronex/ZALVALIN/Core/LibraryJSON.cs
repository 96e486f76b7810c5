/*
 * Defines the library data: item entries, library metadata, and a Library root that JsonUtility
 * converts to and from JSON and that saves itself to PlayerPrefs. SaveLibrary writes the whole
 * JSON under one key and _info.v under another, so the version can be read with PlayerPrefs.GetInt
 * without parsing the JSON.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace Elronex.ZALVALIN.Core
{
    [Serializable]
    public class LibraryItemInfo
    {
        public int order;
        public string id;
        public string color;
        public string bw;
        public bool royal;
        public int date;
    }

    [Serializable]
    public class LibraryInfo
    {
        public int v;
        public string status;
        public int count;
        public int next_update_date;
    }

    [Serializable]
    public class Library
    {
        const string libraryKey = "Library";
        const string libraryVersionKey = "VersionLibrary";
        const string libraryLastElementKey = "LastElementKey";

        const string libraryUpdate = "update";
        const string libraryOK = "ok";

        public GameRemoteConfiguration _config;
        /// <summary>
        /// Initialized here so SaveLibrary can read _info.v on a new instance without a null check.
        /// </summary>
        public LibraryInfo _info = new LibraryInfo();
        public List<LibrarySection> sections = new List<LibrarySection>();

        public static Library Deserialize(string json) => JsonUtility.FromJson<Library>(json);

        public string Serialize() => JsonUtility.ToJson(this);

        public void SaveLibrary()
        {
            PlayerPrefs.SetString(libraryKey, Serialize());
            // PlayerPrefs values are written to disk on PlayerPrefs.Save or a normal quit.
            PlayerPrefs.SetInt(libraryVersionKey, _info.v);
        }


    }

}
