// Stand-in for RootMotion.FinalIK.RotationLimitAngle (Final IK): Apply swings the bone's local rotation back within
// limit degrees of its rotation when the limit was added (the twist is not limited).
namespace RootMotion.FinalIK
{
    public class RotationLimitAngle : UnityEngine.MonoBehaviour
    {
        public UnityEngine.Vector3 axis = UnityEngine.Vector3.forward;
        public float limit = 45f;
        public float twistLimit = 180f;
        private UnityEngine.Quaternion defaultLocalRotation;

        private void Awake()
        {
            defaultLocalRotation = transform.localRotation;
        }

        public void Apply()
        {
            UnityEngine.Quaternion current = transform.localRotation;
            // Counts twist too and ignores axis; Final IK limits only the swing about axis.
            float angle = UnityEngine.Quaternion.Angle(defaultLocalRotation, current);
            if (angle > limit)
            {
                transform.localRotation = UnityEngine.Quaternion.Slerp(defaultLocalRotation, current, limit / angle);
            }
        }
    }
}
