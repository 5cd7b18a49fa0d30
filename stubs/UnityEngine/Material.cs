// Stand-in for Unity's Material and Shader (UnityEngine): a shader and named colour, float and texture properties.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();

        /// <summary>The one shader of that name.</summary>
        public static Shader Find(string name)
        {
            Shader shader;
            if (!shaders.TryGetValue(name, out shader)) { shaders[name] = shader = new Shader { name = name }; }
            return shader;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        /// <summary>The renderer that made this material as its own instance.</summary>
        internal Renderer owner;

        public Material(Shader shader)
        {
            name = string.Empty;
        }

        /// <summary>A copy of the source's name and properties.</summary>
        public Material(Material source)
        {
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
            floats = new Dictionary<string, float>(source.floats);
            textures = new Dictionary<string, Texture>(source.textures);
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public Texture mainTexture
        {
            get { Texture t; textures.TryGetValue("_MainTex", out t); return t; }
            set { SetTexture("_MainTex", value); }
        }

        /// <summary>The shader's property list is not known here, so a property is one that has been given a value.</summary>
        public bool HasProperty(string propertyName)
        {
            return colors.ContainsKey(propertyName) || floats.ContainsKey(propertyName) || textures.ContainsKey(propertyName);
        }

        public Color GetColor(string propertyName) { Color c; colors.TryGetValue(propertyName, out c); return c; }
        public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
        public float GetFloat(string propertyName) { float f; floats.TryGetValue(propertyName, out f); return f; }
        public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
        public void SetTexture(string propertyName, Texture texture) { textures[propertyName] = texture; }
    }
}
