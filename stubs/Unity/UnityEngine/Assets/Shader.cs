// Stand-in for UnityEngine.Shader (Unity engine): a named shader (no compilation); Find gives one per name.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

        private Shader(string name)
        {
            this.name = name;
        }

        // A blank placeholder (for references a scene would have wired).
        internal Shader() : this("Standard")
        {
        }

        public int renderQueue { get; set; } = 2000;

        /// <summary>The shader of that name (the stand-in has every shader a project names).</summary>
        public static Shader Find(string name)
        {
            // Unity gives null for a shader it cannot find; here every non-empty name gets one.
            if (string.IsNullOrEmpty(name)) return null;
            lock (s_Shaders)
            {
                Shader s;
                if (!s_Shaders.TryGetValue(name, out s) || s == null)
                {
                    s = new Shader(name);
                    s_Shaders[name] = s;
                }
                return s;
            }
        }
    }
}
