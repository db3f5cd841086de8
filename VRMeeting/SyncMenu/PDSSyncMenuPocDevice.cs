/*
 * Shows and hides a floating sync menu in front of the headset, triggered by the app menu button
 * on either controller, by a hand gesture, or by open and close events on the EventBus. Button
 * presses go through per-hand double-click detection: Update lets a lone click ripen into an
 * open/close toggle after the click window, while a second click inside the window reselects that
 * hand's current or previous tool. The menu prefab is created once in Awake and parked far below
 * the scene, so opening normally just moves, activates and scales it. The isOpen flag is shared by
 * every path, so each path guards on it.
 */
using System;
using CommonComponent;
using UnityEngine;
using VRMeeting;
using VRMeeting.Commands;
using VRMeeting.Events.SyncMenu;
using VRMeeting.SyncMenu;
using VRMeeting.SyncMenu.Tool;

namespace VRMeeting.SyncMenu
{
    public class PDSSyncMenuPocDevice : MonoBehaviour
    {
        /// <summary>
        /// Static, so one value is shared by every instance; Awake resets the two wait flags below
        /// but leaves this one as it is.
        /// </summary>
        public static bool AutoHideSyncMenu = true;
        public static bool WaitLeftWedgeToHideSyncMenu = false;
        public static bool WaitRightWedgeToHideSyncMenu = false;
        
        [SerializeField] private GameObject syncMenuPrefab;
        [SerializeField] private GameObject optionButtonPrefab;
        /// <summary>
        /// radius and degree place the menu on a line tilted down from the head, and menuScale is
        /// reapplied on every open.
        /// </summary>
        [SerializeField] private float radius = 0.68f, degree = 30f, menuScale = 1.4f;

        private VRMeeting.Commands.OpenCloseSyncMenuCommand syncMenuCommand;
        private HandTrackingOpenCloseSyncMenuCommand handGestureCommand;

        /// <summary>
        /// Created once in Awake and reused; while closed it sits at y = -10000 rather than being
        /// destroyed.
        /// </summary>
        private GameObject syncMenuObject;
        private bool isOpen;

        private GameObject leftOptionButtonObject;
        private GameObject rightOptionButtonObject;

        // Used in check double click
        private float doubleClickTimePeriod = 0.4f;
        /// <summary>
        /// Per-hand pending-click state: the flag marks a first click waiting for a possible
        /// second, and the timer counts how long it has waited.
        /// </summary>
        private float currentTimeAfterFirstRightHandClick = 0;
        private float currentTimeAfterFirstLeftHandClick = 0;
        private bool firstRightHandClick = false;
        private bool firstLeftHandClick = false;

        /// <summary>
        /// Taken from the menu object on each successful open, so it stays null until the first
        /// open that the lock does not refuse.
        /// </summary>
        private PDSSyncMenuController syncMenuController;

        /// <summary>
        /// The tool-selection fields are static and would otherwise keep their values from an
        /// earlier scene, so they are cleared before any click can read them.
        /// </summary>
        private void Awake()
        {
            // Reset all variables
            PDSIToolButtonMenuController.leftPreviousToolMenuController = null;
            PDSIToolButtonMenuController.rightPreviousToolMenuController = null;
            PDSIToolButtonMenuController.leftSelectedToolMenuController = null;
            PDSIToolButtonMenuController.rightSelectedToolMenuController = null;
            PDSIToolButtonMenuController.leftSelectedToolMenuControllerType = null;
            PDSIToolButtonMenuController.rightSelectedToolMenuControllerType = null;

            WaitLeftWedgeToHideSyncMenu = false;
            WaitRightWedgeToHideSyncMenu = false;
            
            // Built here, before OnEnable runs, so that OnEnable and OnDisable register and
            // unregister this same instance; every button press is routed into the double-click
            // check rather than straight to the menu.
            syncMenuCommand = new VRMeeting.Commands.OpenCloseSyncMenuCommand();
            syncMenuCommand.CurrentTriggerHand = Command.TriggerHand.Either;
            syncMenuCommand.OpenCloseSyncMenuCommandCallback += CheckClickOrDoubleClick;

            // Prepare syncMenu obj
            syncMenuObject = Instantiate(syncMenuPrefab, new Vector3(0, -10000, 0), Quaternion.identity);
            syncMenuObject.SetActive(false);
        }
        
