// Stand-in for RootMotion.FinalIK.VRIK (Final IK): the references found by bone name and its VR solver.
namespace RootMotion.FinalIK
{
    public class VRIK : IK
    {
        public References references = new References();
        public IKSolverVR solver = new IKSolverVR();

        public override IKSolver GetIKSolver()
        {
            return solver;
        }

        /// <summary>Fills the references from the humanoid bones of the Animator on this object.</summary>
        public void AutoDetectReferences()
        {
            var animator = GetComponent<UnityEngine.Animator>();
            // Only these six references are filled here, where Final IK also finds the pelvis,
            // spine, chest, neck, shoulders and legs.
            if (animator == null)
            {
                return;
            }
            references.root = transform;
            references.head = animator.GetBoneTransform(UnityEngine.HumanBodyBones.Head);
            references.leftForearm = animator.GetBoneTransform(UnityEngine.HumanBodyBones.LeftLowerArm);
            references.leftHand = animator.GetBoneTransform(UnityEngine.HumanBodyBones.LeftHand);
            references.rightForearm = animator.GetBoneTransform(UnityEngine.HumanBodyBones.RightLowerArm);
            references.rightHand = animator.GetBoneTransform(UnityEngine.HumanBodyBones.RightHand);
        }

        public class References
        {
            public UnityEngine.Transform root;
            public UnityEngine.Transform head;
            public UnityEngine.Transform leftForearm;
            public UnityEngine.Transform leftHand;
            public UnityEngine.Transform rightForearm;
            public UnityEngine.Transform rightHand;
        }
    }
}
