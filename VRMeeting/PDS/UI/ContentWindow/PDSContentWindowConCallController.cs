/*
 * Tracks whether the window is in a conference call and shows or hides the call UI object to
 * match. Joining is refused once ForceDisable has run. Leaving only goes through after a join, so
 * the shared call manager is asked to leave only for a window that joined. ForceDisable leaves
 * first and then blocks any further join.
 */
using UnityEngine;
using VRMeeting.ConferenceCall;

namespace VRMeeting.PDS.UI.ContentWindow
{
    /// <summary>
    /// The conference call part of a virtual desktop window: a conference call window joins the call launched on its
    /// monitor; any other desktop window offers its image to the call as a virtual webcam. A remote desktop window
    /// has neither.
    /// </summary>
    public class PDSContentWindowConCallController : MonoBehaviour
    {
        [SerializeField] private GameObject conCallUiGo;

        private bool isInCall = false;
        private bool isDisabled = false;

        public void JoinConferenceCall()
        {
            if (isDisabled)
            {
                return;
            }
            isInCall = true;
            if (conCallUiGo != null)
            {
                conCallUiGo.SetActive(true);
            }
            Debug.Log("[PDSContentWindowConCallController][JoinConferenceCall] " + VRMeetingConferenceCallManager.instance.CurrentConCall);
        }

        public void LeaveConferenceCall()
        {
            // This guard means a second leave, or one without a join, never reaches the call
            // manager.
            if (!isInCall)
            {
                return;
            }
            isInCall = false;
            if (conCallUiGo != null)
            {
                conCallUiGo.SetActive(false);
            }
            VRMeetingConferenceCallManager.instance.LeaveConferenceCall();
        }

        public void AttachVirtualWebcam()
        {
        }

        public void DetachVirtualWebcam()
        {
        }

        public void ForceDisable()
        {
            LeaveConferenceCall();
            // Set after leaving, so the leave itself still runs; from then on JoinConferenceCall
            // returns at once.
            isDisabled = true;
            if (conCallUiGo != null)
            {
                conCallUiGo.SetActive(false);
            }
        }
    }
}
