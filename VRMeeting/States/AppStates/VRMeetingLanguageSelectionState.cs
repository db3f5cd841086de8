/*
 * Runs the first-run language step. On entering, it subscribes to the bulletin confirm event and
 * starts a coroutine that either shows a language picker or applies the saved preferred language.
 * Both paths then fetch a bulletin board message in the currently loaded language. An empty
 * message, one not flagged for after login, or a failed fetch moves straight on; otherwise a
 * dialog is shown. Confirming the dialog closes it, the close completion raises
 * BulletinBoardConfirmEvent, and the handler destroys the dialog and changes state.
 */
using CommonComponent;
using SmartLocalization;
using System.Collections;
using UnityEngine;
using VRMeeting.Events.AppEvents;
using VRMeeting.Events.Bulletin;
using VRMeeting.Events.TelemetryEvents;
using VRMeeting.Layout;
using VRMeeting.Menu;
using VRMeeting.NewLobby;

namespace VRMeeting.States.AppStates
{
	public class VRMeetingLanguageSelectionState : CommonComponent.IState
	{
        /// <summary>
        /// Set only when the picker path runs; OnLanguageSelected destroys its game object, so it
        /// stays null when the saved language is applied instead.
        /// </summary>
        NewLobbyLanguageSelectionMenuController languageSelectionMenuController;
        NewLobbyCommonDailogController commonDailogController;
        /// <summary>
        /// Title and content kept between GetBulletBoardSuccess and commonDailogOpenComplete,
        /// because the Open completion callback takes no arguments.
        /// </summary>
        string CbTitle;
        string CbContent;

        public override void EnterState()
        {
            // Subscribed before the coroutine starts, so the confirm event raised after the dialog
            // closes always reaches OnGetBulletinBoardConfirmEvent while this state is active.
            CommonComponent.EventBus.StartListeningEvent<BulletinBoardConfirmEvent>(OnGetBulletinBoardConfirmEvent);
            StartCoroutine(ShowMenuCoroutine());
        }

        public override void ExitState()
        {
            CommonComponent.EventBus.StopListeningEvent<BulletinBoardConfirmEvent>(OnGetBulletinBoardConfirmEvent);
        }

        public override void UpdateState()
        {
        }

        void ShowLanguageSelectionMenu()
        {
            var menuObj = Object.Instantiate(VRMeetingPrefabManager.instance.MenuPrefabsCategory.languageSelectionMenu, 
                new Vector3(0.0042f, 1.374f, -2.56f), Quaternion.Euler(0, 180, 0));
            this.languageSelectionMenuController = menuObj.GetComponent<NewLobbyLanguageSelectionMenuController>();
            if (this.languageSelectionMenuController == null)
            {
                Debug.LogError("[VRMeetingLanguageSelectionState::ShowLanguageSelectionMenu] languageSelectionMenuController is null");
                return;
            }
            // The picker reports the chosen code through this callback, and OnLanguageSelected
            // continues the flow from there.
            this.languageSelectionMenuController.LanguageSelectedCallback = OnLanguageSelected;
            this.languageSelectionMenuController.Open(null);

            EventBus.TriggerEvent(new UIPageInEvent("FTUE_LanguageSelection"));
        }

