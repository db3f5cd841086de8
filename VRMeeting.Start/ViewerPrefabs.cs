using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using VRMeeting.InitPrefabs;
using VRMeeting.Menu;
using VRMeeting.NoneVR;
using VRMeeting.NoneVR.UICanvas;

namespace VRMeeting.Start
{
    /// <summary>
    /// What the desktop viewer's prefabs hold: the 2D menu (its controller) in the init prefab set, and the state
    /// canvases VRMeeting2DMenuManager loads from Resources/UIPrefab (a UI root with the canvas view under the canvas
    /// controller).
    /// </summary>
    public static class ViewerPrefabs
    {
        public static void Fill(string settingsFolder)
        {
            InitPrefabSettings init = Resources.Load<InitPrefabSettings>(settingsFolder + PrefabSourceType.InitPrefab + "Settings");
            GameObject menu2D = init.MenuPrefabsCategory.desktopViewer2DMenu;
            // The menu's own view on its root: opening the 2D menu shows the menu, not the first canvas view under it.
            menu2D.AddComponent<MenuView>();
            menu2D.AddComponent<DesktopViewer2DMenuController>();
            // The version check canvas stays under the 2D menu and opens on a version check.
            AddCanvas<VersionCheckCavnasView, VersionCheckCavnasController>(menu2D, "VersionCheckCanvas");
            // Its confirm button (OK, or close for a too old app) answers the notice; its link opens the download page.
            VersionCheckCavnasController versionCheck = menu2D.transform.Find("VersionCheckCanvas").GetComponent<VersionCheckCavnasController>();
            VRMeetingStart.WireClicks(Buttons(versionCheck.transform.Find("UIRoot"), "confirmButton", "linkButton"), ("confirmButton", versionCheck.OnConfirmdClick), ("linkButton", versionCheck.OnLinkClick));
            // Its "don't show again" box tells the controller whether it is ticked (the confirm then saves not to ask again).
            UnityEngine.UI.Toggle dontShowAgain = new GameObject("dontShowAgainToggle").AddComponent<UnityEngine.UI.Toggle>();
            dontShowAgain.transform.SetParent(versionCheck.transform.Find("UIRoot"), false);
            UnityEditor.Events.UnityEventTools.AddPersistentListener(dontShowAgain.onValueChanged, (UnityAction<bool>)System.Delegate.CreateDelegate(typeof(UnityAction<bool>), versionCheck, "set_IsToggleChecked"));
            UnityEditor.Events.UnityEventTools.AddPersistentListener(dontShowAgain.onValueChanged, versionCheck.OnCheckBoxSelect);
            // The resource download panel stays under the 2D menu and shows the common resources' download and its errors.
            GameObject download = new GameObject("ViewerResourceDownloadCanvas");
            download.transform.SetParent(menu2D.transform, false);
            GameObject downloadRoot = new GameObject("UIRoot");
            downloadRoot.transform.SetParent(download.transform, false);
            downloadRoot.AddComponent<ViewerResourceDownloadView>();
            // The panel and the error menu show only on a download and on its error.
            downloadRoot.transform.Find("resourceDownloadPanel").gameObject.SetActive(false);
            downloadRoot.transform.Find("errorMenu").gameObject.SetActive(false);
            ViewerResourceDownloadController downloadController = download.AddComponent<ViewerResourceDownloadController>();
            // The error menu's retry and quit buttons.
            VRMeetingStart.WireClicks(Buttons(downloadRoot.transform.Find("errorMenu"), "errorConfirmBtn", "errorCancelBtn"),
                ("errorConfirmBtn", downloadController.OnErrorConfirmdClick), ("errorCancelBtn", downloadController.OnErrorCancelClick));
            AddMessageDialog(menu2D);

            RegisterCanvas<SelectVRNonVRModeStateCanvasView, SelectVRNonVRModeStateCanvasController>("SelectVRNonVRModeStateCanvas", "uiRootObject");
            RegisterCanvas<LanguageSelectionStateCanvasView, LanguageSelectionStateCanvasController>("LanguageSelectionStateCanvas", "uiRootObject");
            // The legal terms' canvas: its root stays hidden until the state asks for the agreement (ShowLegalMenuEvent shows it).
            GameObject legal = UnityHost.NewPrefab("LoadPersonalResourceStateCanvas");
            LoadPersonalResourceStateCanvasController legalController = Fill<LoadPersonalResourceStateCanvasView, LoadPersonalResourceStateCanvasController>(legal, "UIRoot");
            legalController.UIRoot.SetActive(false);
            // Its agree and disagree buttons answer the terms.
            VRMeetingStart.WireClicks(Buttons(legalController.UIRoot.transform, "agreeButton", "disagreeButton"), ("agreeButton", legalController.OnAgreeClick), ("disagreeButton", legalController.OnDisagreeClick));
            // Its privacy policy, service agreement and HTC privacy policy texts open those pages.
            VRMeetingStart.WireClicks(Buttons(legalController.UIRoot.transform, "privacyPolicyText", "serviceAgreementText", "htcPrivacyPolicyText"),
                ("privacyPolicyText", legalController.OnPrivacyPolicyTextClick), ("serviceAgreementText", legalController.OnServiceAgreementTextClick),
                ("htcPrivacyPolicyText", legalController.OnHtcPrivacyPolicyTextClick));
            Resources.Register("UIPrefab/LoadPersonalResourceStateCanvas", legal);
            RegisterCanvas<ReleaseNoteStateCanvasView, ReleaseNoteStateCanvasController>("ReleaseNoteStateCanvas", "uiRootObject");
            // The page before entering someone's personal office (the 2D menu loads it in the RTM personal office state).
            RTMPersonalOfficeStateCanvasController office = RegisterCanvas<RTMPersonalOfficeStateCanvasView, RTMPersonalOfficeStateCanvasController>("RTMPersonalOfficeStateCanvas", "uiRootObject");
            // Its back button leaves the page for the lobby.
            VRMeetingStart.WireClicks(Buttons(office.transform.Find("UIRoot"), "backButton"), ("requestButton", office.OnRequestButtonClick), ("backButton", office.OnBackButtonClick));
            // The select-account canvas: its view's root (shown when the account has to be chosen again) under the view.
            GameObject account = UnityHost.NewPrefab("SelectAccountStateCanvas");
            GameObject accountView = new GameObject("UIRoot");
            accountView.transform.SetParent(account.transform, false);
            GameObject accountRoot = new GameObject("AccountRoot");
            accountRoot.transform.SetParent(accountView.transform, false);
            VRMeetingStart.Wire(accountView.AddComponent<SelectAccountStateView>(), "uiRoot", accountRoot);
            SelectAccountStateController accountController = account.AddComponent<SelectAccountStateController>();
            // Its buttons: sign in with the machine's Viveport account, or with another account.
            VRMeetingStart.WireClicks(Buttons(accountRoot.transform, "viveportAccountButton", "anotherAccountButton"), ("viveportAccountButton", accountController.OnViveportAccountClicked), ("anotherAccountButton", accountController.OnAnotherAccountClicked));
            Resources.Register("UIPrefab/SelectAccountStateCanvas", account);
#if AVATAR_ROOM
            RegisterOnlineRoomCanvas();
#endif
        }

