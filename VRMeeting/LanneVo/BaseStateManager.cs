/*
 * InitStates fills states; SetState selects by array index, while GetCurStateId reports the
 * selected state's own StateId, so the two agree only when InitStates gave each state its index as
 * id. Unity's per-frame Update drives UpdateState of the current state only.
 */
using UnityEngine;

namespace LanneVo
{
    /// <summary>A small state machine on a GameObject: the states are set up by InitStates, one is current and is updated each frame.</summary>
    public abstract class BaseStateManager : MonoBehaviour
    {
        protected BaseState[] states;
        protected BaseState curState;

        public abstract void InitStates();

        /// <summary>Leaves the current state and enters the state with the given id (an unknown id is refused).</summary>
        public void SetState(int stateId)
        {
            if (states == null || stateId < 0 || stateId >= states.Length)
            {
                Debug.LogError("[BaseStateManager] Unknown state " + stateId);
                return;
            }
            // Setting the current id again still exits and re-enters that state.
            if (curState != null)
            {
                curState.ExitState();
            }
            curState = states[stateId];
            curState.EnterState();
        }

        public int GetCurStateId()
        {
            // -1 until the first successful SetState.
            return curState == null ? -1 : curState.StateId;
        }

        protected virtual void Update()
        {
            if (curState != null)
            {
                curState.UpdateState();
            }
        }
    }
}
