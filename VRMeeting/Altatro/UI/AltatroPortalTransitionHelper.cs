/*
 * Drives the portal's look and its exit. The two play methods switch the Animation between the
 * clips named in the inspector. Leaving sends a state change to the room disconnection state
 * through the event bus, and it does so at most once for each portal instance.
 */
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.AppEvents;

namespace VRMeeting.Altatro.UI
{
    /// <summary>
    /// The opened Altatro portal: its preview lights while aimed at, and stepping in (the parabola released on it)
    /// leaves the room as the leave button does (the room disconnection state's clean-up, then the lobby scene): no
    /// portal room or scene is named in the tree, and VRMeetingPortalState only connects to the session's room again.
    /// </summary>
    public class AltatroPortalTransitionHelper : MonoBehaviour
    {
        [SerializeField]
        private Animation portalAnimation;
        [SerializeField]
        private string normalAnimName;
        [SerializeField]
        private string hoverAnimName;

        /// <summary>
        /// Set on the first leave request and never cleared here, so later calls, such as a second
        /// release, raise no second state change.
        /// </summary>
        private bool isLeaving;

        /// <summary>The pod spot the portal was opened from (the pod shows there again when it closes).</summary>
        public AltatroPodPositioner ParentPodPositioner { get; set; }

        public void PlayNormalAnim()
        {
            Play(normalAnimName);
        }

        public void PlayHoverAnim()
        {
            Play(hoverAnimName);
        }

        public void DisconnectAndGotoPortalScene()
        {
            if (isLeaving)
            {
                return;
            }
            isLeaving = true;
            Debug.Log("[AltatroPortalTransitionHelper] Leave the room for the portal.");
            EventBus.TriggerEvent(new StateToChangeEvent((int)VRMeetingStateEnum.RoomDisconnectionState));
        }

        private void Play(string animName)
        {
            // A missing Animation or an unset clip name makes the call do nothing, so a portal
            // without clips still works.
            if (portalAnimation != null && !string.IsNullOrEmpty(animName))
            {
                portalAnimation.Play(animName);
            }
        }
    }
}
