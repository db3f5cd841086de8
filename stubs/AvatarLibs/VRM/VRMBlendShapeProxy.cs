// Stand-in for VRM.VRMBlendShapeProxy (UniVRM): keeps the value set for each preset.
using System.Collections.Generic;

namespace VRM
{
    public class VRMBlendShapeProxy : UnityEngine.MonoBehaviour
    {
        private readonly Dictionary<BlendShapePreset, float> values = new Dictionary<BlendShapePreset, float>();

        public void ImmediatelySetValue(BlendShapePreset preset, float value)
        {
            values[preset] = value;
        }

        public float GetValue(BlendShapePreset preset)
        {
            return values.TryGetValue(preset, out float value) ? value : 0f;
        }
    }
}
