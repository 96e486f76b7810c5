// Stand-in for Unity's PlayerPrefs (a JSON file under persistentDataPath), JsonUtility (Newtonsoft), Resources and TextAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> values;
        private static string loadedFrom;

        private static string FilePath => Path.Combine(UnityHost.DataPath, "PlayerPrefs.json");

        /// <summary>Loaded lazily from the file of the current DataPath.</summary>
        private static Dictionary<string, object> Values
        {
            get
            {
                if (values != null && loadedFrom == FilePath) return values;
                loadedFrom = FilePath;
                values = new Dictionary<string, object>();
                if (File.Exists(loadedFrom))
                    foreach (KeyValuePair<string, JToken> p in JObject.Parse(File.ReadAllText(loadedFrom)))
                        values[p.Key] = p.Value.Type == JTokenType.Integer ? (object)p.Value.Value<int>() : p.Value.Value<string>();
                return values;
            }
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }

        public static void Save()
        {
            Directory.CreateDirectory(UnityHost.DataPath);
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented));
        }

        /// <summary>
        /// Each set writes the whole file at once, and so do DeleteKey and DeleteAll through Save,
        /// whereas Unity keeps PlayerPrefs changes in memory until Save is called or the
        /// application quits.
        /// </summary>
        private static void Set(string key, object value)
        {
            Values[key] = value;
            Save();
        }

        /// <summary>Forgets the memory copy (the file stays); the next access reloads.</summary>
        internal static void Unload() { values = null; }
    }

    public static class JsonUtility
    {
        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityContractResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            MissingMemberHandling = MissingMemberHandling.Ignore,
        };

        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint) => obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);
        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type) => string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject(json, type, settings);
        public static void FromJsonOverwrite(string json, object objectToOverwrite) { if (!string.IsNullOrEmpty(json)) JsonConvert.PopulateObject(json, objectToOverwrite, settings); }

        /// <summary>Fields only: public ones and [SerializeField] private ones, of types Unity serializes.</summary>
        private sealed class UnityContractResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                List<MemberInfo> members = new List<MemberInfo>();
                for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType)
                    members.InsertRange(0, Array.FindAll(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
                        f => Serializer.IsSerialized(f) && Serializer.IsSerializableType(f.FieldType) && !typeof(Object).IsAssignableFrom(f.FieldType)));
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                p.ValueProvider = new NoNulls(p.ValueProvider, ((FieldInfo)member).FieldType);
                return p;
            }
        }

        /// <summary>Unity writes a null string as "", a null list as [] and a null class as its defaults.</summary>
        private sealed class NoNulls : IValueProvider
        {
            private readonly IValueProvider inner;
            private readonly Type type;
            public NoNulls(IValueProvider inner, Type type) { this.inner = inner; this.type = type; }
            public void SetValue(object target, object value) => inner.SetValue(target, value);

            public object GetValue(object target) => inner.GetValue(target) ?? (type == typeof(string) ? "" : type.IsArray
                ? Array.CreateInstance(type.GetElementType(), 0) : type.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(type) : null);
        }
    }

    public class TextAsset : Object
    {
        private readonly byte[] data;
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text => System.Text.Encoding.UTF8.GetString(data);
        public override string ToString() => text;
    }

    public static class Resources
    {
        /// <summary>Text assets only: the file &lt;UnityHost.ResourcesPath&gt;/&lt;path&gt;.* (any extension).</summary>
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        private static Object Load(string path, Type type)
        {
            // Any type that a TextAsset cannot be assigned to gives null here, whereas Unity loads
            // any asset type found in a Resources folder.
            if (!type.IsAssignableFrom(typeof(TextAsset)) || UnityHost.ResourcesPath == null) return null;
            string dir = Path.Combine(UnityHost.ResourcesPath, Path.GetDirectoryName(path) ?? "");
            if (!Directory.Exists(dir)) return null;
            foreach (string file in Directory.GetFiles(dir, Path.GetFileName(path) + ".*"))
                if (Path.GetFileNameWithoutExtension(file) == Path.GetFileName(path))
                    return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
            return null;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // The operation is done at once and nothing is freed, whereas Unity unloads
            // unreferenced assets over later frames.
            AsyncOperation op = new AsyncOperation();
            op.Complete();
            return op;
        }
    }
}
