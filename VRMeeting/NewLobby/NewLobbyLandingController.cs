/*
 * Drives the lobby landing screen. While enabled it listens for lobby button clicks and for
 * personal data loads, and it undoes every subscription on disable so no handler outlives the
 * object. A load that succeeds applies the saved preferred language and broadcasts the change.
 * Cancelling room loading, or quitting while still in a multiplayer room, tells the storage server
 * the file room is being left and then clears the local session.
 */
using CommonComponent.VRNetworking;
using VRMeeting.Events.UI;
using VRMeeting.Menu;
using VRMeeting.Multiplayer;
using VRMeeting.NewLobby.Events.UI;
using VRMeeting.Session;

namespace VRMeeting.NewLobby
{
    public class NewLobbyLandingController : MenuController
    {
        private NewLobbyLandingView newLobbyLandingView;
        protected override void SetMenuView(MenuView view)
        {
            newLobbyLandingView = view as NewLobbyLandingView;
        }

        protected override void CreateMenuModel()
        {
        }

        private void OnEnable()
        {
            CommonComponent.EventBus.TriggerEvent(new MenuFocusEvent(gameObject.name));
            CommonComponent.EventBus.StartListeningEvent<NewLobbyBtnClickedEvent>(OnNewlobbyBtnClicked);
            CommonComponent.EventBus.StartListeningEvent<NewLobbyInitialUIEvent>(OnNewlobbyInitialUI);
            VRMeetingDataManager.instance.PersonalSavedData.LoadDataCallback += OnLoadPersonalData;
        }

        private void OnDisable()
        {
            CommonComponent.EventBus.TriggerEvent(new MenuLeaveFocusEvent(gameObject.name));
            CommonComponent.EventBus.StopListeningEvent<NewLobbyBtnClickedEvent>(OnNewlobbyBtnClicked);
            CommonComponent.EventBus.StopListeningEvent<NewLobbyInitialUIEvent>(OnNewlobbyInitialUI);
            VRMeetingDataManager.instance.PersonalSavedData.LoadDataCallback -= OnLoadPersonalData;
        }

        /// <summary>
        /// The flag reports whether the load succeeded; on failure the current language is kept.
        /// </summary>
        private void OnLoadPersonalData(bool value)
        {
            if (value)
            {
                string language = VRMeetingDataManager.instance.PersonalSavedData.CurrentData.setting.preferedLanguage;
                SmartLocalization.LanguageManager.Instance.ChangeLanguage(language);
                CommonComponent.EventBus.TriggerEvent(new LanguageChangeEvent(language));
            }
        }

        private void OnNewlobbyInitialUI(NewLobbyInitialUIEvent theEvent)
        {
        }

        private void OnNewlobbyBtnClicked(NewLobbyBtnClickedEvent theEvent)
        {
            // Only the cancel and upsell buttons are handled here; any other button type is
            // ignored.
            switch (theEvent.btnType)
            {
                case NewLobbyLandingBtnType.CancelRoomLoadingBtn:
                    LeaveRoom();
                    break;

                case NewLobbyLandingBtnType.UpsellBtn:
                    newLobbyLandingView.OnReceiveUpsellBtnClicked(theEvent.currentBtnStatus);
                    break;

                default:
                    break;
            }
        }

        private void OnApplicationQuit()
        {
            // The null check skips leaving when no multiplayer manager instance exists.
            if ((VRMeetingMultiplayerManager.instance != null) && VRMeetingMultiplayerManager.instance.IsInRoom())
            {
                LeaveRoom();
            }
        }

        private void LeaveRoom()
        {
            // The server is told first because the request reads the room token from session data,
            // which the next step clears.
            InformStorageServerLeaveRoom();
            VRMeetingDataManager.instance.SessionData.ClearSessionData();
        }

        private void InformStorageServerLeaveRoom()
        {
            // The request carries the current room token and the full app version.
            VrMeetingWebServiceHelper webServiceHelper = new VrMeetingWebServiceHelper();

            LeaveContentRoomData leaveContentRoomData = new LeaveContentRoomData();
            leaveContentRoomData.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
            leaveContentRoomData.version = Version.GetFullVersion();

            webServiceHelper.LeaveFileRoomRequest(leaveContentRoomData);
        }
    }
}
