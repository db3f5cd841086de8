/*
 * Keeps the lobby's personal office entry (its root, canvas group and button) in step with the
 * other lobby flows, and joins the user's own office. Lobby button events, a confirmed room
 * ID/password and a confirmed recurrent meeting each hide the entry, dim it (alpha 0.5, button
 * disabled) or restore it (alpha 1, enabled). On the initial UI event it either joins at once or
 * only fetches the office to sync its owner name. A join runs GetAndJoinSelfPersonalOffice, then
 * the web request, then OnGetSelfPersonalOffice, which raises RecurrentMeetingClickedConfirmEvent
 * for the first office returned. A failed request opens a retry/cancel board, and retry starts the
 * whole join again.
 */
using System.Collections.Generic;
using UnityEngine;
using VRMeeting;
using VRMeeting.NewLobby;
using VRMeeting.NewLobby.Events.UI;
using VRMeeting.Events;
using VRMeeting.Dialog;
using VRMeeting.NoneVR.UICanvas;
using VRMeeting.Events.UI;
using VRMeeting.Menu;
using VRMeeting.Menu.InteractionMenu;
// using VRMeeting.Events.UI.MeetingSettings;

namespace VRMeeting.NewLobby
{
    public class NewLobbyPersonalOfficeController : NewLobbyBaseController
    {
        [SerializeField]
        private GameObject personalOfficeRoot;
        [SerializeField]
        private CanvasGroup personalOfficeCanvasGroup;
        [SerializeField]
        private InteractButton personalOfficeBtn;

        /// <summary>
        /// Set when the personal space pre-page opens (LobbyPersonalSpaceBtn) and cleared when it
        /// is cancelled. While it is set, OnJoinRoomComplete leaves the root as it is.
        /// </summary>
        private bool isInPersonalOfficePrepagePage = false;

        /// <summary>
        /// OpenDB creates both of these on the first failure and reuses them on later ones, so
        /// repeated retries show one board, not a new one each time.
        /// </summary>
        private GameObject dynamicBoardObject = null;
        private NewLobbyCommonDailogController commonDailogController = null;

        /// <summary>
        /// OnDisabled removes exactly these three handlers, so they receive events only while the
        /// controller is enabled.
        /// </summary>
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
        /// Each lobby button maps to one of three states: hidden (CreateMeetingBtn,
        /// LobbyPersonalSpaceBtn), dimmed while another flow is busy, or full when that flow is
        /// cancelled or ends. A button type with no case here leaves the entry unchanged.
        /// </summary>
        protected override void OnNewlobbyBtnClicked(NewLobbyBtnClickedEvent theEvent)
        {
            switch (theEvent.btnType)
            {
                case NewLobbyLandingBtnType.CreateMeetingBtn:
                    {
                        personalOfficeRoot.SetActive(false);
                    }
                    break;
                case NewLobbyLandingBtnType.LoginRoomBtn:
                    {
                        // currentBtnStatus true gives alpha 1 and an enabled button; false dims
                        // the entry and blocks the button.
                        if (theEvent.currentBtnStatus)
                        {
                            personalOfficeCanvasGroup.alpha = 1;
                            personalOfficeBtn.SetBtnEnable(true);
                        }
                        else
                        {
                            personalOfficeCanvasGroup.alpha = 0.5f;
                            personalOfficeBtn.SetBtnEnable(false);
                        }
                    }
                    break;
                case NewLobbyLandingBtnType.LobbyPersonalSpaceBtn:
                    {
                        personalOfficeRoot.SetActive(false);
                        isInPersonalOfficePrepagePage = true;
                    }
                    break;
                // These button types change nothing here.
                case NewLobbyLandingBtnType.StartMeetingBtn:
                case NewLobbyLandingBtnType.CreateMeetingStartDateBtn:
                case NewLobbyLandingBtnType.OfficeListDeleteBtn:
                case NewLobbyLandingBtnType.UpsellBtn:
                case NewLobbyLandingBtnType.EnterPersonalSpaceBtn:
                    break;
                // Backing out of creating a meeting or cancelling room loading shows the root
                // again, which also undoes the hide from CreateMeetingBtn.
                case NewLobbyLandingBtnType.CreateMeetingCancelBtn:
                case NewLobbyLandingBtnType.CreateMeetingBackBtn:
                case NewLobbyLandingBtnType.CancelRoomLoadingBtn:
                    {
                        personalOfficeRoot.SetActive(true);
                        personalOfficeCanvasGroup.alpha = 1;
                        personalOfficeBtn.SetBtnEnable(true);
                    }
                    break;
                // Leaving the pre-page also clears the flag, so a later successful join hides the
                // root again.
                case NewLobbyLandingBtnType.CancelSelectPersonalSpaceBtn:
                    {
                        personalOfficeRoot.SetActive(true);
                        isInPersonalOfficePrepagePage = false;
                        personalOfficeCanvasGroup.alpha = 1;
                        personalOfficeBtn.SetBtnEnable(true);
                    }
                    break;
                // OnJoinPersonalOfficeBtnClicked raises this event itself, so the entry stays
                // dimmed while the office request runs. JoinOfficeFailDBCancelBtn, raised by
                // OnCancelBtnClicked, restores it.
                case NewLobbyLandingBtnType.SelfOfficeBtnClicked:
                    {
                        personalOfficeCanvasGroup.alpha = 0.5f;
                        personalOfficeBtn.SetBtnEnable(false);
                    }
                    break;
                case NewLobbyLandingBtnType.JoinOfficeFailDBCancelBtn:
                    {
                        personalOfficeCanvasGroup.alpha = 1f;
                        personalOfficeBtn.SetBtnEnable(true);
                    }
                    break;
                // Editing the office list dims the entry until OfficeListCancelBtn restores it.
                case NewLobbyLandingBtnType.OfficeListEditBtn:
                    {
                        personalOfficeCanvasGroup.alpha = 0.5f;
                        personalOfficeBtn.SetBtnEnable(false);
                    }
                    break;
                case NewLobbyLandingBtnType.OfficeListCancelBtn:
                    {
                        personalOfficeCanvasGroup.alpha = 1f;
                        personalOfficeBtn.SetBtnEnable(true);
                    }
                    break;
            }
        }