        private void OnEnable()
        {
            EventBus.StartListeningEvent<PDSOpenSyncMenuEvent>(OnRequestOpenSyncMenu);
            EventBus.StartListeningEvent<PDSCloseSyncMenuEvent>(OnRequestCloseSyncMenu);

            // UI
            VRMeetingControllerHotKeyManager.instance.RegisterAppMenuButtonCommand(syncMenuCommand, Command.TriggerHand.Either);
            
            // A fresh gesture command is built on every enable, and OnDisable unregisters
            // whichever one was built last.
            RegisterOpenCloseSyncMenuGesture();
        }
        
        private void OnDisable()
        {
            EventBus.StopListeningEvent<PDSOpenSyncMenuEvent>(OnRequestOpenSyncMenu);
            EventBus.StopListeningEvent<PDSCloseSyncMenuEvent>(OnRequestCloseSyncMenu);

            // UI
            VRMeetingControllerHotKeyManager.instance.UnregisterAppMenuButtonCommand(syncMenuCommand, Command.TriggerHand.Either);

            UnregisterOpenCloseSyncMenuGesture();
        }

        /// <summary>
        /// Trace: a right click at t = 0 sets the flag, each frame adds deltaTime, and once the
        /// total reaches 0.4 s the flag and timer reset and the menu toggles; a second click before
        /// then clears the flag, so this branch never fires for that pair.
        /// </summary>
        private void Update()
        {
            // A single click opens or closes the sync menu once the double click period has passed
            if (firstRightHandClick)
            {
                currentTimeAfterFirstRightHandClick += Time.deltaTime;
                
                if (currentTimeAfterFirstRightHandClick >= doubleClickTimePeriod)
                {
                    firstRightHandClick = false;
                    currentTimeAfterFirstRightHandClick = 0;
                    OpenCloseSyncMenu(Hand.RIGHT);
                }
            }
            else
            {
                // With no pending click the timer is held at zero, so the next first click always
                // starts a full window.
                currentTimeAfterFirstRightHandClick = 0;
            }

            if (firstLeftHandClick)
            {
                currentTimeAfterFirstLeftHandClick += Time.deltaTime;
                
                if (currentTimeAfterFirstLeftHandClick >= doubleClickTimePeriod)
                {
                    firstLeftHandClick = false;
                    currentTimeAfterFirstLeftHandClick = 0;
                    OpenCloseSyncMenu(Hand.LEFT);
                }
            }
            else
            {
                currentTimeAfterFirstLeftHandClick = 0;
            }
        }

        /// <summary>
        /// The first click only marks the hand as pending and lets Update decide later; the second
        /// click inside the window consumes the pending flag, so the menu toggle is skipped for
        /// that pair.
        /// </summary>
        private void CheckClickOrDoubleClick(Hand handId)
        {
            switch (handId)
            {
                case Hand.LEFT:
                {
                    // Double click detection
                    if (!firstLeftHandClick)
                    {
                        firstLeftHandClick = true;
                        firstRightHandClick = false; // Make sure right hand's click will not trigger if left hand double click
                    }
                    else
                    {
                        firstLeftHandClick = false;
                        // A double click never opens or closes the menu; it only acts on that
                        // hand's tools.
                        CloseToolOrReopenPreviousTool(Hand.LEFT);
                    }
                    
                    break;
                }

                case Hand.RIGHT:
                {
                    // Double click detection
                    if (!firstRightHandClick)
                    {
                        firstLeftHandClick = false; // Make sure left hand's click will not trigger if right hand double click
                        firstRightHandClick = true;
                    }
                    else
                    {
                        firstRightHandClick = false;
                        CloseToolOrReopenPreviousTool(Hand.RIGHT);
                    }
                    
                    break;
                }
                
                default:
                    break;
            }
        }

        /// <summary>
        /// Ignores the request when the menu is already open, so repeated open events don't restart
        /// its placement or animation.
        /// </summary>
        private void OnRequestOpenSyncMenu(PDSOpenSyncMenuEvent theEvent)
        {
            if (!isOpen)
            {
                OpenSyncMenu(theEvent.handId);
            }
        }

        private void OnRequestCloseSyncMenu(PDSCloseSyncMenuEvent theEvent)
        {
            if (isOpen)
            {
                CloseSyncMenu();
            }
        }

