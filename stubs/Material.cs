/* Stands in for Unity's Material and Shader: a material keeps its name, shader, colours and textures by property; no shading. */
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Material : Object
    {
        public Shader shader;
        internal Renderer owner;    // the renderer whose own copy this is (Renderer.material)
        readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        readonly Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();

        internal Material() { }     // Resources' placeholder
        public Material(Shader shader) { this.shader = shader; }
        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            _colors = new Dictionary<string, Color>(source._colors);
            _textures = new Dictionary<string, Texture>(source._textures);
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return _textures.GetValueOrDefault("_MainTex"); } set { _textures["_MainTex"] = value; } }

        public Color GetColor(string name) { return _colors.TryGetValue(name, out var c) ? c : Color.white; }
        public void SetColor(string name, Color value) { _colors[name] = value; }
        public void EnableKeyword(string keyword) { }
    }
}
