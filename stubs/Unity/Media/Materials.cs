// Stand-in for Unity's Material, Shader and Font: named assets that keep the values set on them.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        public static Shader Find(string name)
        {
            // Any name gives a new shader here, unlike Unity, which returns null for a shader it
            // cannot find.
            return new Shader { name = name };
        }
    }

    public class Material : Object
    {
        private readonly Dictionary<string, Vector4> values = new Dictionary<string, Vector4>();

        public Material(Shader shader)
        {
        }

        public void SetFloat(string name, float value)
        {
            values[name] = new Vector4(value, 0f, 0f, 0f);
        }

        public float GetFloat(string name)
        {
            return values.TryGetValue(name, out var v) ? v.x : 0f;
        }

        public void SetVector(string name, Vector4 value)
        {
            values[name] = value;
        }
    }

    public class Font : Object
    {
        public Font(string name)
        {
            this.name = name;
        }
    }
}
