// Stand-in for RootMotion.FinalIK.IKSolver (Final IK): the update callbacks and the target position/weight; solving is
// left to the subclasses (a plain stand-in: no bone is moved by the solver itself).
namespace RootMotion.FinalIK
{
    public abstract class IKSolver
    {
        public delegate void UpdateDelegate();

        public UnityEngine.Vector3 IKPosition;
        public float IKPositionWeight = 1f;
        public UpdateDelegate OnPreUpdate;
        public UpdateDelegate OnPostUpdate;

        /// <summary>One solve: the pre-update callbacks, the solve, then the post-update callbacks.</summary>
        public void Update()
        {
            OnPreUpdate?.Invoke();
            // Unlike Final IK, no initiation or initiated check comes before the solve.
            OnUpdate();
            OnPostUpdate?.Invoke();
        }

        protected virtual void OnUpdate()
        {
        }
    }
}
