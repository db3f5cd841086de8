// Stand-in for RootMotion.FinalIK.IKExecutionOrder (Final IK): solves the given IK components one after another
// after the animator has run (LateUpdate), in place of their own update.
namespace RootMotion.FinalIK
{
    public class IKExecutionOrder : UnityEngine.MonoBehaviour
    {
        public IK[] IKComponents;
        /// <summary>
        /// Never read here; Final IK checks it to choose the animate-physics update timing.
        /// </summary>
        public UnityEngine.Animator animator;

        private void Start()
        {
            foreach (var ik in IKComponents)
            {
                ik.enabled = false;
            }
        }

        private void LateUpdate()
        {
            foreach (var ik in IKComponents)
            {
                ik.GetIKSolver().Update();
            }
        }
    }
}