        /// <summary>
        /// First resets the entry to visible and full. With either force argument set and WaitState
        /// not yet visited, it joins the office at once. Once WaitState has been visited, or with
        /// no force argument, it only fetches the office so the owner name can be synced. So a
        /// force argument causes an automatic join only before WaitState is visited.
        /// </summary>
        protected override void OnNewlobbyInitialUI(NewLobbyInitialUIEvent theEvent)
        {
            personalOfficeCanvasGroup.alpha = 1;
            personalOfficeRoot.SetActive(true);
            personalOfficeBtn.SetBtnEnable(true);
            if(ExtendArgumentUtils.BForceJoinPersonalSpace || ExtendArgumentUtils.BForceJoinPersonalSpaceASAP)
            {
                if (!VRMeetingAppFlowSupportingData.IsStateVisited(VRMeetingStateEnum.WaitState))
                {
                    OnJoinPersonalOfficeBtnClicked();
                }
                else
                {
                    GetSelfPersonalOffice();
                }
            }
            else
            {
                GetSelfPersonalOffice();
            }
        }

        /// <summary>
        /// Another join is starting, so the entry is dimmed to keep a second join from starting
        /// alongside it.
        /// </summary>
        private void On2DUIConfirmClicked(UI2DRoomIdPasswordConfirmClickEvent nowEvent)
        {
            personalOfficeCanvasGroup.alpha = 0.5f;
            personalOfficeBtn.SetBtnEnable(false);
        }

        /// <summary>
        /// JoinSelfPersonalOffice raises this event too, so the entry is also dimmed during this
        /// controller's own join.
        /// </summary>
        private void OnRecurrentMeetingConfirmClicked(RecurrentMeetingClickedConfirmEvent nowEvent)
        {
            personalOfficeCanvasGroup.alpha = 0.5f;
            personalOfficeBtn.SetBtnEnable(false);
        }

        /// <summary>
        /// Only a success hides the root; a failed join leaves it shown.
        /// </summary>
        private void OnJoinRoomComplete(NewLobbyJoinRoomCompleteEvent theEvent)
        {
            if (isInPersonalOfficePrepagePage)
            {
                return;
            }
            if (theEvent.isSuccess)
            {
                personalOfficeRoot.SetActive(false);
            }
        }