        private static TController RegisterCanvas<TView, TController>(string name, string uiRootField)
            where TView : MenuView
            where TController : MenuController
        {
            GameObject canvas = UnityHost.NewPrefab(name);
            TController controller = Fill<TView, TController>(canvas, uiRootField);
            Resources.Register("UIPrefab/" + name, canvas);
            return controller;
        }

        /// <summary>Adds the canvas's 2D buttons (children named as given) under the holder; returns the holder.</summary>
        private static Transform Buttons(Transform holder, params string[] names)
        {
            foreach (string name in names)
            {
                new GameObject(name, typeof(UnityEngine.UI.Button)).transform.SetParent(holder, false);
            }
            return holder;
        }

        private static void AddCanvas<TView, TController>(GameObject parent, string name)
            where TView : MenuView
            where TController : MenuController
        {
            GameObject canvas = new GameObject(name);
            canvas.transform.SetParent(parent.transform, false);
            Fill<TView, TController>(canvas, "uiRootObject").gameObject.transform.Find("UIRoot").gameObject.SetActive(false);
        }

        /// <summary>
        /// The viewer's message dialog (the in-room canvas asks it to confirm leaving the meeting) stays under the 2D
        /// menu, hidden until asked: title, message and its confirm and cancel buttons under its root.
        /// </summary>
        private static void AddMessageDialog(GameObject menu2D)
        {
            GameObject dialog = new GameObject("CommonMessageDlgCanvas");
            dialog.transform.SetParent(menu2D.transform, false);
            CommonMessageDlgCanvasController controller = Fill<CommonMessageDlgCanvasView, CommonMessageDlgCanvasController>(dialog, "UIRoot");
            foreach (string text in new[] { "title", "message" })
            {
                GameObject label = new GameObject(text);
                label.transform.SetParent(controller.UIRoot.transform, false);
                VRMeetingStart.Wire(controller, text, label.AddComponent<TMPro.TextMeshProUGUI>());
            }
            foreach (string button in new[] { "confirmBtn", "cancelBtn" })
            {
                GameObject buttonObject = new GameObject(button);
                buttonObject.transform.SetParent(controller.UIRoot.transform, false);
                buttonObject.AddComponent<UnityEngine.UI.Button>();
                VRMeetingStart.Wire(controller, button, buttonObject);
            }
            // Its buttons' clicks, as the prefab's inspector wires them (the confirm's argument is only logged).
            UnityEditor.Events.UnityEventTools.AddPersistentListener(controller.confirmBtn.GetComponent<UnityEngine.UI.Button>().onClick, controller.OnConfirmClick, false);
            VRMeetingStart.WireClicks(controller.UIRoot.transform, ("cancelBtn", controller.OnCancelClick));
            // A click on the dark overlay behind it answers as its only button (or its cancel) does.
            VRMeetingStart.WireClicks(Buttons(controller.UIRoot.transform, "blackCanvas"), ("blackCanvas", controller.OnBlackCanvasClick));
            // The "don't show again" check box, on the view's check box line: its toggle tells the dialog.
            UnityEngine.UI.Toggle check = new GameObject("extendCheckToggle").AddComponent<UnityEngine.UI.Toggle>();
            check.transform.SetParent(controller.UIRoot.transform.Find("extendField"), false);
            VRMeetingStart.Wire(controller, "extendCheckToggle", check);
            UnityEditor.Events.UnityEventTools.AddPersistentListener(check.onValueChanged, controller.OnCheckBoxSelect);
            controller.UIRoot.SetActive(false);
        }

