/*
 * Drives the panel a user sees while waiting for a model owner to answer their control request,
 * and initialize must bind the ModelControl first. Cancelling notifies the owner with the local
 * user's id, resets the local request state and hides the panel. Update keeps the panel in front
 * of the player.
 */
using VRMeeting.Multiplayer;
using VRMeeting.Gizmo3D;
using VRMeeting.PDS.UI;
using UnityEngine;
using VRMeeting.UI;

namespace VRMeeting.ModelInteraction
{
    public class WaitingRequest3DModelControlUiController : MonoBehaviour
    {
        [SerializeField] private PDSWaitingRequestWindowControlUiView menuView = null;

        private ModelControl modelControl;

        public void initialize(ModelControl modelControl)
        {
            this.modelControl = modelControl;
        }

        public void Show(bool inShow)
        {
            Debug.Log("[PDSWaitingRequestWindowControlUiController][Show][Enter] inShow : " + inShow.ToString());
            this.gameObject.SetActive(inShow);
            Debug.Log("[PDSWaitingRequestWindowControlUiController][Show][Leave]");
        }

        public void OnCancelBtnClick()
        {
            Debug.Log("[PDSWaitingRequestWindowControlUiController][OnCancelBtnClick][Enter]");
            if (null != modelControl)
            {
                // The message goes out before the local CancelRequestControl call. With no bound
                // model neither runs, yet the panel is still hidden below.
                VRMeetingMultiplayerManager.instance.Send3DModelCancelRequestControlMessage(modelControl.ObjectId, modelControl.modelControlOwner, VRMeetingDataManager.instance.UsersData.Me.Profile.Id);
                modelControl.CancelRequestControl();
            }
            else
            {
                Debug.LogError("[PDSWaitingRequestWindowControlUiController][OnCancelBtnClick] Parent UI or published data is null");
            }
            Show(false);
            Debug.Log("[PDSWaitingRequestWindowControlUiController][OnCancelBtnClick][Leave]");
        }

        private void Update()
        {
            VRMeetingFrontMenuManager.instance.MoveInFrontOfPlayerWithDelay(this.transform, 1f);
        }
    }
}