        /// <summary>
        /// Prefers the hand's currently selected tool and falls back to the previous one only when
        /// nothing is selected; a prohibited controller is skipped without trying the other one,
        /// and the shared static fields decide which tool is called.
        /// </summary>
        private void CloseToolOrReopenPreviousTool(Hand handId)
        {
            switch (handId)
            {
                case Hand.LEFT:
                {
                    if (PDSIToolButtonMenuController.leftSelectedToolMenuController != null)
                    {
                        if (!PDSIToolButtonMenuController.leftSelectedToolMenuController.IsProhibited)
                        {
                            PDSIToolButtonMenuController.leftSelectedToolMenuController.SelectOnTool(handId);
                        }
                    }
                    else if(PDSIToolButtonMenuController.leftPreviousToolMenuController != null)
                    {
                        if (!PDSIToolButtonMenuController.leftPreviousToolMenuController.IsProhibited)
                        {
                            PDSIToolButtonMenuController.leftPreviousToolMenuController.SelectOnTool(handId);
                        }
                    }
                    
                    break;
                }

                case Hand.RIGHT:
                {
                    if (PDSIToolButtonMenuController.rightSelectedToolMenuController != null)
                    {
                        if (!PDSIToolButtonMenuController.rightSelectedToolMenuController.IsProhibited)
                        {
                            PDSIToolButtonMenuController.rightSelectedToolMenuController.SelectOnTool(handId);
                        }
                    }
                    else if(PDSIToolButtonMenuController.rightPreviousToolMenuController != null)
                    {
                        if (!PDSIToolButtonMenuController.rightPreviousToolMenuController.IsProhibited)
                        {
                            PDSIToolButtonMenuController.rightPreviousToolMenuController.SelectOnTool(handId);
                        }
                    }

                    break;
                }
                
                default:
                    break;
            }
        }

        /// <summary>
        /// Creates at most one floating option button per hand; later calls find the stored object
        /// and do nothing, and nothing here destroys it.
        /// </summary>
        private void CreateFloatingOptionButton(Hand handId)
        {
            switch (handId)
            {
                case Hand.LEFT:
                {
                    if (leftOptionButtonObject == null)
                    {
                        leftOptionButtonObject = Instantiate(optionButtonPrefab, Vector3.zero, Quaternion.identity);
                        leftOptionButtonObject.GetComponent<PDSFloatingOptionButtonController>().HoldingHand =
                            Hand.LEFT;
                    }
                    
                    break;
                }

                case Hand.RIGHT:
                {
                    if (rightOptionButtonObject == null)
                    {
                        rightOptionButtonObject = Instantiate(optionButtonPrefab, Vector3.zero, Quaternion.identity);
                        rightOptionButtonObject.GetComponent<PDSFloatingOptionButtonController>().HoldingHand =
                            Hand.RIGHT;
                    }
                    
                    break;
                }
            }
        }

        /// <summary>
        /// Shared toggle for the delayed single click and the hand gesture; the gesture path calls
        /// it directly and has no double-click window.
        /// </summary>
        private void OpenCloseSyncMenu(Hand handId)
        {
            if (!isOpen)
            {
                OpenSyncMenu(handId);

                // Each controller is checked on its own, so a floating option button is made only
                // for a hand whose render model is not FocusFinch.
                if (VRSystem.instance.LeftControllerManager.GetRenderModelType() !=
                    VRControllerRenderModelType.FocusFinch)
                {
                    CreateFloatingOptionButton(Hand.LEFT);
                }

                if (VRSystem.instance.RightControllerManager.GetRenderModelType() !=
                    VRControllerRenderModelType.FocusFinch)
                {
                    CreateFloatingOptionButton(Hand.RIGHT);
                }

                // The null check covers the case where OpenSyncMenu returned early because of the
                // lock before any controller was found.
                if (syncMenuController != null && syncMenuController.useAudio)
                {
                    SingletonScriptableObject<AudioUiController>.Instance.Play(syncMenuController.audioType,
                        AudioUiController.PointerType.Enter);
                }
            }
            else
            {
                // Raised only on this app-menu and gesture path, before the close itself; closes
                // through the EventBus request skip it, so listeners can tell the two apart.
                EventBus.TriggerEvent(new PDSCloseSyncMenuByAppMenuBtnEvent());
                CloseSyncMenu();
                if (syncMenuController.useAudio)
                {
                    SingletonScriptableObject<AudioUiController>.Instance.Play(syncMenuController.audioType,
                        AudioUiController.PointerType.Exit);
                }
            }
        }