        private static TController Fill<TView, TController>(GameObject canvas, string uiRootField)
            where TView : MenuView
            where TController : MenuController
        {
            GameObject uiRoot = new GameObject("UIRoot");
            uiRoot.transform.SetParent(canvas.transform, false);
            uiRoot.AddComponent<TView>();
            TController controller = canvas.AddComponent<TController>();
            VRMeetingStart.Wire(controller, uiRootField, uiRoot);
            return controller;
        }
#if AVATAR_ROOM
        /// <summary>
        /// The in-room canvas (built with the room states, see AvatarServices.cs): its view under it; its panels,
        /// cursors and camera textures are the blank objects the engine gives its unset fields; the toasts and the
        /// send-log page get their views, and the mouse-move controller works for this canvas.
        /// </summary>
        private static void RegisterOnlineRoomCanvas()
        {
            GameObject canvas = UnityHost.NewPrefab("OnlineRoomStateCanvas");
            GameObject uiRoot = new GameObject("UIRoot");
            uiRoot.transform.SetParent(canvas.transform, false);
            uiRoot.AddComponent<OnlineRoomStateCanvasView>();
            OnlineRoomStateCanvasController controller = canvas.AddComponent<OnlineRoomStateCanvasController>();
            VRMeetingStart.WireClicks(uiRoot.transform, ("muteButton", controller.OnMuteButtonClick), ("switchCameraButton", controller.OnCameraButtonClick),
                ("quitButton", controller.QuitClicked), ("standSitButton", controller.OnStandSitButtonClick),
                ("actionTutorialButton", controller.OnActionTutorialBtnClicked), ("sendLogButton", controller.OnSendLogIconBtnClicked),
                ("bluetoothButton", controller.OnBluetoothBtnClicked), ("bluetoothWarningButton", controller.OnBluetoothWarningBtnClicked),
                ("emojiButton", controller.OnEmojiRootButtonClick), ("settingsButton", controller.OnSettingsButtonClick),
                ("contentWindowsButton", controller.OnContentWindowIconClick));
            // The pointer on a button shows its hint text until it leaves, as the prefab's event triggers do.
            foreach (var (button, enter, exit) in new (string, UnityAction, UnityAction)[] {
                ("muteButton", controller.OnMuteButtonHoverEnter, controller.OnMuteButtonHoverExit), ("quitButton", controller.OnQuitButtonHoverEnter, controller.OnQuitButtonHoverExit),
                ("switchCameraButton", controller.OnSwitchCameraButtonHoverEnter, controller.OnSwitchCameraButtonHoverExit), ("sendLogButton", controller.OnSendLogButtonHoverEnter, controller.OnSendLogButtonHoverExit),
                ("standSitButton", controller.OnStandSitButtonHoverEnter, controller.OnStandSitButtonHoverExit), ("contentWindowsButton", controller.OnContentWindowButtonHoverEnter, controller.OnContentWindowButtonHoverExit),
                ("settingsButton", controller.OnSettingsButtonHoverEnter, controller.OnSettingsButtonHoverExit), ("actionTutorialButton", controller.OnActionTutorialButtonHoverEnter, controller.OnActionTutorialButtonHoverExit) })
            {
                EventTrigger trigger = uiRoot.transform.Find(button).gameObject.AddComponent<EventTrigger>();
                foreach (var (id, call) in new[] { (EventTriggerType.PointerEnter, enter), (EventTriggerType.PointerExit, exit) })
                {
                    var entry = new EventTrigger.Entry { eventID = id };
                    UnityEditor.Events.UnityEventTools.AddVoidPersistentListener(entry.callback, call);
                    trigger.triggers.Add(entry);
                }
            }
            GameObject moveObject = new GameObject("AvatarMoveController");
            moveObject.transform.SetParent(canvas.transform, false);
            NoneLanneVoMoveController move = moveObject.AddComponent<NoneLanneVoMoveController>();
            // A click on the view goes to the move controller through the prefab's event trigger (a double click moves the viewer).
            var click = new EventTrigger.Entry { eventID = EventTriggerType.PointerClick };
            UnityEditor.Events.UnityEventTools.AddPersistentListener(click.callback, move.OnPointerClick);
            moveObject.AddComponent<EventTrigger>().triggers.Add(click);
            VRMeetingStart.Wire(move, "nonVrRoomStateController", controller);
            VRMeetingStart.Wire(controller, "avatarMoveController", move);
            GameObject toasts = AddCanvasUnder<ToastNotificationView, ToastNotificationController>(canvas, controller, "toastController");
            GameObject[] notifyObjects = new GameObject[System.Enum.GetValues(typeof(ToastNotificationController.ToastNotify)).Length];
            // Each toast holds its text: the one while on (muted, locked, started) and the one after (unlocked, stopped);
            // the self mute toast's text says whether the host muted the viewer.
            UnityEngine.UI.Text[] notifyTexts = new UnityEngine.UI.Text[notifyObjects.Length];
            for (int i = 0; i < notifyObjects.Length; i++)
            {
                notifyObjects[i] = new GameObject(((ToastNotificationController.ToastNotify)i).ToString());
                notifyObjects[i].transform.SetParent(toasts.transform, false);
                notifyObjects[i].SetActive(false);
                notifyTexts[i] = WindowsPrefabs.Child(notifyObjects[i], "Text").AddComponent<UnityEngine.UI.Text>();
            }
            ToastNotificationView toastView = toasts.GetComponentInChildren<ToastNotificationView>(true);
            VRMeetingStart.Wire(toastView, "notifyObjects", notifyObjects);
            VRMeetingStart.Wire(toastView, "notifyTexts", notifyTexts);
            VRMeetingStart.Wire(toastView, "onTextKeys", new[] { "STRING_Viewer_InRoom_Toast_SelfMute", "STRING_Viewer_InRoom_Toast_HostMicrophoneLock",
                "STRING_Viewer_InRoom_Toast_HostTeleportLock", "STRING_Viewer_InRoom_Toast_HostLockToSeat", "STRING_Viewer_InRoom_Toast_HostStartMeetingMinutes" });
            VRMeetingStart.Wire(toastView, "offTextKeys", new[] { "STRING_Viewer_InRoom_Toast_SelfMute", "STRING_Viewer_InRoom_Toast_HostMicrophoneUnlock",
                "STRING_Viewer_InRoom_Toast_HostTeleportUnlock", "STRING_Viewer_InRoom_Toast_HostUnlockSeat", "STRING_Viewer_InRoom_Toast_HostStopMeetingMinutes" });
            VRMeetingStart.Wire(toastView, "selfMuteText", notifyTexts[(int)ToastNotificationController.ToastNotify.selfMute]);
            VRMeetingStart.Wire(toastView, "selfMuteTextKey", "STRING_Viewer_InRoom_Toast_SelfMute");
            VRMeetingStart.Wire(toastView, "selfMuteByHostTextKey", "STRING_Viewer_InRoom_Toast_SelfMuteByHost");
            GameObject sendLog = AddCanvasUnder<SendLogCanvasView, SendLogCanvasController>(canvas, controller, "sendLogController");
            // The description and the error shown in its place are on the page before sending.
            Transform sendLogView = sendLog.transform.Find("UIRoot");
            foreach (string piece in new[] { "descriptionObj", "errorMsgText" })
            {
                sendLogView.Find(piece).SetParent(sendLogView.Find("beforeSendPanel"), false);
            }
            // Its send button, on the page before sending, sends the log.
            GameObject sendButton = new GameObject("sendBtn");
            sendButton.transform.SetParent(sendLogView.Find("beforeSendPanel"), false);
            sendButton.AddComponent<UnityEngine.UI.Button>();
            VRMeetingStart.WireClicks(sendButton.transform.parent, ("sendBtn", sendLog.GetComponent<SendLogCanvasController>().OnSendLogSendBtnClick));
            // Its cancel on that page and its done on the page after sending take the viewer back to the room.
            VRMeetingStart.WireClicks(Buttons(sendLogView.Find("beforeSendPanel"), "cancelBtn"), ("cancelBtn", sendLog.GetComponent<SendLogCanvasController>().OnSendLogCancelButtonClick));
            VRMeetingStart.WireClicks(Buttons(sendLogView.Find("afterSentPanel"), "doneBtn"), ("doneBtn", sendLog.GetComponent<SendLogCanvasController>().OnSendLogDoneButtonClick));
            // Its cancel on the page while sending stops the upload and takes the viewer back to the room too.
            VRMeetingStart.WireClicks(Buttons(sendLogView.Find("sendingPanel"), "cancelBtn"), ("cancelBtn", sendLog.GetComponent<SendLogCanvasController>().OnCancelSendingLogButtonClick));
            VRMeetingStart.Wire(controller, "SendLogUI", sendLog);
            sendLog.SetActive(false);
            AddContentWindowPanel(canvas, controller);
            // The settings panel the settings button opens, hidden until then as the canvas prefab holds it; its back button closes it,
            // its send log and tutorial buttons open the send-log page and the action tutorial.
            ViewerSettingsPanelController settingsPanel = new GameObject("settingsPanel").AddComponent<ViewerSettingsPanelController>();
            settingsPanel.transform.SetParent(canvas.transform, false);
            GameObject settingsRoot = VRMeetingStart.WireHidden(settingsPanel, "panelRoot", settingsPanel.gameObject);
            VRMeetingStart.WireClicks(Buttons(settingsRoot.transform, "backButton", "sendLogButton", "tutorialButton"), ("backButton", settingsPanel.OnBackButtonClick),
                ("sendLogButton", settingsPanel.OnSendLogButtonClick), ("tutorialButton", settingsPanel.OnTutorialButtonClick));
            VRMeetingStart.Wire(controller, "settingsPanel", settingsPanel);
            // The participant list and its item prefab (an item controller with its view), one item a user in the room.
            GameObject profiles = new GameObject("userProfileScrollViewer");
            profiles.transform.SetParent(canvas.transform, false);
            UserProfileScrollViewer scrollViewer = profiles.AddComponent<UserProfileScrollViewer>();
            VRMeetingStart.Wire(controller, "userProfileScrollViewer", scrollViewer);
            // Its user list button hands the canvas the list's items.
            VRMeetingStart.WireClicks(Buttons(profiles.transform, "userListButton"), ("userListButton", scrollViewer.OnUserListButtonClick));
            GameObject profile = UnityHost.NewPrefab("UserProfile2DItem");
            GameObject profileView = new GameObject("UIRoot");
            profileView.transform.SetParent(profile.transform, false);
            UserProfile2DView profileItemView = profileView.AddComponent<UserProfile2DView>();
            // Its state icons (muted, recording, speaking, presenter, model owner, pinned) hidden until shown.
            foreach (string icon in new[] { "muteIcon", "recordingIcon", "speakingImage", "presenterIcon", "modelOwnerIcon", "pinIcon" })
            {
                VRMeetingStart.WireHidden(profileItemView, icon, profileView);
            }
            profile.AddComponent<UserProfile2DController>();
            VRMeetingStart.Wire(scrollViewer, "userProfileItemPrefab", profile);
            // The request-to-join menu the canvas makes under its root for the office's user role device when a guest knocks.
            GameObject requestToJoin = UnityHost.NewPrefab("ViewerRequestToJoinMenu");
            GameObject requestView = new GameObject("UIRoot");
            requestView.transform.SetParent(requestToJoin.transform, false);
            requestView.AddComponent<ViewerRequestToJoinMenuView>();
            // The guest's avatar head on the menu (the view draws the snapshot into the icon's material).
            UnityEngine.UI.Image requestIcon = new GameObject("AvatarIcon").AddComponent<UnityEngine.UI.Image>();
            requestIcon.transform.SetParent(requestView.transform, false);
            requestIcon.material = new Material(Shader.Find("UI/Default"));
            VRMeetingStart.Wire(requestView.GetComponent<ViewerRequestToJoinMenuView>(), "avatarIconImage", requestIcon);
            ViewerRequestToJoinMenuController requestController = requestToJoin.AddComponent<ViewerRequestToJoinMenuController>();
            // Its accept and deny buttons answer the knock.
            VRMeetingStart.WireClicks(Buttons(requestView.transform, "acceptButton", "denyButton"), ("acceptButton", requestController.OnAcceptButtonClicked), ("denyButton", requestController.OnDenyButtonClicked));
            GameObject requestRoot = new GameObject("RequestToJoinMenuRoot");
            requestRoot.transform.SetParent(canvas.transform, false);
            VRMeetingStart.Wire(controller, "requestToJoinMenuPrefab", requestToJoin);
            VRMeetingStart.Wire(controller, "requestToJoinMenuRoot", requestRoot.transform);
            // The debug panel (a long press in the lower left corner shows it) with its panel root hidden.
            GameObject debug = new GameObject("CommonDebugInfo2DCanvas");
            debug.transform.SetParent(canvas.transform, false);
            GameObject debugUi = new GameObject("UIRoot");
            debugUi.transform.SetParent(debug.transform, false);
            CommonDebugInfo2DView debugView = debugUi.AddComponent<CommonDebugInfo2DView>();
            GameObject debugRoot = new GameObject("DebugRoot");
            debugRoot.transform.SetParent(debugUi.transform, false);
            debugRoot.SetActive(false);
            VRMeetingStart.Wire(debugView, "roots", new[] { debugRoot });
            CommonDebugInfo2DController debugController = debug.AddComponent<CommonDebugInfo2DController>();
            // Its voice processing switches: echo cancellation, noise suppression, gain control.
            VRMeetingStart.WireClicks(Buttons(debugRoot.transform, "aecButton", "noiseSuppressionButton", "agcButton"), ("aecButton", debugController.ToggleAECButtonClick),
                ("noiseSuppressionButton", debugController.ToggleNoiseSuppressionButtonClick), ("agcButton", debugController.ToggleAGCButtonClick));
            // Its hide button closes it.
            VRMeetingStart.WireClicks(Buttons(debugRoot.transform, "hideButton"), ("hideButton", debugController.HideDebugInfoButtonClick));
            // Its camera buttons: the camera count, and the headset's and the view's camera switched off and on.
            VRMeetingStart.WireClicks(Buttons(debugRoot.transform, "findCamerasButton", "cameraRigCameraButton", "viewerModeUguiCameraButton"),
                ("findCamerasButton", debugController.FindCamerasButtonClick), ("cameraRigCameraButton", debugController.ToggleCameraRigCameraButtonClick),
                ("viewerModeUguiCameraButton", debugController.ToggleViewerModeUguiCameraButtonClick));
            // Its debug buttons: the visual quality, the personal data reset (then it quits), the microphone list, the audio
            // source restart, the bluetooth microphone, the version warnings, and (up and down) the voice detection threshold
            // and the view's rotate sensitivity.
            VRMeetingStart.WireClicks(Buttons(debugRoot.transform, "qualityHighButton", "qualityMidButton", "qualityLowButton", "resetPersonalInfoButton", "micListButton",
                "restartAudioSourceButton", "bluetoothToggleButton", "serverVersionWarningButton", "clientVersionWarningButton", "iconVersionWarningButton"),
                ("qualityHighButton", debugController.OnDebugQualityHighClick), ("qualityMidButton", debugController.OnDebugQualityMidClick),
                ("qualityLowButton", debugController.OnDebugQualityLowClick), ("resetPersonalInfoButton", debugController.OnResetPersonalInfoButtonClick),
                ("micListButton", debugController.OnMicListButtonClick), ("restartAudioSourceButton", debugController.OnRestartAudioSourceButtonClick),
                ("bluetoothToggleButton", debugController.OnBluetoothToggleButtonClick), ("serverVersionWarningButton", debugController.OnServerVersionWarningButtonClick),
                ("clientVersionWarningButton", debugController.OnClientVersionWarningButtonClick), ("iconVersionWarningButton", debugController.OnIconVersionWarningButtonClick));
            foreach (var (button, change, isIncrease) in new (string, UnityAction<bool>, bool)[] {
                ("voiceDetectThresholdUpButton", debugController.OnChangeVoiceDetectThresholdButtonClick, true), ("voiceDetectThresholdDownButton", debugController.OnChangeVoiceDetectThresholdButtonClick, false),
                ("rotateHorizontalSensitivityUpButton", debugController.OnRotateHorizontalSensitivityButtonClick, true), ("rotateHorizontalSensitivityDownButton", debugController.OnRotateHorizontalSensitivityButtonClick, false),
                ("rotateVerticalSensitivityUpButton", debugController.OnRotateVerticalSensitivityButtonClick, true), ("rotateVerticalSensitivityDownButton", debugController.OnRotateVerticalSensitivityButtonClick, false) })
            {
                UnityEditor.Events.UnityEventTools.AddPersistentListener(Buttons(debugRoot.transform, button).Find(button).GetComponent<UnityEngine.UI.Button>().onClick, change, isIncrease);
            }
            // The view's row of function icons (showing and hiding the icons moves the row's layout padding).
            GameObject iconRow = new GameObject("FunctionIconLayoutRoot");
            iconRow.transform.SetParent(uiRoot.transform, false);
            iconRow.AddComponent<UnityEngine.UI.HorizontalLayoutGroup>();
            VRMeetingStart.Wire(uiRoot.GetComponent<OnlineRoomStateCanvasView>(), "functionIconLayoutRoot", iconRow);
            // The wave behind the viewer's own icon while the viewer speaks: an image whose material the view fades in.
            UnityEngine.UI.RawImage speakingWave = new GameObject("SelfSpeakingBackground").AddComponent<UnityEngine.UI.RawImage>();
            speakingWave.transform.SetParent(uiRoot.transform, false);
            speakingWave.material = new Material(Shader.Find("UI/Default"));
            speakingWave.gameObject.SetActive(false);
            VRMeetingStart.Wire(uiRoot.GetComponent<OnlineRoomStateCanvasView>(), "selfSpeakingBackground", speakingWave.gameObject);
            // The emoji list the emoji button opens and closes, and the action tutorial the canvas shows a viewer who has
            // not had it (or on the tutorial button): both closed until asked for, as the canvas prefab holds them.
            VRMeetingStart.WireHidden(uiRoot.GetComponent<OnlineRoomStateCanvasView>(), "emojiListDialog", uiRoot);
            VRMeetingStart.WireHidden(controller, "actionTutorialUI", canvas);
            // The meeting minutes warning and the power save mask hold their texts, shown and hidden with them.
            foreach (var (piece, text) in new[] { ("meetingMinutesWarningObject", "meetingMinutesWarningText"), ("powerSaveMaskObject", "powerSaveDescriptionText") })
            {
                GameObject shown = VRMeetingStart.WireHidden(uiRoot.GetComponent<OnlineRoomStateCanvasView>(), piece, uiRoot);
                VRMeetingStart.Wire(uiRoot.GetComponent<OnlineRoomStateCanvasView>(), text, WindowsPrefabs.Child(shown, text).AddComponent<TMPro.TextMeshProUGUI>());
            }
            // The tutorial (the canvas's last child) has a cancel button that closes it.
            VRMeetingStart.WireClicks(Buttons(canvas.transform.GetChild(canvas.transform.childCount - 1), "cancelBtn"), ("cancelBtn", controller.OnActionTutorialCancelBtnClicked));
            // The hint shown while a 360 video surrounds the viewer (its root, the hint's last child, hidden until then) has a
            // leave button that takes the viewer out of the video.
            GameObject hint = new GameObject("viewer360HintController");
            hint.transform.SetParent(canvas.transform, false);
            Viewer360HintController hintController = hint.AddComponent<Viewer360HintController>();
            VRMeetingStart.Wire(controller, "viewer360HintController", hintController);
            VRMeetingStart.WireHidden(hintController, "uiRoot", hint);
            VRMeetingStart.WireClicks(Buttons(hint.transform.GetChild(hint.transform.childCount - 1), "leaveButton"), ("leaveButton", hintController.OnLeaveButtonClick));
            Resources.Register("UIPrefab/OnlineRoomStateCanvas", canvas);
        }

