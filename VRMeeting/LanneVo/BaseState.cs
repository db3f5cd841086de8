/*
 * Init must run before the manager uses a state: it stores the owning manager for subclasses and
 * the id that GetCurStateId reports. The three hooks are empty, so subclasses override only those
 * they need.
 */
using UnityEngine;

namespace LanneVo
{
    /// <summary>One state of a BaseStateManager: entered, updated by the manager while current, then exited.</summary>
    public abstract class BaseState : MonoBehaviour
    {
        protected BaseStateManager stateManager;

        public int StateId { get; private set; }

        public virtual void Init(BaseStateManager stateManager, int stateId)
        {
            this.stateManager = stateManager;
            StateId = stateId;
        }

        public virtual void EnterState()
        {
        }

        public virtual void UpdateState()
        {
        }

        public virtual void ExitState()
        {
        }
    }
}
