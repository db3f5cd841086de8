/*
 * Keeps the lobby's personal space entry hidden, dimmed or full in step with the other lobby
 * flows, the same way as the personal office entry. Entering the personal space only raises
 * LobbyPersonalSpaceBtn. This controller's own handler answers that event by hiding the root and
 * setting the pre-page flag, which stops later join results from touching the root. With a force
 * argument, the initial UI event starts an automatic join one frame later, with RTSP streaming
 * switched off.
 */
using System.Security.Cryptography;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using VRMeeting;
using VRMeeting.NewLobby.Events.UI;
using VRMeeting.Menu;
using VRMeeting.Menu.InteractionMenu;
using VRMeeting.Events.UI;
// using VRMeeting.Events.UI.MeetingSettings;
using VRMeeting.Dialog;
// using VRMeeting.Dialog.Events;
// using HTC.UnityPlugin.VRModuleManagement;
using VRMeeting.NoneVR.UICanvas;
// using VRMeeting.Utils;
// using VRMeeting.GetDataFromWebService;
using SmartLocalization;
using CommonComponent;

namespace VRMeeting.NewLobby
{
    public class NewLobbyPersonalSpaceController : NewLobbyBaseController
    {
        [SerializeField]
        private GameObject personalSpaceRoot;
        [SerializeField]
        private CanvasGroup personalSpaceCanvasGroup;
        [SerializeField]
        private InteractButton personalSpaceBtn;

        /// <summary>
        /// True from LobbyPersonalSpaceBtn until CancelSelectPersonalSpaceBtn; while it is true,
        /// OnJoinRoomComplete returns without changes.
        /// </summary>
        private bool isInPersonalSpacePrepagePage = false;

        protected override void OnEnabled()
        {
            CommonComponent.EventBus.StartListeningEvent<NewLobbyJoinRoomCompleteEvent>(OnJoinRoomComplete);
            CommonComponent.EventBus.StartListeningEvent<UI2DRoomIdPasswordConfirmClickEvent>(On2DUIConfirmClicked);
            CommonComponent.EventBus.StartListeningEvent<RecurrentMeetingClickedConfirmEvent>(OnRecurrentMeetingConfirmClicked);
        }

        protected override void OnDisabled()
        {
            CommonComponent.EventBus.StopListeningEvent<NewLobbyJoinRoomCompleteEvent>(OnJoinRoomComplete);
            CommonComponent.EventBus.StopListeningEvent<UI2DRoomIdPasswordConfirmClickEvent>(On2DUIConfirmClicked);
            CommonComponent.EventBus.StopListeningEvent<RecurrentMeetingClickedConfirmEvent>(OnRecurrentMeetingConfirmClicked);
        }

        /// <summary>
        /// Unlike the office entry, there are no cases for the office list or self-office buttons,
        /// so those events leave this entry unchanged.
        /// </summary>
        protected override void OnNewlobbyBtnClicked(NewLobbyBtnClickedEvent theEvent)
        {
            switch (theEvent.btnType)
            {
                case NewLobbyLandingBtnType.CreateMeetingBtn:
                    {
                        personalSpaceRoot.SetActive(false);
                    }
                    break;
                case NewLobbyLandingBtnType.LoginRoomBtn:
                    {
                        if (theEvent.currentBtnStatus)
                        {
                            personalSpaceCanvasGroup.alpha = 1;
                            personalSpaceBtn.SetBtnEnable(true);
                        }
                        else
                        {
                            personalSpaceCanvasGroup.alpha = 0.5f;
                            personalSpaceBtn.SetBtnEnable(false);
                        }
                    }
                    break;
                case NewLobbyLandingBtnType.LobbyPersonalSpaceBtn:
                    {
                        personalSpaceRoot.SetActive(false);
                        isInPersonalSpacePrepagePage = true;
                    }
                    break;
                case NewLobbyLandingBtnType.StartMeetingBtn:
                case NewLobbyLandingBtnType.CreateMeetingStartDateBtn:
                case NewLobbyLandingBtnType.UpsellBtn:
                case NewLobbyLandingBtnType.EnterPersonalSpaceBtn:
                    break;
                // Cancelling meeting creation or room loading shows the root again and restores
                // full alpha and the button.
                case NewLobbyLandingBtnType.CreateMeetingCancelBtn:
                case NewLobbyLandingBtnType.CreateMeetingBackBtn:
                case NewLobbyLandingBtnType.CancelRoomLoadingBtn:
                    {
                        personalSpaceRoot.SetActive(true);
                        personalSpaceCanvasGroup.alpha = 1;
                        personalSpaceBtn.SetBtnEnable(true);
                    }
                    break;
                // Leaving the pre-page clears the flag, so a later successful join hides the root
                // again.
                case NewLobbyLandingBtnType.CancelSelectPersonalSpaceBtn:
                    {
                        personalSpaceRoot.SetActive(true);
                        isInPersonalSpacePrepagePage = false;
                        personalSpaceCanvasGroup.alpha = 1;
                        personalSpaceBtn.SetBtnEnable(true);
                    }
                    break;
            }
        }

        /// <summary>
        /// There is no WaitState check here, so every initial UI event that has a force argument
        /// starts another automatic join.
        /// </summary>
        protected override void OnNewlobbyInitialUI(NewLobbyInitialUIEvent theEvent)
        {
            personalSpaceCanvasGroup.alpha = 1;
            personalSpaceRoot.SetActive(true);
            personalSpaceBtn.SetBtnEnable(true);
            if(ExtendArgumentUtils.BForceJoinPersonalSpace || ExtendArgumentUtils.BForceJoinPersonalSpaceASAP)
            {
                StartCoroutine(AutoJoinPersonalSpace());
            }
        }

        /// <summary>
        /// A room-ID join is starting, so the entry is dimmed and its button blocked.
        /// </summary>
        private void On2DUIConfirmClicked(UI2DRoomIdPasswordConfirmClickEvent nowEvent)
        {
            personalSpaceCanvasGroup.alpha = 0.5f;
            personalSpaceBtn.SetBtnEnable(false);
        }

        private void OnRecurrentMeetingConfirmClicked(RecurrentMeetingClickedConfirmEvent nowEvent)
        {
            personalSpaceCanvasGroup.alpha = 0.5f;
            personalSpaceBtn.SetBtnEnable(false);
        }

        /// <summary>
        /// Only a successful join outside the pre-page hides the root.
        /// </summary>
        private void OnJoinRoomComplete(NewLobbyJoinRoomCompleteEvent theEvent)
        {
            if (isInPersonalSpacePrepagePage)
            {
                return;
            }
            if (theEvent.isSuccess)
            {
                personalSpaceRoot.SetActive(false);
            }
        }

        /// <summary>
        /// Acts only by raising the event, which reaches this controller's OnNewlobbyBtnClicked
        /// (hide the root, set the flag) and every other listener of lobby buttons.
        /// </summary>
        public void OnJoinPersonalSpaceBtnClicked()
        {
            CommonComponent.EventBus.TriggerEvent(new NewLobbyBtnClickedEvent(NewLobbyLandingBtnType.LobbyPersonalSpaceBtn));
        }

        /// <summary>
        /// Yielding null puts the join on the next frame, after every handler of the current
        /// initial UI event has run. Otherwise a later handler's reset could undo the hide.
        /// </summary>
        private IEnumerator AutoJoinPersonalSpace()
        {
            yield return null;
            // Streaming is switched off only on this automatic path; a manual click on the button
            // leaves the setting as it is.
            VRMeetingDebugManager.instance.UseRtspStreaming = false;
            OnJoinPersonalSpaceBtnClicked();
        }
    }
}
