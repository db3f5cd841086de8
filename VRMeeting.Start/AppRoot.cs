/*
 * Raises two bus events once when the first scene starts: the request for the initial state, then
 * the managers-enabled notice.
 */
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.AppEvents;

namespace VRMeeting.Start
{
    /// <summary>
    /// The root script of the first scene: once the app managers are enabled it sets the first state and tells
    /// the app so (AppManagersEnabledEvent).
    /// </summary>
    public class AppRoot : MonoBehaviour
    {
        private void Start()
        {
            // The state request is raised before AppManagersEnabledEvent, so it always comes
            // first.
            EventBus.TriggerEvent(new StateToChangeEvent(VRMeetingStateEnum.InitAppState));
            Debug.Log("[AppRoot] App managers enabled");
            EventBus.TriggerEvent(new AppManagersEnabledEvent());
        }
    }
}