        /// <summary>
        /// 同 VRMeetingSSOCheckState.LogInAndLoadPersonalAppData 時序相同
        /// if 為第一次使用者, 讓使用者選擇 language
        /// else 依 preferedLanguage 設定 Language
        /// then 確認 BulletinBoard 啟動流程
        /// </summary>
        IEnumerator ShowMenuCoroutine()
        {
            var preferedLanguage = VRMeetingDataManager.instance.PersonalSavedData.CurrentData.setting.preferedLanguage;
            // The picker is shown when no language is saved or when IsStu is false. IsStu is false
            // when the lobby login page progress flag is unset or demo mode is on, so a demo user
            // with a saved language still gets the picker.
            if (string.IsNullOrEmpty(preferedLanguage) || !IsStu())
            {
                Debug.Log("[VRMeetingLanguageSelectionState::ShowMenuCoroutine] First time user or no preferred language, so we need to let user select language.");
                string calloutText = LanguageManager.Instance.GetTextValue("STRING_CallOutHint_Click");
                EventBus.TriggerEvent(new VRMeeting.Events.ViewerMode.ViewerModeCanvasDisplayEvent(VRMeetingCanvasManager.CanvasOrder.FirstTimeCallOutToast, true));

                ShowLanguageSelectionMenu();

                // The coroutine ends here; the rest of this path waits for the picker's callback.
                yield return null;
            }
            else
            {
                Debug.Log("[VRMeetingLanguageSelectionState::ShowMenuCoroutine] ChangeLanguage based on preferedLanguage");
                // A saved code that is no longer supported falls back to en-US and is written
                // back, so the fallback persists on the next launch.
                if (!LanguageUtils.IsLanguageSupported(preferedLanguage))
                {
                    preferedLanguage = "en-US";
                    VRMeetingDataManager.instance.PersonalSavedData.CurrentData.setting.preferedLanguage = "en-US";
                    VRMeetingDataManager.instance.PersonalSavedData.SaveDataToServer(null);
                }

                EventBus.TriggerEvent(new VRMeeting.Events.ViewerMode.ViewerModeCanvasDisplayEvent(VRMeetingCanvasManager.CanvasOrder.FirstTimeCallOutToast, false));
                LanguageManager.Instance.ChangeLanguage(preferedLanguage);

                //Load langauge code from local, so no need to wraith for server sync
                EventBus.TriggerEvent(new Events.UI.LanguageChangeEvent(preferedLanguage));

                // Called only after ChangeLanguage, so the bulletin request uses the applied
                // culture's language code.
                CheckNeedShowBulletingBoard();
            }
        }
        
        void OnLanguageSelected(string languageCodeStr)
        {
            Debug.Log("[VRMeetingLanguageSelectionState::OnLanguageSelected] Language selected: " + languageCodeStr);
            VRMeetingDataManager.instance.PersonalSavedData.CurrentData.setting.preferedLanguage = languageCodeStr;

            //做設定 Chinese 鍵盤
            if (languageCodeStr == "zh-TW")
            {
                // OR-ing the flag adds the matching keyboard layout and keeps any layouts already
                // enabled.
                VRMeetingDataManager.instance.PersonalSavedData.CurrentData.setting.preferedKeyboardLanguage |= (int)LanneVo.KeyboardLanguage.TW;
            }
            else if (languageCodeStr == "zh-CN") // In real world, languageCodeStr is zh-HANS
            {
                VRMeetingDataManager.instance.PersonalSavedData.CurrentData.setting.preferedKeyboardLanguage |= (int)LanneVo.KeyboardLanguage.CN;
            }
            VRMeetingDataManager.instance.PersonalSavedData.SaveDataToServer(null);

            LanguageManager.Instance.ChangeLanguage(languageCodeStr);

            //This place change language will trigger JSON response and will cause stuck at slider toggle switch
            //So that, here to change language directly is the fastest approach rather than through json wait.
            EventBus.TriggerEvent(new Events.UI.LanguageChangeEvent(languageCodeStr));

            EventBus.TriggerEvent(new FtueLanguageSelectionEvent(languageCodeStr));

            // Guards the case where the menu component was missing and no controller was stored.
            if (null != this.languageSelectionMenuController)
            {
                Object.Destroy(this.languageSelectionMenuController.gameObject);
                EventBus.TriggerEvent(new UIPageOutEvent("FTUE_LanguageSelection"));
            }

            // Runs after ChangeLanguage, so the bulletin is fetched in the newly chosen language.
            CheckNeedShowBulletingBoard();
        }

        void CheckNeedShowBulletingBoard()
        {
            GetBulletBoardMessage();
        }

