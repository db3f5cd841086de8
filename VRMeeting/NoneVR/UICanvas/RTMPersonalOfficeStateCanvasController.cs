//using AvatarSDK.MetaPerson;
using CommonComponent;
using static CommonComponent.EventBus;
using CommonComponent.LogManager;
using SmartLocalization;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using UnityEngine;
using UnityEngine.UI;
//using VRMeeting.DataStructure;
//using VRMeeting.Devices;
//using VRMeeting.Events.Device;
using VRMeeting.Events.PDS;
using VRMeeting.Events.PersonalOffice;
//using VRMeeting.Events.Preparation;
using VRMeeting.Events.UI;
using VRMeeting.Menu;
//using VRMeeting.Room;
//using VRMeeting.Settings;
using VRMeeting.UserRole;
using VRMeeting.Users;
// using static VRMeeting.DataStructure.AudioDeviceInfo;

namespace VRMeeting.NoneVR.UICanvas
{
    /// <summary>
    /// Drives the 2D page shown before entering a personal office. On enable it decides whether the
    /// page is shown at all, then polls the event bus until a ghost handler comes back and
    /// subscribes to its events. After that it keeps the status text, loading circle, error message
    /// and request button in step with the handler's OwnerStatus and user counts.
    /// </summary>
    public class RTMPersonalOfficeStateCanvasController : ViewerModeCanvasController
    {
        [SerializeField]
        private GameObject selfieObject;
        [SerializeField]
        private Texture2D defaultAvatarIcon;

        private IEnumerator checkRTMCoroutine;
        private UserRoleRtmGhostHandler rtmHandler = null;
        /// <summary>
        /// A single cached WaitForSeconds is reused on every polling pass, so no new yield object
        /// is allocated each time.
        /// </summary>
        private WaitForSeconds waitSecond = new WaitForSeconds(0.1f);

        private RTMPersonalOfficeStateCanvasView canvasView = null;

        protected override void SetMenuView(MenuView view)
        {
            canvasView = view as RTMPersonalOfficeStateCanvasView;
            uiId = 14;
            canvasView.SetErrorMessage("");
        }

        protected override void CreateMenuModel()
        {
        }

        private void Start()
        {
        }

        private void SetUserNameAndImage()
        {
            // Reads UsersData.Me without a null check, so Me and its Profile must already be set.
            User me = VRMeetingDataManager.instance.UsersData.Me;
            this.canvasView.SetUserNameText(me.Profile.Name);
            this.canvasView.SetupAvatarTexture(me, this.defaultAvatarIcon);
        }

        private void OnEnable()
        {
            // Subscribes before polling starts, so a reply to the very first retrieve request
            // cannot be missed.
            EventBus.StartListeningEvent<ReturnOfficeRTMGhostHandlerEvent>(OnReturnOfficeRTMGhostHandlerEvent);
            // Redraws the stored room status text each time the page is enabled.
            canvasView.OnLanguageChange();

            if (VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.isPersonalOffice)
            {

                // When the signed-in account created this office, the page stays hidden; only
                // visitors get the request page.
                if (SocialManager.instance.IsSignInAccount(VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.creator))
                {
                    SetUiVisible(false);
                }
                else
                {
                    SetUiVisible(true);

                    string ownerName = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.ownerName;
                    string roomId = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.roomId;
                    string roomPassword = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.guestCode;
                    canvasView.SetRoomInfo(ownerName, roomId, roomPassword);
                    // Until the handler reports, the request button stays disabled, the status
                    // reads Unknown and the loading circle spins; HandleRequestButtonInteractable
                    // enables the button later.
                    canvasView.SetRequestButtonInteractable(false);
                    canvasView.SetErrorMessage("");
                    canvasView.SetRoomStatus(PersonalOfficeRoomStatus.Unknown);
                    canvasView.SetLoadingCircleVisible(true);

                    // The coroutine is kept in a field so OnDisable can stop this exact instance.
                    checkRTMCoroutine = CheckRTMGhostHandlerCoroutine();
                    StartCoroutine(checkRTMCoroutine);
                }
            }
            else
            {
                SetUiVisible(false);
            }
        }

        private void OnDisable()
        {
            EventBus.StopListeningEvent<ReturnOfficeRTMGhostHandlerEvent>(OnReturnOfficeRTMGhostHandlerEvent);
            if (checkRTMCoroutine != null)
            {
                StopCoroutine(checkRTMCoroutine);
                checkRTMCoroutine = null;
            }
        }

        private IEnumerator DelayControlSyncLogoCoroutine(bool isUiVisible)
        {
            // Waits one frame before touching the sync logo, so the change lands after the root's
            // activation in SetUiVisible; when the page is hidden, nothing is changed.
            yield return null;
            if (isUiVisible)
            {
                VRMeeting2DMenuManager.instance.SetMsgTextEmpty(true);
                VRMeeting2DMenuManager.instance.ShowSyncLogo(false);
            }
        }

        private IEnumerator CheckRTMGhostHandlerCoroutine()
        {
            // The do-while always waits 0.1 s and sends at least one retrieve request, then
            // repeats every 0.1 s until OnReturnOfficeRTMGhostHandlerEvent sets rtmHandler. A
            // handler kept from an earlier enable ends the loop after one pass; with no reply, the
            // loop runs until the component is disabled.
            do
            {
                yield return waitSecond;
                EventBus.TriggerEvent(new RetrieveOfficeRTMGhostHandlerEvent());
            } while (rtmHandler == null);

            // Shows the status known at this moment rather than waiting for the next
            // PropertyChanged.
            HandleOwnerStatus(rtmHandler.OwnerStatus);
        }