        /// <summary>
        /// The lock check comes before isOpen is set, so a refused open leaves the menu closed.
        /// </summary>
        private void OpenSyncMenu(Hand handId)
        {
            // won't open it if SyncMenu is locked 
            if (PersonalOfficeSurvivalGuideDevice.IsLockSyncMenu()) {
                return;
            }

            isOpen = true;

            Vector3 cameraForward = VRSystem.instance.HmdManager.CameraHeadObj.transform.forward;
            // Flattening the forward vector keeps the menu's distance from the head the same
            // whether the user looks up or down; looking straight up or down leaves a zero vector,
            // and the menu then appears directly below the head.
            cameraForward.y = 0f;
            cameraForward.Normalize();

            Vector3 appearPos = Vector3.zero;
            
            // With radius 0.68 and degree 30, x is about 0.589 and y is 0.34, so the menu appears
            // about 0.59 m ahead and 0.34 m below the head.
            float x = radius * Mathf.Cos(degree * Mathf.Deg2Rad);
            float y = radius * Mathf.Sin(degree * Mathf.Deg2Rad);

            appearPos = VRSystem.instance.HmdManager.CameraHeadObj.transform.position + cameraForward * x + new Vector3(0, -y, 0);
            // Keeps the menu at least 0.9 above the rig root: with the head at 1.6 the result 1.26
            // stands, while with the head at 1.1 the result 0.76 is raised to 0.9.
            appearPos.y = Mathf.Max(VRSystem.instance.CameraRigRoot.transform.position.y + 0.9f, appearPos.y );
            
            // Instantiate syncMenu in 3D space
            if (syncMenuObject == null)
            {
                // Covers the case where the parked object has been destroyed since Awake.
                syncMenuObject = Instantiate(syncMenuPrefab, appearPos, Quaternion.identity);
            }
            else
            {
                syncMenuObject.transform.position = appearPos;
                syncMenuObject.SetActive(true);
            }

            syncMenuObject.transform.localScale = Vector3.one * menuScale;
            
            // Request controller's open event
            syncMenuController = syncMenuObject.GetComponent<PDSSyncMenuController>();
            // The completion callback runs once the open finishes, while the opened event below is
            // raised at once and carries the triggering hand.
            syncMenuController.Open(OnSyncMenuOpenCompleted);

            EventBus.TriggerEvent(new PDSSyncMenuIsOpenedEvent(handId));
        }

        private void OnSyncMenuOpenCompleted()
        {
            EventBus.TriggerEvent(new SyncMenuOpenedEvent());
        }

        /// <summary>
        /// isOpen is cleared even when there is no controller to close, so the next toggle will try
        /// to open again.
        /// </summary>
        private void CloseSyncMenu()
        {
            isOpen = false;
            
            if (syncMenuController != null)
            {
                // The close callback parks the object back far below the scene once the close has
                // finished, ready for the next open to move it.
                EventBus.TriggerEvent(new PDSSyncMenuIsClosedEvent());
                
                // Request controller's close event
                syncMenuController.Close(() => syncMenuObject.transform.position = new Vector3(0, -10000, 0));
            }
        }

        private void RegisterOpenCloseSyncMenuGesture()
        {
            // The gesture toggles immediately, with 0.5f passed as given to the command.
            handGestureCommand = new HandTrackingOpenCloseSyncMenuCommand(0.5f, (handId) =>
            {
                OpenCloseSyncMenu(handId);
            });

            // The gesture counts only while the hand faces outward, within the Degree180 limit.
            handGestureCommand.AddOrientCondition(GestureCommand.HandOrientation.Outward,
                GestureCommand.LimitAngle.Degree180, GestureCommand.Condition.Allow);

            VRMeetingControllerHotKeyManager.instance.RegisterHandGestureCommand(handGestureCommand, HandTracking.GestureType.Victory, Command.TriggerHand.Either);
        }

        private void UnregisterOpenCloseSyncMenuGesture()
        {
            VRMeetingControllerHotKeyManager.instance.UnregisterHandGestureCommand(handGestureCommand, HandTracking.GestureType.Victory, Command.TriggerHand.Either);
        }
    }
}
