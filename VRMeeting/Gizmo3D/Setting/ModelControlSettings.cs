/*
 * Serializable defaults: an auto-rotating model turns 30 degrees a second, and only sizes between
 * 0.2 and 4 are left unscaled.
 */
namespace VRMeeting.Gizmo3D.Setting
{
    /// <summary>
    /// How a placed model behaves: auto-rotate speed (degrees a second) and the sizes (diameter, metres) outside
    /// which a new model is scaled to a radius of one metre.
    /// </summary>
    [System.Serializable]
    public class ModelControlSettings
    {
        public float autoRotateSpeed = 30f;
        public float scaleNormalizeIfLargeThen = 4f;
        public float scaleNormalizeIfLessThen = 0.2f;
    }
}
