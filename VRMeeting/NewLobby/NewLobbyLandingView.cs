/*
 * Drives the lobby's landing page. When the first page opens, it asks the meeting list for today's
 * meetings, and it rebroadcasts landing buttons as NewLobbyBtnClickedEvent. A confirmed meeting is
 * joined by sending its token and the app's version to the web service, with the loading panel up
 * until the reply. On success it stores the room id, host code and file room data in the session
 * data and raises a start-meeting button event. On failure it shows a localized reason and raises
 * the event that re-enables the lists.
 */
using System;
using CommonComponent;
using TMPro;
using UnityEngine;
using VRMeeting.Events.UI;
using VRMeeting.Menu;
using VRMeeting.Multiplayer;
using VRMeeting.NewLobby.Events.UI;
using VRMeeting.Session;

namespace VRMeeting.NewLobby
{
    /// <summary>
    /// The lobby's landing menu: its first page shows the meetings from today on, it shows the upgrade (upsell) panel
    /// while its button is toggled on, and joins the meeting
    /// the user confirmed (a meeting of the list, or an office) by its token, showing the room loading panel meanwhile;
    /// once in, the meeting is started, else the reason is shown and the lists take input again.
    /// </summary>
    public class NewLobbyLandingView : MenuView
    {
        [SerializeField]
        private GameObject upsellPanel;
        [SerializeField]
        private GameObject roomLoadingPanel;
        [SerializeField]
        private TextMeshProUGUI joinRoomErrorText;

        /// <summary>
        /// Kept from the confirm event so the success callback can build the session's room data.
        /// </summary>
        private string joiningRoomId;
        private string joiningCode;

        private void OnEnable()
        {
            EventBus.StartListeningEvent<NewLobbyInitialUIEvent>(OnNewLobbyInitialUI);
            EventBus.StartListeningEvent<RecurrentMeetingClickedConfirmEvent>(OnJoinMeetingConfirmed);
        }

        private void OnDisable()
        {
            EventBus.StopListeningEvent<NewLobbyInitialUIEvent>(OnNewLobbyInitialUI);
            EventBus.StopListeningEvent<RecurrentMeetingClickedConfirmEvent>(OnJoinMeetingConfirmed);
        }

        private void OnNewLobbyInitialUI(NewLobbyInitialUIEvent theEvent)
        {
            EventBus.TriggerEvent(new NewLobbySelectDateEvent(DateTime.Today));
        }

        // A landing button (sign out, settings, avatar creator, recalibrate, edit height, audio settings): the landing state acts on it.
        public void OnLandingBtnClicked(NewLobbyLandingBtnType btnType)
        {
            EventBus.TriggerEvent(new NewLobbyBtnClickedEvent(btnType));
        }

        public void OnReceiveUpsellBtnClicked(bool isOn)
        {
            upsellPanel.SetActive(isOn);
        }

        private void OnJoinMeetingConfirmed(RecurrentMeetingClickedConfirmEvent theEvent)
        {
            Debug.Log("[NewLobbyLandingView] Join room " + theEvent.roomId);
            joiningRoomId = theEvent.roomId;
            joiningCode = theEvent.hostCode;
            // The previous failure text is cleared before a new attempt.
            joinRoomErrorText.text = string.Empty;
            roomLoadingPanel.SetActive(true);

            EnterContentRoomByTokenData data = new EnterContentRoomByTokenData();
            data.token = theEvent.token;
            data.version = Version.GetFullVersion();
            new VrMeetingWebServiceHelper().JoinFileRoomByTokenRequest(data, OnJoinRoomComplete, OnJoinRoomError);
        }

        private void OnJoinRoomComplete(FileRoomData fileRoomData)
        {
            // A null reply, or one without success, counts as an error. A null reply has no error
            // code, so no key is looked up and the unknown-error text is shown.
            if (fileRoomData == null || !fileRoomData.success)
            {
                OnJoinRoomError(fileRoomData != null ? ManagerComponent<WebRequestManager>.Instance.GetErrorMsgL10nKey(fileRoomData.error) : string.Empty);
                return;
            }

            roomLoadingPanel.SetActive(false);
            // The room data is created first, because the file room data and the host flag are
            // then set on it.
            VRMeetingDataManager.instance.SessionData.CreateMeetingRoomData(joiningRoomId, joiningCode, MultiplayerServer.OfficialServer);
            VRMeetingDataManager.instance.SessionData.SetFileRoomData(fileRoomData);
            VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.IsHost = fileRoomData.isHost;
            EventBus.TriggerEvent(new NewLobbyJoinRoomCompleteEvent { isSuccess = true });
            // The start-meeting button event hands the joined room on to whoever acts on landing
            // buttons.
            EventBus.TriggerEvent(new NewLobbyBtnClickedEvent(NewLobbyLandingBtnType.StartMeetingBtn));
        }

        private void OnJoinRoomError(string errorKey)
        {
            Debug.LogError("[NewLobbyLandingView] Join room failed: " + errorKey);
            roomLoadingPanel.SetActive(false);
            // A key with no localized text falls back to the generic unknown-error message.
            string message = SmartLocalization.LanguageManager.Instance.GetTextValue(errorKey);
            joinRoomErrorText.text = string.IsNullOrEmpty(message)
                ? SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_FTUE_LoginMenuErr_UnknownError")
                : message;
            EventBus.TriggerEvent(new NewLobbyJoinRoomCompleteEvent { isSuccess = false });
            // The lists dimmed for the join take input again.
            EventBus.TriggerEvent(new NewLobbyBtnClickedEvent(NewLobbyLandingBtnType.JoinOfficeFailDBCancelBtn));
        }
    }
}
