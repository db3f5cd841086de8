/*
 * Runs the send-log dialog. On enable it captures the time, the user's name and the room identity,
 * shows them on the before-send page, and subscribes to the escape key and upload-status events.
 * Sending asks LogManager for a ticket, and the sending page stays up until a
 * LogUploadedStatusEvent reports success or failure. Success leads to the after-sent page; failure
 * returns to the before-send page with an error. Every way out goes through backCallback, and
 * nothing happens if it is unset. The subscriptions are removed on disable.
 */
using CommonComponent;
using static CommonComponent.EventBus;
using CommonComponent.LogManager;
//using HTC.UnityPlugin.VRModuleManagement;
using System;
using UnityEngine;
//using VRMeeting.Events.Device;
using VRMeeting.Events.Log;
using VRMeeting.Events.UI;
//using VRMeeting.MainStation;
using VRMeeting.Menu;
//using VRMeeting.Room;
using VRMeeting.Users;

namespace VRMeeting.NoneVR.UICanvas
{
    public class SendLogCanvasController : MenuController
    {
        private SendLogCanvasView sendLogCanvasView;
        /// <summary>
        /// Chooses between awaiting the result by event and taking a valid ticket as immediate
        /// success; it starts true and nothing here changes it, so the event path is the one used.
        /// </summary>
        private bool waitForResult = true;

        /// <summary>
        /// Captured once per enable, so the before-send page shows the same values again after a
        /// failed upload.
        /// </summary>
        private string timeStr = "";
        private string nameTag = "";
        private string roomId = "";

        /// <summary>
        /// Called by cancel, done, cancel-sending and escape; while null, these actions leave the
        /// dialog as it is.
        /// </summary>
        public Action backCallback;

        protected override void SetMenuView(MenuView view)
        {
            this.sendLogCanvasView = view as SendLogCanvasView;
        }

        protected override void CreateMenuModel()
        {
        }

        private void OnEnable()
        {
            Debug.Log("[SendLogCanvasController::OnEnable]");

            this.sendLogCanvasView.ChangeLanguage();
            // Local time of opening, e.g. "14:05:09".
            this.timeStr = System.DateTime.Now.ToString("HH:mm:ss");
            this.nameTag = VRMeetingDataManager.instance.UsersData.Me.Profile.Name;
            if (string.IsNullOrEmpty(this.nameTag))
            {
                this.nameTag = "Anonymous";
            }

            // "LOBBY" is kept when LogManager is absent or returns a null or empty identity.
            this.roomId = "LOBBY";
            if (LogManager.instance != null)
            {
                string tempRoomId = LogManager.instance.GetRoomIdentity();
                this.roomId = string.IsNullOrEmpty(tempRoomId) ? this.roomId : tempRoomId;
            }

            this.sendLogCanvasView.DisplayBeforeSent(this.timeStr, this.nameTag, this.roomId);
            this.sendLogCanvasView.SetSendLogDescriptionVisible(true);
            this.sendLogCanvasView.HideErrorMsg();

            // Subscribed only while enabled and paired with OnDisable, so a hidden dialog ignores
            // escape presses and upload results.
            EventBus.StartListeningEvent<EscapeButtonPressDownEvent>(this.OnEscapeButtonPressDownEvent);
            EventBus.StartListeningEvent<LogUploadedStatusEvent>(this.OnLogUploadedStatus);
            EventBus.TriggerEvent(new UploadLogMenuOpenedEvent(true));
        }

        private void OnDisable()
        {
            EventBus.StopListeningEvent<LogUploadedStatusEvent>(this.OnLogUploadedStatus);
            EventBus.StopListeningEvent<EscapeButtonPressDownEvent>(this.OnEscapeButtonPressDownEvent);
        }

        public void OnSendLogSendBtnClick()
        {
            Debug.Log("[SendLogCanvasController::OnSendLogSendBtnClick]");
            // With no LogManager the click does nothing and the page stays as it is.
            if (LogManager.instance != null)
            {
                int ticketNumber = LogManager.instance.UploadCurrentLog(this.waitForResult);
                Debug.Log("[SendLogCanvasController][OnSendButtonClicked] ticketNumber: " + ticketNumber);
                // A ticket of -1 counts as failing to get a ticket: the TicketError message is
                // shown and the description hidden, while the before-send page stays up.
                if (ticketNumber != -1)
                {
                    if (this.waitForResult)
                    {
                        this.sendLogCanvasView.DisplaySendingLogUi();
                    }
                    else
                    {
                        //Success
                        this.DisplaySendLogSuccessResult(ticketNumber);
                    }
                }
                else
                {
                    this.sendLogCanvasView.ShowErrorMsg(this.ParseErrorMsg(LogManager.UploadLogErrorCode.TicketError));
                    this.sendLogCanvasView.SetSendLogDescriptionVisible(false);
                }
            }
        }

