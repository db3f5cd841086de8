// Stand-in for RootMotion.FinalIK.IKSolverVR (Final IK): the arm and leg settings the avatar code reads and writes.
namespace RootMotion.FinalIK
{
    /// <summary>
    /// Lacks Final IK's spine and locomotion members.
    /// </summary>
    public class IKSolverVR : IKSolver
    {
        public Arm leftArm = new Arm();
        public Arm rightArm = new Arm();
        public Leg leftLeg = new Leg();
        public Leg rightLeg = new Leg();

        public class Arm
        {
            public float rotationWeight = 1f;
            public UnityEngine.Vector3 wristToPalmAxis = UnityEngine.Vector3.right;
        }

        public class Leg
        {
            public float positionWeight;
            public UnityEngine.Vector3 footPositionOffset;
            public UnityEngine.Vector3 heelPositionOffset;
        }
    }
}
