// Stand-in for UnityEngine.ComputeShader (Unity engine): kernels by name and the values set on them; Dispatch has
// no GPU to run on and leaves its outputs as they are.
using System.Collections.Generic;

namespace UnityEngine
{
    public class ComputeShader : Object
    {
        private readonly List<string> m_Kernels = new List<string>();
        private readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();

        public int FindKernel(string name)
        {
            int i = m_Kernels.IndexOf(name);
            if (i >= 0) return i;
            // Unity throws for a kernel the shader lacks; this stub adds any name as the next
            // index.
            m_Kernels.Add(name);
            return m_Kernels.Count - 1;
        }

        public void SetFloat(string name, float val) { m_Values[name] = val; }
        public void SetFloats(string name, params float[] values) { m_Values[name] = values; }
        public void SetInt(string name, int val) { m_Values[name] = val; }
        public void SetTexture(int kernelIndex, string name, Texture texture) { m_Values[kernelIndex + ":" + name] = texture; }

        public void Dispatch(int kernelIndex, int threadGroupsX, int threadGroupsY, int threadGroupsZ)
        {
        }
    }
}
