/*
 * Startup state that logs the app version, waits for AppManagersEnabledEvent and then requests
 * INIT_PLUGINS. The listener is added in EnterState and removed in ExitState.
 */
using UnityEngine;
using CommonComponent;
using VRMeeting.Events.AppEvents;
namespace VRMeeting.States.AppStates
{
    public class VRMeetingInitAppState : IState
    {
        public override void EnterState()
        {
            Debug.Log("Sync (VRMeeting) Version: " + Version.GetFullVersion());
            EventBus.StartListeningEvent<AppManagersEnabledEvent>(OnAppManagersEnabled);
        }

        public override void ExitState()
        {
            EventBus.StopListeningEvent<AppManagersEnabledEvent>(OnAppManagersEnabled);
        }

        public override void UpdateState()
        {
        }

        /// <summary>
        /// Runs on each AppManagersEnabledEvent received while subscribed and requests the next
        /// state.
        /// </summary>
        private void OnAppManagersEnabled<AppManagersEnabledEvent>(AppManagersEnabledEvent theEvent)
        {
            GotoNextState();
        }

        private void GotoNextState()
        {
            EventBus.TriggerEvent(new StateToChangeEvent((int)State.INIT_PLUGINS));
        }
    }
}