        /// <summary>
        /// The list of the room's published windows (the content window button opens it): its item prefab (an item
        /// controller with its view), the root the items go under, and its browser (list) and content views.
        /// </summary>
        private static void AddContentWindowPanel(GameObject canvas, OnlineRoomStateCanvasController controller)
        {
            GameObject panel = AddCanvasUnder<ViewerContentWindowPanelView, ViewerContentWindowPanelController>(canvas, controller, "contentWindowPanel");
            ViewerContentWindowPanelController panelController = panel.GetComponent<ViewerContentWindowPanelController>();
            // Its close button leaves the window shown for the room's view.
            VRMeetingStart.WireClicks(Buttons(panel.transform.Find("UIRoot"), "closeButton"), ("rightArrowButton", panelController.OnRightArrowButtonClick), ("leftArrowButton", panelController.OnLeftArrowButtonClick),
                ("closeButton", panelController.OnCloseButtonClick));
            GameObject item = UnityHost.NewPrefab("ContentWindowItem");
            GameObject itemView = new GameObject("UIRoot");
            itemView.transform.SetParent(item.transform, false);
            // One icon a content type (the view picks the icon by the type's number).
            string[] types = System.Enum.GetNames(typeof(VRMeeting.ViewerMode.ViewerModeContentsProvider.ContentItemType));
            Sprite[] icons = new Sprite[types.Length];
            for (int i = 0; i < icons.Length; i++)
            {
                icons[i] = Sprite.Create(new Texture2D(1, 1) { name = types[i] }, new Rect(0, 0, 1, 1), Vector2.zero);
            }
            VRMeetingStart.Wire(itemView.AddComponent<ViewerContentWindowItemView>(), "contentIconTextures", icons);
            // Clicking the item shows its window.
            UnityEditor.Events.UnityEventTools.AddPersistentListener(itemView.AddComponent<UnityEngine.UI.Button>().onClick, item.AddComponent<ViewerContentWindowItemController>().OnItemClick);
            VRMeetingStart.Wire(panelController, "contentWindowItemPrefab", item);
            foreach (string root in new[] { "browserViewRootObject", "contentViewRootObject" })
            {
                GameObject rootObject = new GameObject(root);
                rootObject.transform.SetParent(panel.transform, false);
                rootObject.SetActive(false);
                VRMeetingStart.Wire(panelController, root, rootObject);
            }
            GameObject itemRoot = new GameObject("itemRootObject");
            itemRoot.transform.SetParent(panel.transform, false);
            VRMeetingStart.Wire(panelController, "itemRootObject", itemRoot);
        }

        // A canvas (controller with its view under it) under the in-room canvas, set as its field.
        private static GameObject AddCanvasUnder<TView, TController>(GameObject parent, Component holder, string field)
            where TView : MenuView
            where TController : MenuController
        {
            GameObject canvas = new GameObject(field);
            canvas.transform.SetParent(parent.transform, false);
            GameObject view = new GameObject("UIRoot");
            view.transform.SetParent(canvas.transform, false);
            view.AddComponent<TView>();
            VRMeetingStart.Wire(holder, field, canvas.AddComponent<TController>());
            return canvas;
        }
#endif
    }
}
