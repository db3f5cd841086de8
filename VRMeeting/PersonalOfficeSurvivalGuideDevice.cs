/*
 * Runs a guided tour of the personal office once the saved data says it has not been passed, no
 * dialog is open and at least one controller model is loaded. After a five-second delay it walks
 * GuideStep in a fixed order: for each step it shows a panel, plays a voice line, highlights a
 * controller button and pulses the controllers. EventBus events (voice played, sync menu and wedge
 * open/close, teleport) either enable the step's Next button or advance directly; Next and those
 * direct advances both call GoThroughMainStep. Static flags, exposed through public static
 * methods, lock the sync menu and teleport/turn until their steps are reached and tell others
 * whether the guide is over. Every exit (not now, skip, done) ends in OnCancelTutorial, which
 * marks the tutorial passed and saves the data to the server.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using CommonComponent;
using VRMeeting;
using VRMeeting.Menu;
using VRMeeting.UI;
using VRMeeting.Dialog;

public class PersonalOfficeSurvivalGuideDevice : MonoBehaviour
{
    [SerializeField] private GameObject TutorialPersonalOffice;
    [SerializeField] private GameObject TutorialSyncButton;
    [SerializeField] private GameObject TutorialSyncMenu;
    [SerializeField] private GameObject TutorialCloseSyncMenu;
    [SerializeField] private GameObject TutorialTeleportTurn;
    [SerializeField] private GameObject TutorialTurnLeftRight;
    [SerializeField] private GameObject TutorialTeleport;
    [SerializeField] private GameObject TutorialTools;
    [SerializeField] private GameObject TutorialWindows;
    /// <summary>
    /// Floating correction text, placed below eye level by ShowHint and hidden while the sync menu
    /// is open or a teleport point is searched.
    /// </summary>
    [SerializeField] private GameObject Hint;
    /// <summary>
    /// Instantiated once and parented to the sync menu. Child 1 marks the left wedge and child 0
    /// the right wedge; each marker is hidden once its wedge has been opened.
    /// </summary>
    [SerializeField] private GameObject syncMenuHighlightPrefab;
    private GameObject syncMenuHighlightObj;

    /// <summary>
    /// GetNextMainStep follows this numeric order. End has no successor and maps back to None, and
    /// only steps 2 to 8 have a panel.
    /// </summary>
    private enum GuideStep
    {
        None = 0,
        Start = 1,
        TutorialPersonalOffice = 2,
        TutorialSyncButton = 3,
        TutorialSyncMenu = 4,
        TutorialCloseSyncMenu = 5,
        TutorialTeleportTurn = 6,
        TutorialTurnLeftRight = 7,
        TutorialTeleport = 8,
        End = 9
    }


    /// <summary>
    /// Static, so all instances share it. It is also true after "not now" or a skip, and
    /// CheckToStartTutorial refreshes it from the saved data.
    /// </summary>
    private static bool isSurvivalGuidePassed = false;

    private VoiceOverController voiceOver;
    private CommonConfirmMessageMenuController confirmDialogueController;
    private CommonConfirmMessageMenuController doneDialogueController;

    private GameObject currentMainStepUI;
    private GuideStep currentGuideStep = GuideStep.None;
    /// <summary>
    /// The step for which Next has already been enabled. Repeated events in the same step, such as
    /// several rotations, then do not restart the highlight and pulse.
    /// </summary>
    private GuideStep tempGuideStep = GuideStep.None;
    /// <summary>
    /// While true, Update calls CheckToStartTutorial again every frame.
    /// </summary>
    private bool isWaitingToStart;
    private const float uiDistance = 1.2f;
    private const float delayToStartTime = 5.0f;
    /// <summary>
    /// Both wedge flags must be true before closing a wedge moves past the sync menu step.
    /// </summary>
    private bool isLeftMenuOpened;
    private bool isRightMenuOpened;
    private bool isTeleporting;
    private bool isControllerPules;
    /// <summary>
    /// Holds the pulse state while the skip dialog is open, so Resume can restore it.
    /// </summary>
    private bool tempControllerPules;

    /// <summary>
    /// Offsets of the tools and windows panels under the sync menu highlight: 0.45 m to either
    /// side, 0.3 m up and 0.3 m forward, yawed 25° in opposite directions.
    /// </summary>
    private Vector3 leftMenuLocalPosition = new Vector3(-0.45f, 0.3f, 0.3f);
    private Vector3 rightMenuLocalPosition = new Vector3(0.45f, 0.3f, 0.3f);
    private Vector3 leftMenuLocalRotation = new Vector3(0.0f, -25.0f, 0.0f);
    private Vector3 rightMenuLocalRotation = new Vector3(0.0f, 25.0f, 0.0f);

    /// <summary>
    /// Every 2 s of active pulsing, both controllers get a pulse with pulseKeepTime (0.5).
    /// </summary>
    private const float pulseTimePeriod = 2.0f;
    private const float pulseKeepTime = 0.5f;
    private float pulseTime;

    /// <summary>
    /// Set by OnConfirmeStart. The sync menu lock is released when the office step ends and the
    /// teleport lock when the teleport/turn step ends, so each feature opens just before the step
    /// that practises it.
    /// </summary>
    private static bool lockTeleportTurn = false;
    private static bool lockSyncMenu = false;

    private void OnEnable()
    {
        EventBus.StartListeningEvent<VoiceOverPlayedEvent>(OnVoiceOverPlayedEvent);
        EventBus.StartListeningEvent<SyncMenuOpenedEvent>(OnOpenedSyncMenu);
        EventBus.StartListeningEvent<VRMeeting.Events.SyncMenu.PDSSyncMenuIsClosedEvent>(OnCloseSyncMenu);
        EventBus.StartListeningEvent<VRMeeting.Events.SyncMenu.PDSOpenLeftWedgeEvent>(OnOpenSyncMenuLeftWedge);
        EventBus.StartListeningEvent<VRMeeting.Events.SyncMenu.PDSOpenRightWedgeEvent>(OnOpenSyncMenuRightWedge);
        EventBus.StartListeningEvent<VRMeeting.Events.SyncMenu.PDSCloseLeftWedgeEvent>(OnCloseLeftWedge);
        EventBus.StartListeningEvent<VRMeeting.Events.SyncMenu.PDSCloseRightWedgeEvent>(OnCloseRightWedge);
        EventBus.StartListeningEvent<VRMeeting.Events.TeleportEvents.StartTeleportingEvent>(OnStartTeleporting);
        EventBus.StartListeningEvent<VRMeeting.Events.TeleportEvents.StopTeleportingEvent>(OnStopTeleporting);
        EventBus.StartListeningEvent<VRMeeting.Events.TeleportEvents.StartSearchingTeleportingPointEvent>(OnStartSearchingTeleportingPoint);
        EventBus.StartListeningEvent<VRMeeting.Events.TeleportEvents.StopSearchingTeleportingPointEvent>(OnStopSearchingTeleportingPoint);
        EventBus.StartListeningEvent<TutorialCannotTeleportEvent>(OnCannotTeleport);

        // Starting here means a tour can begin as soon as the object is enabled, without waiting
        // for the first Update.
        CheckToStartTutorial();
    }

    private void OnDisable()
    {
        EventBus.StopListeningEvent<VoiceOverPlayedEvent>(OnVoiceOverPlayedEvent);
        EventBus.StopListeningEvent<SyncMenuOpenedEvent>(OnOpenedSyncMenu);
        EventBus.StopListeningEvent<VRMeeting.Events.SyncMenu.PDSSyncMenuIsClosedEvent>(OnCloseSyncMenu);
        EventBus.StopListeningEvent<VRMeeting.Events.SyncMenu.PDSOpenLeftWedgeEvent>(OnOpenSyncMenuLeftWedge);
        EventBus.StopListeningEvent<VRMeeting.Events.SyncMenu.PDSOpenRightWedgeEvent>(OnOpenSyncMenuRightWedge);
        EventBus.StopListeningEvent<VRMeeting.Events.SyncMenu.PDSCloseLeftWedgeEvent>(OnCloseLeftWedge);
        EventBus.StopListeningEvent<VRMeeting.Events.SyncMenu.PDSCloseRightWedgeEvent>(OnCloseRightWedge);
        EventBus.StopListeningEvent<VRMeeting.Events.TeleportEvents.StartTeleportingEvent>(OnStartTeleporting);
        EventBus.StopListeningEvent<VRMeeting.Events.TeleportEvents.StopTeleportingEvent>(OnStopTeleporting);
        EventBus.StopListeningEvent<VRMeeting.Events.TeleportEvents.StartSearchingTeleportingPointEvent>(OnStartSearchingTeleportingPoint);
        EventBus.StopListeningEvent<VRMeeting.Events.TeleportEvents.StopSearchingTeleportingPointEvent>(OnStopSearchingTeleportingPoint);
        EventBus.StopListeningEvent<TutorialCannotTeleportEvent>(OnCannotTeleport);
    }


    private void Update()
    {
        // While passed, this keeps polling the saved flag every frame. If the saved flag becomes
        // false and the conditions hold, CheckToStartTutorial starts the tour without a reload.
        if (PersonalOfficeSurvivalGuideDevice.isSurvivalGuidePassed || this.isWaitingToStart)
        {
            CheckToStartTutorial();
            return;
        }

        // Pulsing runs only while a tour is in progress.
        if (isControllerPules)
            UpdateHapticPulse();
    }


    public static bool IsLockSyncMenu()
    {
        return PersonalOfficeSurvivalGuideDevice.lockSyncMenu;
    }

    public static bool IsLockTeleportTurn()
    {
        return PersonalOfficeSurvivalGuideDevice.lockTeleportTurn;
    }

    public static bool IsSurvivalGuidePassedOrSkipped()
    {
        return PersonalOfficeSurvivalGuideDevice.isSurvivalGuidePassed;
    }

    private void CheckToStartTutorial()
    {
        // Copied from the saved data on every call, so a value set by OnCancelTutorial is kept
        // only while the saved flag is also true.
        isSurvivalGuidePassed = VRMeetingDataManager.instance.PersonalSavedData.TotalData.SurvivalGuideTutorialPassed;
        // Set before the checks, so each early return below leaves Update retrying next frame.
        this.isWaitingToStart = true;
        if (VRMeetingDialogManager.instance.IsAnyDialogOpened())
        {
            // wait until dialog is closed
            return;
        }

        // Both hands reporting None means no controller model is loaded yet; one loaded controller
        // is enough to go on.
        if (VRSystem.instance.LeftControllerManager.GetRenderModelType() == VRControllerRenderModelType.None &&
            VRSystem.instance.RightControllerManager.GetRenderModelType() == VRControllerRenderModelType.None)
        {
            // wait until a controller is loaded
            return;
        }

        this.isWaitingToStart = false;
        if (!VRMeetingDataManager.instance.PersonalSavedData.TotalData.SurvivalGuideTutorialPassed)
        {
            // The coroutine sets the passed flag to false itself, which also stops the polling in
            // Update.
            StartCoroutine(DelayToStartTutorial());
        }
        else
        {
            PersonalOfficeSurvivalGuideDevice.isSurvivalGuidePassed = true;
        }
    }

    /// <summary>
    /// Prepares the voice player and the confirm dialog once and reuses them for the start and skip
    /// prompts. It then waits delayToStartTime (5 s) and advances from None to Start.
    /// </summary>
    private IEnumerator DelayToStartTutorial()
    {
        PersonalOfficeSurvivalGuideDevice.isSurvivalGuidePassed = false;

        // prepare voice
        if (this.voiceOver == null)
        {
            GameObject controllerObj = new GameObject("Voice");
            controllerObj.transform.parent = this.transform;
            controllerObj.AddComponent<VoiceOverController>();
            this.voiceOver = controllerObj.GetComponent<VoiceOverController>();
        }

        // prepare dialogue
        if (this.confirmDialogueController == null)
        {
            // Not parented to this object; OnCancelTutorial destroys it.
            GameObject dialogueObj = Instantiate(VRMeetingPrefabManager.instance.CommonPrefab.MenuPrefabsCategory.confirmOrCancelMessageMenuPrefab);
            this.confirmDialogueController = dialogueObj.GetComponent<CommonConfirmMessageMenuController>();
        }

        yield return new WaitForSeconds(PersonalOfficeSurvivalGuideDevice.delayToStartTime);

        this.GoThroughMainStep();
    }

    /// <summary>
    /// The single transition routine. It tears down the current step (releasing a lock, disabling
    /// its Next button, stopping voice and pulse, hiding its panel), picks the next step and its
    /// panel, rewires that panel's buttons, runs any special setup and then starts the new step's
    /// voice and controller status.
    /// </summary>
    private void GoThroughMainStep()
    {
        if (this.currentGuideStep == GuideStep.TutorialPersonalOffice)
        {
            PersonalOfficeSurvivalGuideDevice.lockSyncMenu = false;
        }
        else if (this.currentGuideStep == GuideStep.TutorialTeleportTurn)
        {
            PersonalOfficeSurvivalGuideDevice.lockTeleportTurn = false;
        }

        // The old Next is disabled first, so a second press cannot advance again before its panel
        // is hidden.
        GameObject nextBtn = this.GetMainStepNextBtn();
        if (nextBtn != null)
        {
            nextBtn.GetComponent<VRMeeting.Menu.InteractionMenu.InteractButton>().SetBtnEnable(false);
        }

        // stop voice and controller status
        this.voiceOver.StopVoice();
        this.StopControllerPulse();

        if (this.currentMainStepUI != null)
        {
            this.currentMainStepUI.SetActive(false);
        }

        // Example: from TutorialSyncButton this moves to TutorialSyncMenu and its panel. Start and
        // End have no panel, so currentMainStepUI becomes null and the old panel stays hidden.
        this.currentGuideStep = this.GetNextMainStep();
        this.currentMainStepUI = this.GetMainStepUIPrefab();
        if (this.currentMainStepUI != null)
        {
            this.ShowMainStepUI();

            GameObject skipBtn = this.GetMainStepSkipBtn();
            if (skipBtn != null)
            {
                // Listeners are removed before adding, so a panel wired again on a later run never
                // stacks handlers and one press acts once.
                skipBtn.GetComponent<VRMeeting.Menu.InteractionMenu.InteractButton>().OnPressedEvent.RemoveAllListeners();
                skipBtn.GetComponent<VRMeeting.Menu.InteractionMenu.InteractButton>().OnPressedEvent.AddListener(this.OnSkipTutorial);
            }

            GameObject newStepNextBtn = this.GetMainStepNextBtn();
            if (newStepNextBtn != null)
            {
                // The new Next starts disabled; EnableNextStep turns it on when the step's action
                // has been done.
                newStepNextBtn.GetComponent<VRMeeting.Menu.InteractionMenu.InteractButton>().SetBtnEnable(false);
                newStepNextBtn.GetComponent<VRMeeting.Menu.InteractionMenu.InteractButton>().OnPressedEvent.RemoveAllListeners();
                newStepNextBtn.GetComponent<VRMeeting.Menu.InteractionMenu.InteractButton>().OnPressedEvent.AddListener(this.GoThroughMainStep);
            }
        }

        if (this.currentGuideStep == GuideStep.Start)
        {
            string titleKey = "";
            string contentKey = "";
            // The welcome text is shown when the signed-in account is the room's creator, the
            // attendee text otherwise.
            if (CommonComponent.SocialManager.instance.IsSignInAccount(VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.creator))
            {
                titleKey = "STRING_Tutorial_SurvivalGuide_PersonalOffice_Welcome_Title";
                contentKey = "STRING_Tutorial_SurvivalGuide_PersonalOffice_Welcome_Content";
            }
            else
            {
                titleKey = "STRING_Tutorial_SurvivalGuide_PersonalOffice_Attendee_Title";
                contentKey = "STRING_Tutorial_SurvivalGuide_PersonalOffice_Attendee_Content";
            }

            string confirmBtSKey = "STRING_MessageMenu_Btn_StartTutorial";
            string cancelBtSKey = "STRING_MessageMenu_Btn_NotNow";
            // Cancel ("not now") goes to OnCancelTutorial, which marks the tour as passed in the
            // saved data, not just postponed.
            this.SetOpenConfirmDialogue(titleKey, contentKey, confirmBtSKey, cancelBtSKey, this.OnConfirmeStart, this.OnCancelTutorial);
        }
        else if (this.currentGuideStep == GuideStep.TutorialSyncMenu)
        {
            // Highlights the sync menu if it is already open, otherwise shows the open-menu hint
            // and pulses.
            this.SetSyncMenuHighlight();
        }
        else if (this.currentGuideStep == GuideStep.End)
        {
            // The done dialog has one button, created lazily; its confirm runs OnCancelTutorial,
            // which also destroys this dialog.
            if (this.doneDialogueController == null)
            {
                GameObject dialogueObj = Instantiate(VRMeetingPrefabManager.instance.CommonPrefab.MenuPrefabsCategory.confirmMessageMenuPrefab);
                this.doneDialogueController = dialogueObj.GetComponent<CommonConfirmMessageMenuController>();
            }

            string titleKey = "STRING_Tutorial_SurvivalGuide_PersonalOffice_Complete_Title";
            string contentKey = "STRING_Tutorial_SurvivalGuide_PersonalOffice_Complete_Content";

            string doneBtnKey = "STRING_MessageMenu_Btn_Done";
            this.doneDialogueController.SetTitle(titleKey);
            this.doneDialogueController.SetMessage(contentKey, "");
            this.doneDialogueController.SetConfirmButtonText(doneBtnKey);
            this.doneDialogueController.SetConfirmedCallback(this.OnCancelTutorial);

            // Set position
            this.doneDialogueController.SetAlwaysMoveInFrontOfPlayer(true);
            this.doneDialogueController.AlwaysFollowUser(false, Vector3.zero);

            VRMeetingFrontMenuManager.instance.MoveInFrontOfPlayerWithDelay(this.doneDialogueController.transform, PersonalOfficeSurvivalGuideDevice.uiDistance);
            this.doneDialogueController.Open();
        }

        // Voice and controller status run last so they apply to the step just chosen.
        this.PlayMainStepVoice();
        this.MainStepStartControllerStatus();
    }

    /// <summary>
    /// Step table: Start, office, sync menu and End get no highlight and no pulse. Sync button and
    /// close menu highlight the application menu button, turn and teleport highlight the touch pad.
    /// TeleportTurn matches neither list, so it pulses with no highlighted button.
    /// </summary>
    private void MainStepStartControllerStatus()
    {
        this.HideControllerButtonHighlight();
        if (this.currentGuideStep == GuideStep.Start ||
            this.currentGuideStep == GuideStep.TutorialPersonalOffice ||
            this.currentGuideStep == GuideStep.TutorialSyncMenu ||
            this.currentGuideStep == GuideStep.End)
        {
            // no button need to show
            return;
        }

        if (this.currentGuideStep == GuideStep.TutorialSyncButton ||
            this.currentGuideStep == GuideStep.TutorialCloseSyncMenu)
        {
            this.ShowControllerButtonHighlight(ButtonId.APPLICATION_MENU);
        }
        else if (this.currentGuideStep == GuideStep.TutorialTurnLeftRight || this.currentGuideStep == GuideStep.TutorialTeleport)
        {
            this.ShowControllerButtonHighlight(ButtonId.TOUCH_PAD);
        }

        this.StartControllerPulse();
    }

    private void EnableNextStep()
    {
        // Runs at most once per step; tempGuideStep is reset only by OnCancelTutorial.
        if (this.tempGuideStep == this.currentGuideStep)
            return;
        this.tempGuideStep = this.currentGuideStep;

        GameObject nextBtn = this.GetMainStepNextBtn();
        if (nextBtn != null)
        {
            nextBtn.GetComponent<VRMeeting.Menu.InteractionMenu.InteractButton>().SetBtnEnable(true);
        }

        // The trigger highlight replaces any step highlight, since ShowControllerButtonHighlight
        // clears the others first.
        this.ShowControllerButtonHighlight(ButtonId.TRIGGER);


        this.StartControllerPulse();
    }

    private void OnConfirmeStart()
    {
        this.confirmDialogueController.Close();

        // Locks are set before leaving Start, so the sync menu and teleport/turn stay unavailable
        // until their steps.
        PersonalOfficeSurvivalGuideDevice.lockSyncMenu = true;
        PersonalOfficeSurvivalGuideDevice.lockTeleportTurn = true;

        this.GoThroughMainStep();
    }

    /// <summary>
    /// Common exit for "not now", confirmed skip and done. It clears all state and static flags,
    /// stops voice, pulse and highlights, destroys both dialogs, and hides every panel.
    /// </summary>
    private void OnCancelTutorial()
    {
        PersonalOfficeSurvivalGuideDevice.isSurvivalGuidePassed = true;
        PersonalOfficeSurvivalGuideDevice.lockSyncMenu = false;
        PersonalOfficeSurvivalGuideDevice.lockTeleportTurn = false;
        this.isLeftMenuOpened = false;
        this.isRightMenuOpened = false;
        this.isTeleporting = false;
        this.currentGuideStep = GuideStep.None;
        this.tempGuideStep = GuideStep.None;

        this.voiceOver.StopVoice();
        this.StopControllerPulse();
        this.HideControllerButtonHighlight();

        if (this.confirmDialogueController != null)
        {
            this.confirmDialogueController.Close();
            Destroy(this.confirmDialogueController.gameObject);
            this.confirmDialogueController = null;
        }
        if (this.doneDialogueController != null)
        {
            this.doneDialogueController.Close();
            Destroy(this.doneDialogueController.gameObject);
            this.doneDialogueController = null;
        }

        if (this.syncMenuHighlightObj != null)
        {
            this.syncMenuHighlightObj.SetActive(false);
        }

        // The tools and windows panels may still be children of the sync menu highlight; they go
        // back under the panels' shared parent before being hidden.
        this.TutorialTools.transform.SetParent(this.TutorialPersonalOffice.transform.parent);
        this.TutorialWindows.transform.SetParent(this.TutorialPersonalOffice.transform.parent);

        this.TutorialPersonalOffice.SetActive(false);
        this.TutorialSyncButton.SetActive(false);
        this.TutorialSyncMenu.SetActive(false);
        this.TutorialCloseSyncMenu.SetActive(false);
        this.TutorialTeleportTurn.SetActive(false);
        this.TutorialTurnLeftRight.SetActive(false);
        this.TutorialTeleport.SetActive(false);
        this.TutorialTools.SetActive(false);
        this.TutorialWindows.SetActive(false);
        this.Hint.SetActive(false);

        // The flag is written on the total data and saved straight to the server.
        VRMeetingDataManager.instance.PersonalSavedData.TotalData.SurvivalGuideTutorialPassed = true;
        VRMeetingDataManager.instance.PersonalSavedData.SaveDataToServer();
    }

    /// <summary>
    /// Pauses the current step rather than ending it. The panel is hidden and the pulse state
    /// remembered, then the shared confirm dialog offers Skip (OnCancelTutorial) or Resume
    /// (OnResumeTutorial).
    /// </summary>
    private void OnSkipTutorial()
    {
        if (this.currentMainStepUI != null)
        {
            this.currentMainStepUI.SetActive(false);
        }

        this.voiceOver.StopVoice();

        // Stored before StopControllerPulse clears it.
        this.tempControllerPules = this.isControllerPules;
        this.StopControllerPulse();

        string titleKey = "STRING_Tutorial_SurvivalGuide_PersonalOffice_SkipTutorial_Title";
        string contentKey = "STRING_Tutorial_SurvivalGuide_PersonalOffice_SkipTutorial_Content";

        string confirmBtSKey = "STRING_MessageMenu_Btn_Skip";
        string cancelBtSKey = "STRING_MessageMenu_Btn_Resume";
        this.SetOpenConfirmDialogue(titleKey, contentKey, confirmBtSKey, cancelBtSKey, this.OnCancelTutorial, this.OnResumeTutorial);

        this.voiceOver.PlayVoice("", 0.5f);
    }

    /// <summary>
    /// Shows the paused step's panel again and replays its voice. Restoring the flag resumes
    /// pulsing, but StopControllerPulse zeroed the timer, so the next pulse comes a full period
    /// later; the button highlights were never removed.
    /// </summary>
    private void OnResumeTutorial()
    {
        this.voiceOver.StopVoice();

        this.confirmDialogueController.Close();

        if (this.currentMainStepUI != null)
        {
            this.ShowMainStepUI();
        }

        this.PlayMainStepVoice();

        this.isControllerPules = this.tempControllerPules;
    }


    private void OnVoiceOverPlayedEvent(VoiceOverPlayedEvent theEvent)
    {
        if (PersonalOfficeSurvivalGuideDevice.isSurvivalGuidePassed)
        {
            return;
        }
            
        // Only the office and teleport/turn voices unlock Next; these names must match those in
        // PlayMainStepVoice. The other steps wait for an action.
        if (theEvent.voiceName == "ReadyToStartVoice" || theEvent.voiceName == "TeleportTurnVoice")
        {
            this.EnableNextStep();
        }
    }

    private void OnOpenedSyncMenu(SyncMenuOpenedEvent theEvent)
    {
        if (PersonalOfficeSurvivalGuideDevice.isSurvivalGuidePassed)
        {
            return;
        }

        // Opening the menu is the action of the sync button step.
        if (this.currentGuideStep == GuideStep.TutorialSyncButton)
        {
            this.EnableNextStep();
        }
        else if (this.currentGuideStep == GuideStep.TutorialSyncMenu)
        {
            if (this.syncMenuHighlightObj == null)
            {
                // On the first open in this step the highlight does not exist yet and the menu may
                // not be found this frame, so the setup waits one frame.
                this.StartCoroutine(this.DelayToSetSyncMenuHighlight());
            }
            else
            {
                this.syncMenuHighlightObj.SetActive(true);

                // Only the markers of wedges not yet visited are shown again.
                if (!this.isLeftMenuOpened)
                {
                    this.syncMenuHighlightObj.transform.GetChild(1).gameObject.SetActive(true);
                }

                if (!this.isRightMenuOpened)
                {
                    this.syncMenuHighlightObj.transform.GetChild(0).gameObject.SetActive(true);
                }
            }

            this.Hint.SetActive(false);

            // Stops the open-menu prompt, since the menu is now open.
            this.StopControllerPulse();
        }
    }

    private void OnCloseSyncMenu(VRMeeting.Events.SyncMenu.PDSSyncMenuIsClosedEvent theEvent)
    {
        if (PersonalOfficeSurvivalGuideDevice.isSurvivalGuidePassed)
        {
            return;
        }

        // Closing the menu before both wedges have been visited hides the highlight and asks the
        // user to reopen it, with text for hand tracking or controllers.
        if (this.currentGuideStep == GuideStep.TutorialSyncMenu)
        {
            if (this.syncMenuHighlightObj != null)
                this.syncMenuHighlightObj.SetActive(false);

            string titleKey = "";
            if (CommonComponent.HandTracking.HandTrackingSystem.instance.RightHandManager.IsHandDetected || CommonComponent.HandTracking.HandTrackingSystem.instance.LeftHandManager.IsHandDetected)
            {
                titleKey = "STRING_Tutorial_SurvivalGuide_PersonalOffice_Hint_OpenSyncMenu_Handtracking";
            }
            else
            {
                titleKey = "STRING_Tutorial_SurvivalGuide_PersonalOffice_Hint_OpenSyncMenu";
            }
            this.ShowHint(titleKey);
        }
        else if (this.currentGuideStep == GuideStep.TutorialCloseSyncMenu)
        {
            // Closing the menu is the action of the close-menu step.
            this.EnableNextStep();
        }
    }

    private void OnOpenSyncMenuLeftWedge(VRMeeting.Events.SyncMenu.PDSOpenLeftWedgeEvent theEvent)
    {
        if (PersonalOfficeSurvivalGuideDevice.isSurvivalGuidePassed)
        {
            return;
        }

        if (this.currentGuideStep == GuideStep.TutorialSyncMenu)
        {
            // Marks the left wedge visited and hides its marker (child 1).
            this.isLeftMenuOpened = true;
            this.syncMenuHighlightObj.transform.GetChild(1).gameObject.SetActive(false);

            // hide UI
            this.currentMainStepUI.SetActive(false);

            // put tools object as children to sync menu

            this.TutorialTools.SetActive(true);
            // SetParent keeps world scale by default, so the local transform is set after it; the
            // panel then sits at the left offset with the highlight's own scale.
            this.TutorialTools.transform.SetParent(this.syncMenuHighlightObj.transform);
            this.TutorialTools.transform.localPosition = this.leftMenuLocalPosition;
            this.TutorialTools.transform.localRotation = Quaternion.Euler(this.leftMenuLocalRotation);
            this.TutorialTools.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

            // play voice
            this.voiceOver.PlayVoice("VO_Tutorial_Sync_Menu_Left_Side", 0.5f);
        }
    }

    private void OnOpenSyncMenuRightWedge(VRMeeting.Events.SyncMenu.PDSOpenRightWedgeEvent theEvent)
    {
        if (PersonalOfficeSurvivalGuideDevice.isSurvivalGuidePassed)
        {
            return;
        }

        if (this.currentGuideStep == GuideStep.TutorialSyncMenu)
        {
            // Marks the right wedge visited and hides its marker (child 0).
            this.isRightMenuOpened = true;
            this.syncMenuHighlightObj.transform.GetChild(0).gameObject.SetActive(false);

            // hide UI
            this.currentMainStepUI.SetActive(false);

            // put windows object as children to sync menu
            this.TutorialWindows.SetActive(true);
            this.TutorialWindows.transform.SetParent(this.syncMenuHighlightObj.transform);
            this.TutorialWindows.transform.localPosition = this.rightMenuLocalPosition;
            this.TutorialWindows.transform.localRotation = Quaternion.Euler(this.rightMenuLocalRotation);
            this.TutorialWindows.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

            // play voice
            this.voiceOver.PlayVoice("VO_Tutorial_Sync_Menu_Right_Side", 0.5f);
        }
    }

    private void OnCloseLeftWedge(VRMeeting.Events.SyncMenu.PDSCloseLeftWedgeEvent theEvent)
    {
        if (PersonalOfficeSurvivalGuideDevice.isSurvivalGuidePassed)
        {
            return;
        }

        if (this.currentGuideStep == GuideStep.TutorialSyncMenu)
        {
            // Example: open left, close left brings the panel back; open right, close right then
            // finds both flags set and advances to the close-menu step.
            if (this.isLeftMenuOpened && this.isRightMenuOpened)
            {
                this.TutorialTools.SetActive(false);
                // go to the next
                this.GoThroughMainStep();
            }
            else
            {
                this.TutorialTools.SetActive(false);
                this.ShowMainStepUI();
                this.PlayMainStepVoice();
            }
        }  
    }

    private void OnCloseRightWedge(VRMeeting.Events.SyncMenu.PDSCloseRightWedgeEvent theEvent)
    {
        if (PersonalOfficeSurvivalGuideDevice.isSurvivalGuidePassed)
        {
            return;
        }

        if (this.currentGuideStep == GuideStep.TutorialSyncMenu)
        {
            if (this.isLeftMenuOpened && this.isRightMenuOpened)
            {
                this.TutorialWindows.SetActive(false);
                // go to the next
                this.GoThroughMainStep();
            }
            else
            {
                this.TutorialWindows.SetActive(false);
                this.ShowMainStepUI();
                this.PlayMainStepVoice();
            }
        }
    }

    private void OnStartTeleporting(VRMeeting.Events.TeleportEvents.StartTeleportingEvent theEvent)
    {
        if (PersonalOfficeSurvivalGuideDevice.isSurvivalGuidePassed)
        {
            return;
        }

        if (this.currentGuideStep == GuideStep.TutorialTurnLeftRight)
        {
            // In the turn step, any rotation completes the step.
            if (theEvent.isRotation == true)
            {
                this.EnableNextStep();
            }
        }
        else if (this.currentGuideStep == GuideStep.TutorialTeleport)
        {
            // In the teleport step only a move, not a rotation, is recorded; the step completes
            // when the matching stop arrives.
            if (theEvent.isRotation == false)
            {
                this.isTeleporting = true;
            }
        }
    }

    private void OnStopTeleporting(VRMeeting.Events.TeleportEvents.StopTeleportingEvent theEvent)
    {
        if (PersonalOfficeSurvivalGuideDevice.isSurvivalGuidePassed)
        {
            return;
        }

        if (this.currentGuideStep == GuideStep.TutorialTeleport)
        {
            // A stop with no move started since, such as after a turn, does not count.
            if (this.isTeleporting)
            {
                this.isTeleporting = false;
                this.EnableNextStep();
            }
        }
    }

    private void OnStartSearchingTeleportingPoint(VRMeeting.Events.TeleportEvents.StartSearchingTeleportingPointEvent theEvent)
    {
        if (PersonalOfficeSurvivalGuideDevice.isSurvivalGuidePassed)
        {
            return;
        }

        // The panel and hint are hidden while aiming so they do not block the view;
        // OnStopSearchingTeleportingPoint shows the panel again.
        if (this.currentGuideStep == GuideStep.TutorialTeleport)
        {
            if (this.currentMainStepUI != null)
            {
                this.currentMainStepUI.SetActive(false);
            }
            this.Hint.SetActive(false);
        }
    }

    private void OnStopSearchingTeleportingPoint(VRMeeting.Events.TeleportEvents.StopSearchingTeleportingPointEvent theEvent)
    {
        if (PersonalOfficeSurvivalGuideDevice.isSurvivalGuidePassed)
        {
            return;
        }

        if (this.currentGuideStep == GuideStep.TutorialTeleport)
        {
            this.ShowMainStepUI();
        }
    }

    private void OnCannotTeleport(TutorialCannotTeleportEvent theEvent)
    {
        if (PersonalOfficeSurvivalGuideDevice.isSurvivalGuidePassed)
        {
            return;
        }

        if (this.currentGuideStep == GuideStep.TutorialTeleport)
        {
            // Shown when the teleport target cannot be reached.
            this.ShowHint("STRING_Tutorial_SurvivalGuide_PersonalOffice_Hint_CantReach");
        }
    }


    /// <summary>
    /// Places the panel uiDistance (1.2 m) in front of the player at 0.1 m above head height, held
    /// there by a CameraRigTracker that is added on first use. It then turns the panel to the
    /// headset with pitch and roll zeroed so it stays upright.
    /// </summary>
    private void ShowMainStepUI()
    {
        this.currentMainStepUI.SetActive(true);

        Vector3 posFromPlayer = MenuUtil.GetPlayerFrontRelativePosition(PersonalOfficeSurvivalGuideDevice.uiDistance);
        Vector3 panelPos = VRSystem.instance.HmdManager.CameraHeadObj.transform.position;
        panelPos.y += 0.1f;
        Vector3 targetDialoguePos = panelPos + posFromPlayer;

        CameraRigTracker tracker = this.currentMainStepUI.GetComponent<CameraRigTracker>();
        if (tracker == null)
        {
            tracker = this.currentMainStepUI.AddComponent<CameraRigTracker>();
        }
        tracker.enabled = true;
        tracker.SetTargetTransform(this.currentMainStepUI.transform);
        tracker.SetWorldPosition(targetDialoguePos);

        // object face to user 's eyes
        MenuUtil.FaceHmd(this.currentMainStepUI.transform, Vector3.up);
        this.currentMainStepUI.transform.eulerAngles = new Vector3(0, this.currentMainStepUI.transform.eulerAngles.y, 0);
    }

    private void ShowHint(string sKey)
    {
        // The text is looked up by localization key; the child path must match the hint's
        // hierarchy.
        Hint.transform.Find("hint/Text (TMP)").GetComponent<TMPro.TextMeshProUGUI>().text = SmartLocalization.LanguageManager.Instance.GetTextValue(sKey);
        Hint.SetActive(true);

        Vector3 posFromPlayer = MenuUtil.GetPlayerFrontRelativePosition(PersonalOfficeSurvivalGuideDevice.uiDistance);
        Vector3 panelPos = VRSystem.instance.HmdManager.CameraHeadObj.transform.position;
        // The hint sits 0.5 m below head height, under the step panel's line of sight.
        panelPos.y -= 0.5f;
        Vector3 targetDialoguePos = panelPos + posFromPlayer;

        CameraRigTracker tracker = Hint.GetComponent<CameraRigTracker>();
        if (tracker == null)
        {
            tracker = Hint.AddComponent<CameraRigTracker>();
        }
        tracker.enabled = true;
        tracker.SetTargetTransform(Hint.transform);
        tracker.SetWorldPosition(targetDialoguePos);

        // object face to user 's eyes
        MenuUtil.FaceHmd(Hint.transform, Vector3.up);
        Hint.transform.eulerAngles = new Vector3(0, Hint.transform.eulerAngles.y, 0);
    }

    private void PlayMainStepVoice()
    {
        string voiceName = "";
        switch (this.currentGuideStep)
        {
            case GuideStep.Start:
                {
                    voiceName = "";
                    break;
                }
            case GuideStep.TutorialPersonalOffice:
                {
                    voiceName = "ReadyToStartVoice";
                    break;
                }
            case GuideStep.TutorialSyncButton:
                {
                    voiceName = "VO_Tutorial_Sync_Button";
                    break;
                }
            case GuideStep.TutorialSyncMenu:
                {
                    voiceName = "VO_Tutorial_Sync_Menu";
                    break;
                }
            case GuideStep.TutorialCloseSyncMenu:
                {
                    voiceName = "VO_Tutorial_Close_Menu";
                    break;
                }
            case GuideStep.TutorialTeleportTurn:
                {
                    voiceName = "TeleportTurnVoice";
                    break;
                }
            case GuideStep.TutorialTurnLeftRight:
                {
                    voiceName = "";
                    break;
                }
            case GuideStep.TutorialTeleport:
                {
                    voiceName = "VO_Tutorial_Teleport_General";
                    // The teleport voice is chosen by the dominant hand's controller model; a
                    // Phone model gets its own line.
                    VRControllerRenderModelType dominantModelType = VRSystem.instance.RightControllerManager.isDominantHand
                        ? VRSystem.instance.RightControllerManager.GetRenderModelType()
                        : VRSystem.instance.LeftControllerManager.GetRenderModelType();
                    if (dominantModelType == VRControllerRenderModelType.Phone)
                    {
                        voiceName = "VO_Tutorial_Teleport_PAC";
                    }
                    break;
                }
            case GuideStep.End:
                {
                    voiceName = "VO_Tutorial_Sync_Tutorial_End";
                    break;
                }
        }

        this.voiceOver.PlayVoice(voiceName, 0.5f);
    }

    private GuideStep GetNextMainStep()
    {
        // End, and any step not listed, leads to None.
        GuideStep nextStep = GuideStep.None;
        switch (this.currentGuideStep)
        {
            case GuideStep.None:
                {
                    nextStep = GuideStep.Start;
                    break;
                }
            case GuideStep.Start:
                {
                    nextStep = GuideStep.TutorialPersonalOffice;
                    break;
                }
            case GuideStep.TutorialPersonalOffice:
                {
                    nextStep = GuideStep.TutorialSyncButton;
                    break;
                }
            case GuideStep.TutorialSyncButton:
                {
                    nextStep = GuideStep.TutorialSyncMenu;
                    break;
                }
            case GuideStep.TutorialSyncMenu:
                {
                    nextStep = GuideStep.TutorialCloseSyncMenu;
                    break;
                }
            case GuideStep.TutorialCloseSyncMenu:
                {
                    nextStep = GuideStep.TutorialTeleportTurn;
                    break;
                }
            case GuideStep.TutorialTeleportTurn:
                {
                    nextStep = GuideStep.TutorialTurnLeftRight;
                    break;
                }
            case GuideStep.TutorialTurnLeftRight:
                {
                    nextStep = GuideStep.TutorialTeleport;
                    break;
                }
            case GuideStep.TutorialTeleport:
                {
                    nextStep = GuideStep.End;
                    break;
                }
        }
        return nextStep;
    }

    private GameObject GetMainStepUIPrefab()
    {
        // Start, End and None have no panel and return null.
        GameObject stepObj = null;

        switch (this.currentGuideStep)
        {
            case GuideStep.TutorialPersonalOffice:
                {
                    stepObj = this.TutorialPersonalOffice;
                    break;
                }
            case GuideStep.TutorialSyncButton:
                {
                    stepObj = this.TutorialSyncButton;
                    break;
                }
            case GuideStep.TutorialSyncMenu:
                {
                    stepObj = this.TutorialSyncMenu;
                    break;
                }
            case GuideStep.TutorialCloseSyncMenu:
                {
                    stepObj = this.TutorialCloseSyncMenu;
                    break;
                }
            case GuideStep.TutorialTeleportTurn:
                {
                    stepObj = this.TutorialTeleportTurn;
                    break;
                }
            case GuideStep.TutorialTurnLeftRight:
                {
                    stepObj = this.TutorialTurnLeftRight;
                    break;
                }
            case GuideStep.TutorialTeleport:
                {
                    stepObj = this.TutorialTeleport;
                    break;
                }
        }

        return stepObj;
    }

    private GameObject GetMainStepSkipBtn()
    {
        if (this.currentMainStepUI == null)
        {
            return null;
        }

        GameObject skipBtn = null;
        // Both button lookups depend on this panel path as spelled in the hierarchy; a panel
        // without it returns null.
        Transform btnRootTransform = this.currentMainStepUI.transform.Find("Dailog/bg/BtRoot");
        if (btnRootTransform != null)
        {
            skipBtn = btnRootTransform.Find("BtLeft/SkipBt").gameObject;
        }
        
        return skipBtn;
    }

    private GameObject GetMainStepNextBtn()
    {
        if (this.currentMainStepUI == null)
        {
            return null;
        }

        GameObject nextBtn = null;
        Transform btnRootTransform = this.currentMainStepUI.transform.Find("Dailog/bg/BtRoot");
        if (btnRootTransform != null)
        {
            nextBtn = btnRootTransform.Find("BtRight/NextBt").gameObject;
        }
        
        return nextBtn;
    }

    /// <summary>
    /// Reuses the one confirm dialog, replacing its texts and both callbacks on each call. Before
    /// DelayToStartTutorial has created the dialog, it only logs.
    /// </summary>
    private void SetOpenConfirmDialogue(string sTitle, string sContent, string sConfirmBtn, string sCancelBtn, System.Action confirmCallback, System.Action cancelCallback)
    {
        if (this.confirmDialogueController == null)
        {
            Debug.LogError("[PersonalOfficeSurvivalGuideDevice]:[SetOpenConfirmDialogue] : Dialogue is null");
            return;
        }

        this.confirmDialogueController.SetTitle(sTitle);
        this.confirmDialogueController.SetMessage(sContent, "");
        this.confirmDialogueController.SetConfirmButtonText(sConfirmBtn);
        this.confirmDialogueController.SetConfirmedCallback(confirmCallback);
        this.confirmDialogueController.SetCancelButtonText(sCancelBtn);
        this.confirmDialogueController.SetCanceledCallback(cancelCallback);

        // Set position
        this.confirmDialogueController.SetAlwaysMoveInFrontOfPlayer(true);
        this.confirmDialogueController.AlwaysFollowUser(false, Vector3.zero);

        VRMeetingFrontMenuManager.instance.MoveInFrontOfPlayerWithDelay(this.confirmDialogueController.transform, uiDistance);
        this.confirmDialogueController.Open();
    }

    private void SetSyncMenuHighlight()
    {
        // Unity's FindObjectOfType returns only active objects, so null here means no sync menu is
        // open.
        VRMeeting.SyncMenu.PDSSyncMenuController syncMenu = FindObjectOfType<VRMeeting.SyncMenu.PDSSyncMenuController>();
        if (syncMenu == null)
        {
            string titleKey = "";
            if (CommonComponent.HandTracking.HandTrackingSystem.instance.RightHandManager.IsHandDetected || CommonComponent.HandTracking.HandTrackingSystem.instance.LeftHandManager.IsHandDetected)
            {
                titleKey = "STRING_Tutorial_SurvivalGuide_PersonalOffice_Hint_OpenSyncMenu_Handtracking";
            }
            else
            {
                titleKey = "STRING_Tutorial_SurvivalGuide_PersonalOffice_Hint_OpenSyncMenu";
            }
            this.ShowHint(titleKey);
            this.StartControllerPulse();
        }
        else
        {
            if (syncMenu.gameObject.activeSelf)
            {
                // set sync menu highlight
                if (this.syncMenuHighlightObj == null)
                {
                    // Created once and kept until the scene ends; OnCancelTutorial only
                    // deactivates it.
                    this.syncMenuHighlightObj = Instantiate(this.syncMenuHighlightPrefab);
                }
                this.syncMenuHighlightObj.SetActive(true);
                this.syncMenuHighlightObj.transform.GetChild(0).gameObject.SetActive(true);
                this.syncMenuHighlightObj.transform.GetChild(1).gameObject.SetActive(true);
                // Zero local offset, rotation and unit scale make the highlight follow the menu
                // exactly.
                this.syncMenuHighlightObj.transform.SetParent(syncMenu.transform);
                this.syncMenuHighlightObj.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
                this.syncMenuHighlightObj.transform.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
                this.syncMenuHighlightObj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            }
        }
    }

    // wait till sync menu spawn when user open the sync menu of this steps
    private IEnumerator DelayToSetSyncMenuHighlight()
    {
        // One frame lets a menu just opened become findable.
        yield return null;

        this.SetSyncMenuHighlight();
    }

    private void ShowControllerButtonHighlight(ButtonId buttonId)
    {
        // Clears the three buttons first, so only one button is highlighted at a time; either
        // controller model may be null.
        this.HideControllerButtonHighlight();

        ControllerModel left = VRMeetingControllerModelManager.instance.GetUserControllerModel(true);
        ControllerModel right = VRMeetingControllerModelManager.instance.GetUserControllerModel(false);

        if (left != null)
        {
            left.SetButtonHighlightVisible(buttonId, true);
        }
        right?.SetButtonHighlightVisible(buttonId, true);
    }

    /// <summary>
    /// Covers the three buttons this tour uses: application menu, touch pad and trigger.
    /// </summary>
    private void HideControllerButtonHighlight()
    {
        ControllerModel left = VRMeetingControllerModelManager.instance.GetUserControllerModel(true);
        ControllerModel right = VRMeetingControllerModelManager.instance.GetUserControllerModel(false);

        left?.SetButtonHighlightVisible(ButtonId.APPLICATION_MENU, false);
        right?.SetButtonHighlightVisible(ButtonId.APPLICATION_MENU, false);


        left?.SetButtonHighlightVisible(ButtonId.TOUCH_PAD, false);
        right?.SetButtonHighlightVisible(ButtonId.TOUCH_PAD, false);


        if (left != null)
        {
            left.SetButtonHighlightVisible(ButtonId.TRIGGER, false);
        }
        right?.SetButtonHighlightVisible(ButtonId.TRIGGER, false);
    }

    private void UpdateHapticPulse()
    {
        // Frame time is accumulated. At 72 fps, for example, about 144 frames pass between pulses.
        this.pulseTime += Time.deltaTime;

        if (this.pulseTime >= PersonalOfficeSurvivalGuideDevice.pulseTimePeriod)
        {
            this.pulseTime = 0.0f;

            // haptic pulse
            VRSystem.instance.LeftControllerManager?.HapticPulse(PersonalOfficeSurvivalGuideDevice.pulseKeepTime);
            VRSystem.instance.RightControllerManager?.HapticPulse(PersonalOfficeSurvivalGuideDevice.pulseKeepTime);
        }
    }

    // Tutorial status method
    private void StartControllerPulse()
    {
        // Zeroing the timer means the first pulse comes a full pulseTimePeriod after the start.
        this.pulseTime = 0.0f;
        this.isControllerPules = true;
    }

    private void StopControllerPulse()
    {
        this.isControllerPules = false;
        this.pulseTime = 0.0f;
    }
}