        private void SetUiVisible(bool value)
        {
            SetUiRootActive(value);
            StartCoroutine(DelayControlSyncLogoCoroutine(value));
        }

        private void HandleOwnerStatus(OwnerStatus rtmOwnerStatus)
        {
            // Maps the handler's status onto the view's enum; Online shows as Available, and any
            // value not listed keeps Unknown.
            PersonalOfficeRoomStatus curOwnerStatus = PersonalOfficeRoomStatus.Unknown;
            switch (rtmOwnerStatus)
            {
                case OwnerStatus.Online:
                    curOwnerStatus = PersonalOfficeRoomStatus.Available;
                    break;
                case OwnerStatus.Busy:
                    curOwnerStatus = PersonalOfficeRoomStatus.Busy;
                    break;
                case OwnerStatus.DoNotDisturb:
                    curOwnerStatus = PersonalOfficeRoomStatus.DoNotDisturb;
                    break;
                case OwnerStatus.Offline:
                    curOwnerStatus = PersonalOfficeRoomStatus.Offline;
                    break;
                case OwnerStatus.Unknown:
                    curOwnerStatus = PersonalOfficeRoomStatus.Unknown;
                    break;
            }
            canvasView.SetRoomStatus(curOwnerStatus);
        }

        public void OnRequestButtonClick()
        {
            Debug.Log("[RTMPersonalOfficeStateCanvasController::OnRequestButtonClick]");

            // Clears any old error before the request event is raised.
            canvasView.SetErrorMessage("");

            EventBus.TriggerEvent(new PersonalOfficePrepareSendRequestEvent());
        }

        public void OnBackButtonClick()
        {
            Debug.Log("[RTMPersonalOfficeStateCanvasController::OnBackButtonClick]");
            EventBus.TriggerEvent(new PersonalOfficePrepareBackEvent());
        }

        private void OnReturnOfficeRTMGhostHandlerEvent(ReturnOfficeRTMGhostHandlerEvent theEvent)
        {
            Debug.Log("[RTMPersonalOfficeStateCanvasController::OnReturnOfficeRTMGhostHandlerEvent]");
            // Setting rtmHandler is what ends the polling loop in CheckRTMGhostHandlerCoroutine.
            rtmHandler = theEvent.rtmHandler;
            rtmHandler.PropertyChanged += OnPropertyChanged;
            rtmHandler.OnJoinedChannelSuccess += OnJoinChannelSuccess;
            rtmHandler.OnJoinedChannelFail += OnJoinChannelFail;
            rtmHandler.OnOwnerAccepted += OnOwnerAccepted;
            rtmHandler.OnOwnerCanceledOrFail += OnOwnerCanceled;
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs evt)
        {
            // Property names are compared as literal strings, so they must match exactly what the
            // handler passes in PropertyChanged.
            if (evt.PropertyName == "OwnerStatus")
            {
                canvasView.SetLoadingCircleVisible(false);

                HandleOwnerStatus(rtmHandler.OwnerStatus);
                HandleRequestButtonInteractable();
            }
            else if (evt.PropertyName == "CurUsers")
            {
                HandleRequestButtonInteractable();
            }
        }

        private void OnJoinChannelSuccess(object sender, System.EventArgs args)
        {
            Debug.Log("VRMeetingRTMPersonalOfficeState::OnJoinChannelSuccess");
            canvasView.SetLoadingCircleVisible(false);

            HandleOwnerStatus(rtmHandler.OwnerStatus);
            HandleRequestButtonInteractable();
        }

        private void OnJoinChannelFail(object sender, System.EventArgs args)
        {
            // On failure only the loading circle hides; the button stays disabled and the status
            // keeps its last value.
            canvasView.SetLoadingCircleVisible(false);
        }

        private void OnOwnerAccepted(object sender, System.EventArgs args)
        {
        }

        private void OnOwnerCanceled(object sender, OwnerResponse reason)
        {
        }

        private void HandleRequestButtonInteractable()
        {
            if (rtmHandler == null)
            {
                return;
            }

            bool isRoomFull = false;
            // The room counts as full once CurUsers reaches MaxUsers, so 4 of 4 shows the
            // localized room-full message, while 3 of 4 clears it.
            if (rtmHandler.CurUsers >= rtmHandler.MaxUsers)
            {
                isRoomFull = true;
                canvasView.SetErrorMessage(LanguageManager.Instance.GetTextValue("STRING_ErrorHandling_PersonalOffice_RoomisFull"));
            }
            else
            {
                canvasView.SetErrorMessage("");
            }

            // A Busy owner can still be asked; DoNotDisturb, Offline and Unknown all count as
            // unavailable.
            bool isOwnerAvailable = (rtmHandler.OwnerStatus == OwnerStatus.Online || rtmHandler.OwnerStatus == OwnerStatus.Busy) ? true : false;

            // Example: 2 of 4 users with the owner Busy enables the button, while 4 of 4 with the
            // owner Online keeps it disabled.
            if (!isRoomFull && isOwnerAvailable)
            {
                canvasView.SetRequestButtonInteractable(true);
            }
            else
            {
                canvasView.SetRequestButtonInteractable(false);
            }
        }
    }
}