        void GetBulletBoardMessage()
        {
            BulletBoardUtils.GetBulletBoardMessage(LanguageManager.Instance.CurrentlyLoadedCulture.languageCode,
                GetBulletBoardSuccess,
                GetBulletBoardFail);
        }

        private void GetBulletBoardSuccess(string title, string content, bool isAfterLogin)
        {
            // Moves on without a dialog when both strings are empty or the message is not flagged
            // for after login. For example, a title with empty content and isAfterLogin true still
            // shows the dialog.
            if ((string.IsNullOrEmpty(title) && string.IsNullOrEmpty(content)) || !isAfterLogin)
            {
                GoToNextState();
                return;
            }

            // 設置公告 Event
            EventBus.TriggerEvent(new ReceiveBulletinBoardInfoEvent(true, title, content));

            // 設置 公告 UI.
            if (this.commonDailogController == null)
            {
                var commonMessageObject = Object.Instantiate(VRMeetingPrefabManager.instance.InitPrefab.DynamicBoardCategory.commonMsgBoard,
                    new Vector3(0.0042f, 1.374f, -2.56f), Quaternion.Euler(0, 180, 0));
                commonMessageObject.transform.localScale = Vector3.one * 5f;
                this.commonDailogController = commonMessageObject.GetComponent<NewLobbyCommonDailogController>();
            }

            CbTitle = title;
            CbContent = content;
            this.commonDailogController.Open(commonDailogOpenComplete);
        }

        private void commonDailogOpenComplete()
        {
            // Only the title, the content and the confirm button label are filled; the other text
            // slots are passed as empty strings.
            this.commonDailogController.InitCommonDialog("", CbTitle, "", CbContent,
                "STRING_BtnHint_Confirm", "", "", "",
                this.OnBulletinBoardConfirmBtnClicked, null);
        }

        private void OnBulletinBoardConfirmBtnClicked()
        {
            this.commonDailogController.Close(commonDailogCloseComplete);
        }

        private void commonDailogCloseComplete()
        {
            // This event is Concurrency Issue! 
            // Lucky way is that, use Event.
            EventBus.TriggerEvent(new BulletinBoardConfirmEvent());
        }

        private void OnGetBulletinBoardConfirmEvent(BulletinBoardConfirmEvent theEvent)
        {
            // Deactivated first so the dialog disappears this frame, because Destroy takes effect
            // only at the end of the frame.
            this.commonDailogController.gameObject.SetActive(false);
            Object.Destroy(this.commonDailogController.gameObject);
            GoToNextState();
        }

        private void GetBulletBoardFail(string title, string content, bool isAfterLogin)
        {
            Debug.LogError("[VRMeetingSSOCheckState] : Get Bulletin Message Fail.");
            GoToNextState();
        }

        void GoToNextState()
        {
            // The NewLobby launch argument sends the flow to the calibration-data check; without
            // it the flow goes to the welcome state.
            if (ExtendArgumentUtils.IsContainArgument(ExtendArgument.NewLobby))
            {
                GotoNewLobbyCheckCalibrationDataState();
                return;
            }

            GotoWelcomeState();
        }

        void GotoNewLobbyCheckCalibrationDataState()
        {
            CommonComponent.EventBus.TriggerEvent(new StateToChangeEvent((int)VRMeetingStateEnum.NewLobbyCheckCalibrationDataState));
        }

        void GotoWelcomeState()
        {
            CommonComponent.EventBus.TriggerEvent(new StateToChangeEvent((int)VRMeetingStateEnum.WelcomeState));
        }


        //Copy to VRMeetingTutorialState
        //和 VRMeetingTutorialState 綁定
        private bool IsStu()
        {
            var dm = VRMeetingDataManager.instance;
            if (dm.PersonalSavedData.CurrentData.progress.progressLobbyLoginPage
                && !dm.PersonalSavedData.CurrentData.setting.demoMode)
            {
                return true;
            }
            return false;
        }
    }
}
