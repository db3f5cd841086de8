// Stand-in for RootMotion.FinalIK.IK (Final IK): a component holding a solver; it solves in LateUpdate unless an
// IKExecutionOrder has taken it over (then it is disabled and solved in that order).
namespace RootMotion.FinalIK
{
    public abstract class IK : UnityEngine.MonoBehaviour
    {
        public abstract IKSolver GetIKSolver();

        protected virtual void LateUpdate()
        {
            GetIKSolver().Update();
        }
    }
}
