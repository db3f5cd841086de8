// Stand-in for RootMotion.FinalIK.TwistRelaxer (Final IK): the settings only; no twist is relaxed.
namespace RootMotion.FinalIK
{
    public class TwistRelaxer : UnityEngine.MonoBehaviour
    {
        public IK ik;
        public UnityEngine.Transform child;
        public float weight = 1f;
    }
}
