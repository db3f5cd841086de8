/*
 * Base for the states that VRMeetingStateManager drives: each subclass must implement entering,
 * per-frame updating and exiting.
 */
using UnityEngine;

namespace CommonComponent
{
    /// <summary>
    /// One state of the application state machine (VRMeetingStateManager): entered, updated every frame while
    /// current, and exited when the machine moves on.
    /// </summary>
    public abstract class IState : MonoBehaviour
    {
        public abstract void EnterState();

        public abstract void ExitState();

        public abstract void UpdateState();
    }
}