        /// <summary>
        /// Fetches without joining. The result is used only to sync the owner name, and a failure
        /// is only logged; no board opens.
        /// </summary>
        private void GetSelfPersonalOffice()
        {
            WebServiceRoomManagementHelper webServiceRoomManagementHelper = new WebServiceRoomManagementHelper();
            webServiceRoomManagementHelper.GetPersonalOfficeList(VRMeetingDataManager.instance.IPData.CountryCode, OnGetSelfOfficeWithoutDB);
        }

        /// <summary>
        /// A result code of 1 is success; any other code is a failure. On success the result object
        /// is the deserialized room list, and its first entry is taken as the user's office.
        /// </summary>
        private void OnGetSelfOfficeWithoutDB(CommonComponent.AccountBaseResult accountBaseResult)
        {
            if (accountBaseResult.nResultCode != 1)
            {
                Debug.LogError("[NewLobbyMeetingListController] Fail Download MeetingList, Error code is " + accountBaseResult.nResultCode);
            }
            else
            {
                List<MeetingRoomInfo> resultList = (List<MeetingRoomInfo>)accountBaseResult.GetResultObject();
                UpdateOfficeRoomOwner(resultList[0]);
            }
        }

        /// <summary>
        /// Sends the same request as GetSelfPersonalOffice, but its answer goes to
        /// OnGetSelfPersonalOffice, which also joins.
        /// </summary>
        private void GetAndJoinSelfPersonalOffice()
        {
            WebServiceRoomManagementHelper webServiceRoomManagementHelper = new WebServiceRoomManagementHelper();
            webServiceRoomManagementHelper.GetPersonalOfficeList(VRMeetingDataManager.instance.IPData.CountryCode, OnGetSelfPersonalOffice);
        }

        /// <summary>
        /// On failure this opens the retry/cancel board. On success it starts the owner-name
        /// update, then joins right away without waiting for that update's answer; both use the
        /// same room info.
        /// </summary>
        private void OnGetSelfPersonalOffice(CommonComponent.AccountBaseResult accountBaseResult)
        {
            if (accountBaseResult.nResultCode != 1)
            {
                Debug.LogError("[NewLobbyMeetingListController] Fail Download MeetingList, Error code is " + accountBaseResult.nResultCode);
                OpenDB();
            }
            else
            {
                List<MeetingRoomInfo> resultList = (List<MeetingRoomInfo>)accountBaseResult.GetResultObject();
                UpdateOfficeRoomOwner(resultList[0]);
                JoinSelfPersonalOffice(resultList[0]);
            }
        }

        /// <summary>
        /// The join goes through the recurrent-meeting confirm event, with the office's room ID,
        /// host code and token, so whatever joins a confirmed recurrent meeting also joins the
        /// office.
        /// </summary>
        private void JoinSelfPersonalOffice(MeetingRoomInfo rt)
        {
            CommonComponent.EventBus.TriggerEvent(new VRMeeting.Events.UI.RecurrentMeetingClickedConfirmEvent(rt.roomId, rt.hostCode, rt.token));
        }

        /// <summary>
        /// A request is sent only when the profile name differs from the office's ownerName (an
        /// ordinal, case-sensitive comparison). The office's token names the room to update.
        /// </summary>
        private void UpdateOfficeRoomOwner(MeetingRoomInfo rt)
        {
            if (!VRMeetingDataManager.instance.UsersData.Me.Profile.Name.Equals(rt.ownerName))
            {
                WebServiceRoomManagementHelper webServiceRoomManagementHelper = new WebServiceRoomManagementHelper();
                webServiceRoomManagementHelper.UpdateRoomOwnerName(VRMeetingDataManager.instance.UsersData.Me.Profile.Name, rt.token, OnUpdateOfficeOwner);
            }
        }

        /// <summary>
        /// The outcome is only logged. A failed update leaves the old owner name, and it is tried
        /// again on the next fetch because the names still differ.
        /// </summary>
        private void OnUpdateOfficeOwner(CommonComponent.AccountBaseResult accountBaseResult)
        {
            if (accountBaseResult.nResultCode != 1)
            {
                Debug.LogError("[NewLobbyMeetingListController][OnUpdateOfficeOwner] Fail update owner name, Error code is " + accountBaseResult.nResultCode);
            }
            else
            {
                Debug.Log("[NewLobbyMeetingListController][OnUpdateOfficeOwner] Update owner name as " + VRMeetingDataManager.instance.UsersData.Me.Profile.Name);
            }
        }

