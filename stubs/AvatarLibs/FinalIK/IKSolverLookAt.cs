// Stand-in for RootMotion.FinalIK.IKSolverLookAt (Final IK).
namespace RootMotion.FinalIK
{
    /// <summary>
    /// Has none of Final IK's head, spine or eye settings.
    /// </summary>
    public class IKSolverLookAt : IKSolver
    {
    }
}
