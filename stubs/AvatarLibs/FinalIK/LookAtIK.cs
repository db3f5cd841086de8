// Stand-in for RootMotion.FinalIK.LookAtIK (Final IK).
namespace RootMotion.FinalIK
{
    public class LookAtIK : IK
    {
        public IKSolverLookAt solver = new IKSolverLookAt();

        public override IKSolver GetIKSolver()
        {
            return solver;
        }
    }
}