        public void OnUrlClick(string url)
        {
            Debug.Log("[SendLogCanvasController::OnUrlClick]");
            Application.OpenURL(url);
        }

        public void OnSendLogCancelButtonClick()
        {
            Debug.Log("[SendLogCanvasController::OnSendLogCancelButtonClick]");
            if (this.backCallback != null)
            {
                this.backCallback();
            }
        }

        public void OnSendLogDoneButtonClick()
        {
            Debug.Log("[SendLogCanvasController::OnSendLogDoneButtonClick]");
            if (this.backCallback != null)
            {
                this.backCallback();
            }
        }

        private void OnEscapeButtonPressDownEvent(EscapeButtonPressDownEvent inEvent)
        {
            Debug.Log("[SendLogCanvasController::OnEscapeButtonPressDownEvent]");
            // Escape acts as cancel on the before-send page and as done on any other page,
            // including the sending page, where it leaves through backCallback without calling
            // CancelUploadLog.
            if (this.sendLogCanvasView.IsBeforeSendMenuDisplaying)
            {
                this.OnSendLogCancelButtonClick();
            }
            else
            {
                this.OnSendLogDoneButtonClick();
            }
        }

        public void OnCancelSendingLogButtonClick()
        {
            Debug.Log("[SendLogCanvasController::OnCancelSendingLogButtonClick]");
            // Unlike plain cancel, this asks LogManager to stop the running upload before leaving.
            LogManager.instance.CancelUploadLog();
            if (this.backCallback != null)
            {
                this.backCallback();
            }
        }

        private void DisplaySendLogSuccessResult(int ticketNumber)
        {
            Debug.Log("[SendLogCanvasController::DisplaySendLogSuccessResult] Ticket:" + ticketNumber);
            this.sendLogCanvasView.DisplayAfterSent(ticketNumber);

            // The room identity is read again instead of reusing roomId, with the same "LOBBY"
            // fallback as OnEnable.
            string tempRoomId = "LOBBY"; //such as:"LOBBY" or "ROOM"
            if (LogManager.instance != null)
            {
                string roomIds = LogManager.instance.GetRoomIdentity();
                tempRoomId = string.IsNullOrEmpty(roomIds) ? tempRoomId : roomIds;
            }

            // Two events carry the same ticket and room, one general and one for telemetry.
            EventBus.TriggerEvent(new LogUploadedEvent(ticketNumber, tempRoomId));
            EventBus.TriggerEvent(new TelemetryLogUploadedEvent(ticketNumber, tempRoomId));
        }

        private void DisplaySendLogFailResult(LogManager.UploadLogErrorCode errorCode)
        {
            Debug.Log("[SendLogCanvasController::DisplaySendLogFailResult] errorCode:" + errorCode);
            // Goes back to the before-send page with the values captured on enable, so the user
            // can send again.
            this.sendLogCanvasView.DisplayBeforeSent(this.timeStr, this.nameTag, this.roomId);
            this.sendLogCanvasView.ShowErrorMsg(this.ParseErrorMsg(errorCode));
            this.sendLogCanvasView.SetSendLogDescriptionVisible(false);
        }

        private void OnLogUploadedStatus(LogUploadedStatusEvent theEvent)
        {
            // Status events are ignored unless the result is awaited; an error code of 0 means
            // success.
            if (this.waitForResult)
            {
                if (theEvent.errorCode == 0)
                {
                    // Success
                    this.DisplaySendLogSuccessResult(theEvent.ticketNumber);
                }
                else
                {
                    this.DisplaySendLogFailResult(theEvent.errorCode);
                }
            }
        }

        private string ParseErrorMsg(LogManager.UploadLogErrorCode errorCode)
        {
            // Codes without a case below keep their enum name as text. NetworkError gets its own
            // message, and the listed codes share the common message formatted with the numeric
            // code, e.g. a code of value 3 is shown through the common text with 3.
            string result = errorCode.ToString();
            switch (errorCode)
            {
                case LogManager.UploadLogErrorCode.NetworkError:
                    result = SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_UploadLog_Error_Network_Error");
                    break;
                case LogManager.UploadLogErrorCode.Exception:
                case LogManager.UploadLogErrorCode.LogFileNotFound:
                case LogManager.UploadLogErrorCode.FailedToGeneratePassword:
                case LogManager.UploadLogErrorCode.FailedToZip:
                case LogManager.UploadLogErrorCode.TicketError:
                    result = string.Format(SmartLocalization.LanguageManager.Instance.GetTextValue("STRING_UploadLog_Error_Common"), (int)errorCode);
                    break;
            }

            return result;
        }
    }
}
