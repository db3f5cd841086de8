/*
 * Drives the prompt that lets a model's owner accept or reject another user's request to control a
 * shared 3D model. The caller sets the model with initialize, and SetRequesterIdAndShowInfo stores
 * the requester and fills the view; the accept and reject handlers both read these two fields.
 * Accepting adds the requester as a co-owner locally and in the transform sync manager, then
 * pushes the co-owner data to the server. On success it announces acceptance and asks peers to
 * refresh; on failure it rolls the co-owner change back and sends a rejection.
 */
using CommonComponent;
using UnityEngine;
using VRMeeting.UI;
using VRMeeting.Dialog;
using VRMeeting.Events.ModelInteraction;
using VRMeeting.Multiplayer;
using VRMeeting.Gizmo3D;
using VRMeeting.Users;
using VRMeeting.Events.Gizmo3D;

namespace VRMeeting.ModelInteraction
{
    public class Request3DModelControlUiController : MonoBehaviour
    {
        /// <summary>
        /// Assigned in the inspector; left null, the view calls here and in the accept callbacks
        /// would throw.
        /// </summary>
        [SerializeField] private Request3DModelControlUiView menuView = null;

        /// <summary>
        /// Set only by SetRequesterIdAndShowInfo and not cleared when the panel hides, so it holds
        /// the last requester until it is overwritten.
        /// </summary>
        private string requesterId;

        private ModelControl modelControl;

        /// <summary>
        /// Must run before either button handler; while modelControl is null, both handlers log an
        /// error and return.
        /// </summary>
        public void initialize(ModelControl modelControl)
        {
            this.modelControl = modelControl;
        }

        public void Show(bool inShow)
        {
            this.gameObject.SetActive(inShow);
        }

        public void SetRequesterIdAndShowInfo(string inRequesterId)
        {
            Debug.Log("[Request3DModelControlUiController][SetRequesterIdAndShowInfo][Enter]");
            requesterId = inRequesterId;
            Debug.Log("[Request3DModelControlUiController][SetRequesterIdAndShowInfo] requesterId : " + requesterId);
            // If the requester is not found among online users, the view is left unchanged and may
            // still show an earlier requester's avatar and name.
            User onlineUser = VRMeetingDataManager.instance.UsersData.GetOnlineUser(requesterId);
            if (null != onlineUser)
            {
                menuView.LoadAndShowAvatarIcon(onlineUser);
                menuView.SetUserName(onlineUser.Profile.Name);
            }
            else
			{
                Debug.LogError("[Request3DModelControlUiController][SetRequesterIdAndShowInfo] Unable to get online user, id : " + requesterId);
            }
            Debug.Log("[Request3DModelControlUiController][SetRequesterIdAndShowInfo][Leave]");
        }

