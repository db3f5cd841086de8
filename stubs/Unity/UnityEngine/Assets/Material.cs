// Stand-in for UnityEngine.Material (Unity engine): a shader plus its property values, held in tables (no rendering).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        private Dictionary<string, int> m_Ints = new Dictionary<string, int>();
        private Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        private Dictionary<string, Vector4> m_Vectors = new Dictionary<string, Vector4>();
        private Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
        private Dictionary<string, Vector2> m_Scales = new Dictionary<string, Vector2>();
        private Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();
        private Dictionary<string, string> m_Tags = new Dictionary<string, string>();
        private HashSet<string> m_Keywords = new HashSet<string>();
        private int m_RenderQueue = -1;

        // Instance whose tables these are: a copy made by Instantiate shares them until it first writes.
        private int m_TablesOwner;

        public Material(Shader shader)
        {
            m_TablesOwner = GetInstanceID();
            this.shader = shader;
            name = shader != null ? shader.name : "";
        }

        public Material(Material source)
        {
            CopyPropertiesFromMaterial(source);
            shader = source.shader;
            name = source.name;
        }

        // A blank placeholder (for references a scene would have wired).
        internal Material() : this(Shader.Find("Standard"))
        {
        }

        private void Own()
        {
            if (m_TablesOwner == GetInstanceID()) return;
            CopyPropertiesFromMaterial(this);
        }

        public Shader shader { get; set; }

        public int renderQueue
        {
            get { return m_RenderQueue >= 0 ? m_RenderQueue : (shader != null ? shader.renderQueue : 2000); }
            set { m_RenderQueue = value; }
        }

        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        /// <summary>True for a property set on this material or the _Color/_MainTex every built-in shader has.</summary>
        public bool HasProperty(string name)
        {
            // Unlike Unity, which answers from the properties the shader declares, this stub knows
            // no shader properties, so any property other than these two that nobody has set gives
            // false here.
            return name == "_Color" || name == "_MainTex" || m_Floats.ContainsKey(name) || m_Ints.ContainsKey(name)
                || m_Colors.ContainsKey(name) || m_Vectors.ContainsKey(name) || m_Textures.ContainsKey(name);
        }

        public void SetFloat(string name, float value) { Own(); m_Floats[name] = value; }
        public void SetColor(string name, Color value) { Own(); m_Colors[name] = value; }
        public Color GetColor(string name) { Color v; return m_Colors.TryGetValue(name, out v) ? v : Color.white; }
        public void SetTexture(string name, Texture value) { Own(); m_Textures[name] = value; }
        public Texture GetTexture(string name) { Texture v; return m_Textures.TryGetValue(name, out v) ? v : null; }

        public void EnableKeyword(string keyword) { Own(); m_Keywords.Add(keyword); }
        public void DisableKeyword(string keyword) { Own(); m_Keywords.Remove(keyword); }

        public void SetOverrideTag(string tag, string val) { Own(); m_Tags[tag] = val; }

        public void CopyPropertiesFromMaterial(Material mat)
        {
            m_TablesOwner = GetInstanceID();
            m_Floats = new Dictionary<string, float>(mat.m_Floats);
            m_Ints = new Dictionary<string, int>(mat.m_Ints);
            m_Colors = new Dictionary<string, Color>(mat.m_Colors);
            m_Vectors = new Dictionary<string, Vector4>(mat.m_Vectors);
            m_Textures = new Dictionary<string, Texture>(mat.m_Textures);
            m_Scales = new Dictionary<string, Vector2>(mat.m_Scales);
            m_Offsets = new Dictionary<string, Vector2>(mat.m_Offsets);
            m_Tags = new Dictionary<string, string>(mat.m_Tags);
            m_Keywords = new HashSet<string>(mat.m_Keywords);
            m_RenderQueue = mat.m_RenderQueue;
        }
    }
}
