/*
 * Serializable data holding one value factor and one decay factor for each handle kind; by default
 * a move is damped least.
 */
namespace VRMeeting.Gizmo3D.Setting
{
    /// <summary>
    /// How a pointer drag of a gizmo handle becomes a change of the model: the drag is multiplied by the value factor
    /// and damped the longer it gets (1 / (1 + length * decay factor)).
    /// </summary>
    [System.Serializable]
    public class GizmoInputSettings
    {
        public float valueFactorForMove = 1f;
        public float decayFactorForMove = 0.1f;
        public float valueFactorForRotate = 1f;
        /// <summary>
        /// With the default decay of 0.5, a 2 m rotate drag is damped to 1 / (1 + 2 × 0.5), which
        /// is half.
        /// </summary>
        public float decayFactorForRotate = 0.5f;
        public float valueFactorForScale = 1f;
        public float decayFactorForScale = 0.5f;
    }
}