        public void OnAcceptBtnClick()
        {
            Debug.Log("[Request3DModelControlHandler][OnRequestControlAcceptBtnClicked]");
            // Both guards return before any UI change, so the panel stays open with its buttons
            // enabled.
            if (null == modelControl || string.IsNullOrEmpty(requesterId))
            {
                Debug.LogError("[Request3DModelControlHandler][OnRequestControlAcceptBtnClicked][Leave] beingRequestedControledSharedModel or requesterId is null");
                return;
            }
            if (null == VRMeetingMultiplayerTransformSyncManager.instance)
            {
                Debug.LogError("[Request3DModelControlHandler][OnRequestControlAcceptBtnClicked][Leave] VRMeetingMultiplayerTransformSyncManager is null");
                return;
            }

            // Auto Rotation need to be close while someone request control.
            if (modelControl.IsAutoRotating)
            {
                // The dialog only informs the user, since its OK callback just logs; the event
                // below turns auto-rotation off whether or not OK is pressed.
                VRMeetingDialogManager.instance.OpenDialog("3dModelDisableAutoRotateDialog", 
                    VRMeetingDialogManager.DialogPriority.Info, 
                    VRMeetingDialogManager.DialogType.Confirm, 
                    "STRING_MessageMenu_Title_DisableAutoRotate",
                    "STRING_MessageMenu_Message_DisableAutoRotate",
                    "STRING_MessageMenu_Btn_OK", "", OnDisableAutoRotateOkBtnClicked);
                
                EventBus.TriggerEvent(new SetModelAutoRotateEvent(modelControl.modelControlOwner, modelControl.gameObject, false));
            }
            
            // Disabling both buttons blocks a second accept or a reject while the server call is
            // pending; both callbacks enable them again.
            menuView.SetAcceptBtnEnable(false);
            menuView.SetCancelBtnEnable(false);
            // The co-owner is added locally before the server call, so the error callback has to
            // remove it again.
            modelControl.modelCoOwnerData.AddCoOwnerId(requesterId);
            // Passes whether the co-owner list is empty, so the sync manager's state follows the
            // list just changed.
            VRMeetingMultiplayerTransformSyncManager.instance.UpdateCoOwner(modelControl.ObjectId.ToString(), modelControl.modelCoOwnerData.IsCoOwnerEmpty());
            modelControl.UpdateCoOwnerDataToServer(
            (string inStr) =>
            {
                Debug.Log("[Request3DModelControlUiController][OnRequestControlAcceptBtnClicked] UpdateRequesterDataToServer complete");
				// The acceptance reaches the requester only after the server confirms the co-owner
				// update.
				VRMeetingMultiplayerManager.instance.Send3DModelAcceptRequestControlMessage(modelControl.ObjectId, modelControl.modelControlOwner, requesterId);
                menuView.SetAcceptBtnEnable(true);
                menuView.SetCancelBtnEnable(true);
                Show(false);
                EventBus.TriggerEvent(new ModelRequestControlStatusChangedEvent(modelControl.ObjectId));

                VRMeetingMultiplayerManager.instance.SendAskToRefresh3DModelDataMessage();
            },
            (string inErr) =>
            {
                Debug.LogError("[Request3DModelControlUiController][OnRequestControlAcceptBtnClicked] UpdateRequesterDataToServer, Send web request error : " + inErr);
                // Undoes the add in the same order, so the sync manager gets the emptiness state
                // of the restored list.
                modelControl.modelCoOwnerData.RemoveCoOwnerId(requesterId);
                VRMeetingMultiplayerTransformSyncManager.instance.UpdateCoOwner(modelControl.ObjectId.ToString(), modelControl.modelCoOwnerData.IsCoOwnerEmpty());
                // A failed server update reaches the requester as an ordinary rejection with
                // reason "reject".
                VRMeetingMultiplayerManager.instance.Send3DModelRejectRequestControlMessage(modelControl.ObjectId, modelControl.modelControlOwner, requesterId, "reject");
                menuView.SetAcceptBtnEnable(true);
                menuView.SetCancelBtnEnable(true);
                Show(false);
            });
            Debug.Log("[Request3DModelControlUiController][OpenSomeoneRequestControlUi][Leave]");
        }

        /// <summary>
        /// Callback for the auto-rotate dialog's OK button; it only logs.
        /// </summary>
        private void OnDisableAutoRotateOkBtnClicked()
        {
            Debug.Log("[Request3DModelControlUiController][OnDisableAutoRotateOkBtnClicked]");
        }

        public void OnRejectBtnClick()
        {
            Debug.Log("[Request3DModelControlUiController][OnRequestControlRejectBtnClicked][Enter]");
            if (null == modelControl)
            {
                Debug.LogError("[Request3DModelControlUiController][OnRequestControlRejectBtnClicked][Leave] beingRequestedControledSharedModel is null");
                return;
            }
            string modelOwner = modelControl.modelControlOwner;
            // Only the model's owner may reject; for anyone else the handler returns and the panel
            // stays open.
            if (VRMeetingDataManager.instance.UsersData.Me.Profile.Id != modelOwner)
            {
                Debug.LogError("[Request3DModelControlUiController][OnRequestControlRejectBtnClicked][Leave] owner is not self, ignore it");
                return;
            }
            // If the requester is already a co-owner, no message is sent and the panel is not
            // hidden.
            if (modelControl.modelCoOwnerData.HasCoOwnerId(requesterId))
            {
                Debug.LogError("[Request3DModelControlUiController][OnRequestControlRejectBtnClicked] unexpected case: requester is co-owner, model ID : " + modelControl.ObjectId.ToString()
                    + ", modelOwnerId : " + modelOwner + ", requesterId : " + requesterId + ", reason : reject");
            }
            else
            {
                Debug.Log("[Request3DModelControlHandler][OnRequestControlRejectBtnClicked] The requester is NOT co-owner, send reject message");
                VRMeetingMultiplayerManager.instance.Send3DModelRejectRequestControlMessage(modelControl.ObjectId, modelOwner, requesterId, "reject");

                Show(false);
            }
            Debug.Log("[Request3DModelControlHandler][OnRequestControlRejectBtnClicked][Leave]");
        }

        private void Update()
        {
            // Runs every frame while the panel is active, repositioning it in front of the player
            // with a delay argument of 1.
            VRMeetingFrontMenuManager.instance.MoveInFrontOfPlayerWithDelay(this.transform, 1f);
        }
    }
}