        /// <summary>
        /// The board is instantiated once at a fixed pose, turned 180 degrees and scaled five
        /// times. Open's callback fills it with key/fallback text pairs and the retry/cancel
        /// handlers. The same error is also raised as OpenCommonMessageMenuEvent, with titles
        /// localized through UpdateText, so listeners of that event can show it too.
        /// </summary>
        private void OpenDB()
        {
            if (dynamicBoardObject == null)
            {
                dynamicBoardObject = Instantiate(VRMeetingPrefabManager.instance.InitPrefab.DynamicBoardCategory.commonMsgBoard, new Vector3(0.0042f, 1.374f, -2.187f), Quaternion.Euler(0, 180, 0));
                dynamicBoardObject.transform.localScale = Vector3.one * 5.0f;
            }
            if (commonDailogController == null)
            {
                commonDailogController = dynamicBoardObject.GetComponent<NewLobbyCommonDailogController>();
            }
            commonDailogController.Open(() =>
            {
                commonDailogController.InitCommonDialog(
                "STRING_PersonalOffice_EnterFail_Title",
                "Server failed",
                "STRING_ErrorHandling_Network_Exception",
                "Network error",
                "STRING_DownloadAssets_Retry_Btn",
                "Retry",
                "STRING_MessageMenu_Btn_Cancel",
                "Cancel",
                OnRetryBtnClicked,
                OnCancelBtnClicked);
            });
            commonDailogController.isNotifiedViewer = true;

            CommonComponent.EventBus.TriggerEvent(new OpenCommonMessageMenuEvent(
                commonDailogController,
                UpdateText("STRING_PersonalOffice_EnterFail_Title", "TBD_Title"),
                UpdateText("STRING_ErrorHandling_Network_Exception", "TBD_Message"),
                "STRING_ErrorHandling_Network_Exception",
                CommonMessageDlgCanvasController.DlgType.ConfirmCancel,
                CommonMessageDlgCanvasController.DlgGoal.None,
                VRMeetingDialogManager.DialogType.ConfirmCancel,
                "STRING_DownloadAssets_Retry_Btn",
                "STRING_MessageMenu_Btn_Cancel"));
        }

        /// <summary>
        /// Closes the board, then runs the full join again: dim the entry, send the request.
        /// Another failure reopens the same board.
        /// </summary>
        private void OnRetryBtnClicked()
        {
            commonDailogController.Close();
            OnJoinPersonalOfficeBtnClicked();
        }

        /// <summary>
        /// The raised JoinOfficeFailDBCancelBtn is handled by OnNewlobbyBtnClicked, which restores
        /// the entry to alpha 1 and an enabled button.
        /// </summary>
        private void OnCancelBtnClicked()
        {
            commonDailogController.Close();
            CommonComponent.EventBus.TriggerEvent(new NewLobbyBtnClickedEvent(NewLobbyLandingBtnType.JoinOfficeFailDBCancelBtn));

        }
        #region LOCALIZATION
        /// <summary>
        /// Falls back whenever the lookup gives null or empty text; for example, a key with no text
        /// yields "TBD_Title".
        /// </summary>
        private string UpdateText(string key, string defaultText)
        {
            string text = SmartLocalization.LanguageManager.Instance.GetTextValue(key);
            return string.IsNullOrEmpty(text) ? defaultText : text;
        }
        #endregion
        #region INTERACT_BUTTON
        /// <summary>
        /// Raises SelfOfficeBtnClicked before sending the request, so the entry here, and any other
        /// listener, reacts before the web request starts.
        /// </summary>
        public void OnJoinPersonalOfficeBtnClicked()
        {
            CommonComponent.EventBus.TriggerEvent(new NewLobbyBtnClickedEvent(NewLobbyLandingBtnType.SelfOfficeBtnClicked));
            GetAndJoinSelfPersonalOffice();
        }
        #endregion
    }
}
