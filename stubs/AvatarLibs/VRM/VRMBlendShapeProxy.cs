// Stand-in for VRM.VRMBlendShapeProxy (UniVRM): takes a preset's value, with no face to show it on.
namespace VRM
{
    public class VRMBlendShapeProxy : UnityEngine.MonoBehaviour
    {
        /// <summary>
        /// Ignores the value; UniVRM applies it at once.
        /// </summary>
        public void ImmediatelySetValue(BlendShapePreset preset, float value)
        {
        }
    }
}
