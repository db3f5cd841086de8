/*
 * Drives the teleporter while no teleport is in progress: it aims a straight laser or a parabolic
 * arc from the active hand, picks a landing point, and asks for a teleport or a 45-degree turn by
 * raising StartTeleportingEvent. Input comes in three ways: callbacks on a TeleportCommand fired
 * by the hotkey manager, the same callbacks handed to the hand-tracking controller, and a
 * per-frame touchpad swipe check run from UpdateState. A show call picks the hand, repeated
 * ray-cast calls update the target, and a teleport or cancel call ends the gesture. The shared
 * flags canTeleport, blockTeleportFunction and the swipe timers link these paths. Each frame also
 * keeps the camera rig on the ground and fades the screen out while the rig is falling or rising.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

using CommonComponent;
using CommonComponent.HandTracking;

using VRMeeting.Commands;
using VRMeeting.Events;
using VRMeeting.Events.UI;
using VRMeeting.Events.TeleportEvents;
using VRMeeting.Events.HostControl;
//using VRMeeting.TransformPose;
//using VRMeeting.Door;
//using HTC.UnityPlugin.Vive;

namespace VRMeeting.Teleport.States
{
    /// <summary>
    /// Every method reaches the Teleporter on the same GameObject through the reference cached in
    /// Awake, so that component must be present.
    /// </summary>
    [RequireComponent(typeof(Teleporter))]
    public class TeleporterIdleState : IState
    {
        private Teleporter teleporter = null;
        
        /// <summary>
        /// The hand and input mode used by the last finished teleport or turn; ShowLaserPointer
        /// compares them with the current ones to decide whether the pointer must be rebuilt on
        /// another hand object.
        /// </summary>
        Hand prevTriggeredHandId = Hand.RIGHT;
        Hand triggeredHandId = Hand.RIGHT;

        /// <summary>
        /// Landing point found by the latest ray cast; DoTeleport sends it only while canTeleport
        /// is true.
        /// </summary>
        Vector3 nextTargetPosition = Vector3.zero;
        /// <summary>
        /// True only while the latest ray cast ended on a TeleportableObject tagged Valid; every
        /// miss or cancel sets it back to false.
        /// </summary>
        bool canTeleport = false;
        /// <summary>
        /// Set after a turn so that later ray casts and visualization calls do nothing; DoTeleport
        /// and OnSwipingEnded clear it, so the press that caused the turn ends without teleporting.
        /// </summary>
        bool blockTeleportFunction = false;

        /// <summary>
        /// Layer mask for both the straight ray and the arc segments, copied from the Teleporter on
        /// every EnterState.
        /// </summary>
        int layerMask;
        int parabolaArcTargetLayerMask;

        /// <summary>
        /// Thin cube used as the straight laser; it is parented to the hand object, and
        /// DestroyLaserPointer sets it back to null so a fresh one can be built.
        /// </summary>
        private GameObject pointer;

        /// <summary>
        /// Landing marker, created from a prefab the first time it is shown and then only switched
        /// on and off.
        /// </summary>
        GameObject teleportHub;
        bool isHandTracking;
        bool isPrevHandTracking;

        /// <summary>
        /// Built once in Awake; its callbacks are wired on EnterState and removed on ExitState,
        /// while its hotkey registration follows OnEnable and OnDisable.
        /// </summary>
        TeleportCommand teleportCommand;

        /*##########################################
         * Parabola
         * #########################################*/
        GameObject parabola;
        /// <summary>
        /// Arc renderer used in parabola mode; its point count is reset on every ray cast and cut
        /// short where the arc lands.
        /// </summary>
        LineRenderer parabolaLine;

        /*##########################################
        * Swiping
        * #########################################*/
        bool leftSwipingWorked = false;
        /// <summary>
        /// A swipe counts only while its flag is still true on release; it is cleared when
        /// SWIPING_TIME_THRESHOLD runs out, and also by any teleport visualization, ray cast or
        /// teleport.
        /// </summary>
        bool rightSwipingWorked = false;
        /// <summary>
        /// Sum of the horizontal-leaning touchpad moves since the touch began, read on release to
        /// choose the turn direction.
        /// </summary>
        Vector2 accumulatedLeftSwipingDelta = Vector2.zero;
        Vector2 accumulatedRightSwipingDelta = Vector2.zero;
        /// <summary>
        /// Touchpad position from the previous frame, used to work out each frame's move.
        /// </summary>
        Vector2 currentLeftSwipingLocation = Vector2.zero;
        Vector2 currentRightSwipingLocation = Vector2.zero;
        enum TouchingHand { NONE, LEFT, RIGHT, BOTH }
        /// <summary>
        /// Which half of the touchpad (or the sign of a swipe) chose the turn: LEFT turns -45
        /// degrees, RIGHT turns +45.
        /// </summary>
        enum TouchingPart { NONE, LEFT, RIGHT }
        /// <summary>
        /// Seconds since the touch began; at SWIPING_TIME_THRESHOLD the swipe stops counting.
        /// </summary>
        float leftSwipingElapse = 0f;
        float rightSwipingElapse = 0f;
        /// <summary>
        /// A touch held for one second or longer is not treated as a swipe.
        /// </summary>
        const float SWIPING_TIME_THRESHOLD = 1f;
        /// <summary>
        /// Set by the screen hover events; while the hand hovers screen content, its swipes do not
        /// turn the user.
        /// </summary>
        bool leftHandHovered = false;
        bool rightHandHovered = false;
        /// <summary>
        /// Set by the joystick ray cast when the stick points into a turn zone; DoTeleport then
        /// turns instead of reporting a failed teleport.
        /// </summary>
        bool doRotationByJoystick = false;
        /// <summary>
        /// Swipes never turn while any UI drag is running.
        /// </summary>
        bool isUIDragged = false;
        /// <summary>
        /// Tracks the fade state last asked for, so SetScreenFadeOut only acts when the state
        /// changes.
        /// </summary>
        bool isFadeOutScreen = false;
        /// <summary>
        /// Durations passed to the screen fader; fade-in back to the scene starts FadeInDelayTime
        /// seconds after the rig settles.
        /// </summary>
        static readonly float FadeOutDuration = 0f;
        static readonly float FadeInDuration = 1f;
        private static readonly float FadeInDelayTime = 0.5f;
        /// <summary>
        /// Pending delayed removal of the fader; kept so a new fall can stop it and keep the
        /// existing fader instead of adding a second one.
        /// </summary>
        IEnumerator removeScreenFaderCoroutine = null;

        /// <summary>
        /// Target under the pointer, kept so hover exit and hover enter fire only when the hovered
        /// target changes and so DoTeleport can notify it.
        /// </summary>
        TeleportableTarget currentTeleportableTarget = null;
        /// <summary>
        /// Reset on EnterState and set again by every visualization start or turn.
        /// </summary>
        TouchingPart currentTouchingPart = TouchingPart.NONE;
        [SerializeField]
        private Color invalidColor = new Color(100f / 255f, 100f / 255f, 100f / 255f, 128f / 256f);
        private Color validColor = Color.cyan;
        /// <summary>
        /// Static, so one material is shared by the arc renderers of all instances and created only
        /// once.
        /// </summary>
        protected static Material sharedMaterial = null;

        /// <summary>
        /// Pose detectors on the controller objects, fetched lazily by DoRayCasting and kept once
        /// found.
        /// </summary>
        TransformPoseDetector rightHandPoseDetector;
        TransformPoseDetector leftHandPoseDetector;

        /// <summary>
        /// When the active hand's detector reports this pose, the ray cast still runs but the
        /// pointer is kept hidden and its invalid-state updates are skipped.
        /// </summary>
        const string micPose = "MicPose";

        private void Awake()
        {
            // Cached once here; Unity calls Awake before OnEnable, so the command below exists
            // before OnEnable registers it.
            this.teleporter = this.GetComponent<Teleporter>();

            // Either hand may trigger the command; the hand that actually fired it reaches
            // ShowTeleportVisualization as its argument.
            this.teleportCommand = new TeleportCommand(VRMeetingControllerModelManager.instance.GetDominantHandControllerRenderType());
            this.teleportCommand.CurrentTriggerHand = Command.TriggerHand.Either;

            // The shader lookup happens only for the first instance; later instances reuse the
            // static material.
            if (sharedMaterial == null)
            {
                sharedMaterial = new Material(Shader.Find("UI/Unlit/Text"));
            }
        }

        /// <summary>
        /// Wires this state's handlers to the command and to the hand-tracking controller, and
        /// resets the target state so nothing from an earlier visit can be teleported to.
        /// </summary>
        public override void EnterState()
        {
            // register teleport command to Command Processor
            this.teleportCommand.ShowTeleportVisualizationCallback += this.ShowTeleportVisualization;
            this.teleportCommand.RayCastCallback += this.DoRayCasting;
            this.teleportCommand.DoTeleportCallback += this.DoTeleport;

            Debug.Log("[TeleporterIdleState][EnterState] Registered teleport command");

            // Clearing these stops a release just after entering from sending a target found
            // during an earlier visit.
            this.canTeleport = false;
            this.nextTargetPosition = Vector3.zero;

            // Read on every entry so a mask changed on the Teleporter takes effect the next time
            // this state is entered.
            this.layerMask = this.teleporter.TargetRaycastLayerMask;
            this.parabolaArcTargetLayerMask = 1 << LayerMask.NameToLayer("ParabolaArcTarget");
            currentTouchingPart = TouchingPart.NONE;

            // The hand-tracking path gets the same show, ray-cast and teleport handlers plus hide
            // and cancel, so pinch gestures share all the logic below.
            teleporter.HandTrackingTeleportController.OnEnterTeleporterIdleState(
                this.ShowTeleportVisualization,
                this.DoRayCasting,
                this.DoTeleport,
                this.HideTeleportVisualization,
                this.CancelTeleport);
        }

        /// <summary>
        /// Undoes EnterState in reverse and destroys the pointer and hub, so no visuals stay behind
        /// when another state takes over.
        /// </summary>
        public override void ExitState()
        {
            // unregister teleport command from Command Processor
            this.teleportCommand.ShowTeleportVisualizationCallback -= this.ShowTeleportVisualization;
            this.teleportCommand.RayCastCallback -= this.DoRayCasting;
            this.teleportCommand.DoTeleportCallback -= this.DoTeleport;

            Debug.Log("[TeleporterIdleState][ExitState] Unregistered teleport command");

            DestroyLaserPointer();
            HideTeleportHub();
            // Starts the delayed fade back to the scene if a fall had faded the screen out; with
            // no fade active this does nothing.
            SetScreenFadeOut(false);

            teleporter.HandTrackingTeleportController.OnExitTeleporterIdleState();
        }

        /// <summary>
        /// Runs once per frame while this state is active; it polls the touchpad for swipes, then
        /// snaps the camera rig to the ground.
        /// </summary>
        public override void UpdateState()
        {
            UpdateSwiping();
            teleporter.CameraRigPosAdjuster.UpdateCameraRigPositionToGround();
            // Passed straight through; SetScreenFadeOut reacts only when the falling or rising
            // state flips.
            SetScreenFadeOut(teleporter.CameraRigPosAdjuster.IsFallingOrAscending);
        }

        /// <summary>
        /// Joystick controllers fire the command on touch, other controllers on a full press;
        /// OnDisable must pick the same branch so the matching registration is removed.
        /// </summary>
        private void OnEnable()
        {
            if (ControllerInfoUtils.IsJoystickTypeController())
            {
                VRMeetingControllerHotKeyManager.instance.RegisterTouchPadWholeButtonTouchCommand(this.teleportCommand, Command.TriggerHand.Either);
            }
            else
            {
                VRMeetingControllerHotKeyManager.instance.RegisterTouchPadWholeButtonPressCommand(this.teleportCommand, Command.TriggerHand.Either);
            }
            // These subscriptions must match the unsubscriptions in OnDisable one for one.
            EventBus.StartListeningEvent<ScreenContentInteractableHoverStartEvent>(this.OnBigScreenHoverStarted);
            EventBus.StartListeningEvent<ScreenContentInteractableHoverEndEvent>(this.OnBigScreenHoverEnded);
            EventBus.StartListeningEvent<UiStartDragEvent>(this.OnUiStartDragged);
            EventBus.StartListeningEvent<UiStopDragEvent>(this.OnUiStopDragged);
            EventBus.StartListeningEvent<HostControlBeRequestedToGroupTeleportEvent>(this.OnHostControlBeRequestedToGroupTeleportEvent);
        }

        private void OnDisable()
        {
            if (ControllerInfoUtils.IsJoystickTypeController())
            {
                VRMeetingControllerHotKeyManager.instance.UnregisterTouchPadWholeButtonTouchCommand(this.teleportCommand, Command.TriggerHand.Either);
            }
            else
            {
                VRMeetingControllerHotKeyManager.instance.UnregisterTouchPadWholeButtonPressCommand(this.teleportCommand, Command.TriggerHand.Either);
            }
            EventBus.StopListeningEvent<ScreenContentInteractableHoverStartEvent>(this.OnBigScreenHoverStarted);
            EventBus.StopListeningEvent<ScreenContentInteractableHoverEndEvent>(this.OnBigScreenHoverEnded);
            EventBus.StopListeningEvent<UiStartDragEvent>(this.OnUiStartDragged);
            EventBus.StopListeningEvent<UiStopDragEvent>(this.OnUiStopDragged);
            EventBus.StopListeningEvent<HostControlBeRequestedToGroupTeleportEvent>(this.OnHostControlBeRequestedToGroupTeleportEvent);
        }

        /// <summary>
        /// Any hand other than LEFT is treated as the right hand.
        /// </summary>
        private void OnBigScreenHoverStarted(ScreenContentInteractableHoverStartEvent evt)
        {
            if (Hand.LEFT == evt.hand)
            {
                leftHandHovered = true;
            }
            else
            {
                rightHandHovered = true;
            }
        }

        private void OnBigScreenHoverEnded(ScreenContentInteractableHoverEndEvent evt)
        {
            if (Hand.LEFT == evt.hand)
            {
                leftHandHovered = false;
            }
            else
            {
                rightHandHovered = false;
            }
        }

        /// <summary>
        /// Raised by UI drags; while one is running, OnSwipingEnded never turns the user.
        /// </summary>
        private void OnUiStartDragged(UiStartDragEvent evt)
        {
            isUIDragged = true;
        }

        private void OnUiStopDragged(UiStopDragEvent evt)
        {
            isUIDragged = false;
        }
        /// <summary>
        /// Host-requested group teleport; it skips the pointer and sends the given pose straight
        /// away, whatever the current aim.
        /// </summary>
        private void OnHostControlBeRequestedToGroupTeleportEvent(HostControlBeRequestedToGroupTeleportEvent inEvent)
        {
            Debug.Log("[TeleporterIdleState][OnHostControlBeRequestedToGroupTeleportEvent] try to teleport to pos : (" + inEvent.posX + ", " + inEvent.posY + ", " + inEvent.posZ + ")");
            Debug.Log("[TeleporterIdleState][OnHostControlBeRequestedToGroupTeleportEvent] try to teleport to rot : (" + inEvent.rotX + ", " + inEvent.rotY + ", " + inEvent.rotZ + ")");
            // The host's target is always treated as valid, with no ray cast check.
            bool isValidTarget = true;
            Vector3 targetPosition = new Vector3(inEvent.posX, inEvent.posY, inEvent.posZ);
            // Turns the Euler angles into a facing by rotating world forward (+Z); for example a
            // rotation of (0, 90, 0) gives (1, 0, 0).
            Vector3 targetDirection = Quaternion.Euler(inEvent.rotX, inEvent.rotY, inEvent.rotZ) * new Vector3(0, 0, 1);
            EventBus.TriggerEvent(new
                StartTeleportingEvent(targetPosition, targetDirection, isValidTarget, false, 0f));
        }
        /// <summary>
        /// Expires each swipe after SWIPING_TIME_THRESHOLD, then, for touchpad controllers only,
        /// sends each hand's touch down, hold and release to the swipe handlers.
        /// </summary>
        private void UpdateSwiping()
        {
            // Counts time only while the swipe is still valid; once this flag drops, the release
            // in the same gesture no longer turns.
            if (this.leftSwipingWorked)
            {
                this.leftSwipingElapse += Time.deltaTime;
                if (this.leftSwipingElapse >= SWIPING_TIME_THRESHOLD)
                {
                    this.leftSwipingWorked = false;
                }
            }
            if (this.rightSwipingWorked)
            {
                this.rightSwipingElapse += Time.deltaTime;
                if (this.rightSwipingElapse >= SWIPING_TIME_THRESHOLD)
                {
                    this.rightSwipingWorked = false;
                }
            }

            if (VRSystem.instance != null && VRSystem.instance.Input != null)
            {
                // Joystick controllers turn through the DoRayCasting and DoTeleport path instead,
                // so swipes are ignored for them, although the timers above still run.
                if (ControllerInfoUtils.IsJoystickTypeController())
                {
                    return;
                }

                // Down is handled before hold and hold before release, so a touch that starts this
                // frame begins its sum from the current position.
                if (VRSystem.instance.Input.GetTouchDown(ButtonId.TOUCH_PAD, Hand.LEFT))
                {
                    this.OnSwipingStarted(Hand.LEFT);
                }
                if (VRSystem.instance.Input.GetTouchDown(ButtonId.TOUCH_PAD, Hand.RIGHT))
                {
                    this.OnSwipingStarted(Hand.RIGHT);
                }

                if (VRSystem.instance.Input.GetTouch(ButtonId.TOUCH_PAD, Hand.LEFT))
                {
                    this.OnSwiping(Hand.LEFT);
                }
                if (VRSystem.instance.Input.GetTouch(ButtonId.TOUCH_PAD, Hand.RIGHT))
                {
                    this.OnSwiping(Hand.RIGHT);
                }

                if (VRSystem.instance.Input.GetTouchUp(ButtonId.TOUCH_PAD, Hand.LEFT))
                {
                    this.OnSwipingEnded(Hand.LEFT);
                }
                if (VRSystem.instance.Input.GetTouchUp(ButtonId.TOUCH_PAD, Hand.RIGHT))
                {
                    this.OnSwipingEnded(Hand.RIGHT);
                }
            }
        }
        /// <summary>
        /// Starts a fresh swipe for the given hand: the timer and sum go back to zero and the start
        /// position is taken from the touchpad.
        /// </summary>
        private void OnSwipingStarted(Hand handId)
        {
            if (Hand.LEFT == handId)
            {
                this.leftSwipingWorked = true;
                this.leftSwipingElapse = 0f;
                this.accumulatedLeftSwipingDelta = Vector2.zero;
                // Saving the start point means the first OnSwiping move is measured from here, not
                // from an old position.
                this.currentLeftSwipingLocation = VRSystem.instance.Input.GetTouchPadAxisWithoutPressCheck(handId);
            }
            if (Hand.RIGHT == handId)
            {
                this.rightSwipingWorked = true;
                this.rightSwipingElapse = 0f;
                this.accumulatedRightSwipingDelta = Vector2.zero;
                this.currentRightSwipingLocation = VRSystem.instance.Input.GetTouchPadAxisWithoutPressCheck(handId);
            }
        }

        /// <summary>
        /// Adds this frame's move to the hand's sum only when it is more horizontal than vertical,
        /// so vertical moves never feed the turn.
        /// </summary>
        private void OnSwiping(Hand handId)
        {
            Vector2 swipingLocation = VRSystem.instance.Input.GetTouchPadAxisWithoutPressCheck(handId);
            if (Hand.LEFT == handId)
            {
                Vector2 swipingDelta = swipingLocation - currentLeftSwipingLocation;
                // Example: a move of (0.3, -0.1) is added, while (0.05, 0.2) is skipped; the
                // position is updated either way.
                if (Mathf.Abs(swipingDelta.x) > Mathf.Abs(swipingDelta.y))
                {
                    accumulatedLeftSwipingDelta = accumulatedLeftSwipingDelta + swipingDelta;
                }
                // Updated even when the move is skipped, so each move is measured from the
                // previous frame only.
                currentLeftSwipingLocation = swipingLocation;
            }
            if (Hand.RIGHT == handId)
            {
                Vector2 swipingDelta = swipingLocation - currentRightSwipingLocation;
                if (Mathf.Abs(swipingDelta.x) > Mathf.Abs(swipingDelta.y))
                {
                    accumulatedRightSwipingDelta = accumulatedRightSwipingDelta + swipingDelta;
                }
                currentRightSwipingLocation = swipingLocation;
            }
        }

        /// <summary>
        /// Creates the hub once from the shared prefab and then only activates it; it is never
        /// reparented.
        /// </summary>
        private void ShowTeleportHub()
        {
            // Also true after the hub was destroyed, in which case a new one is made.
            if (teleportHub == null)
            {
                var prefab = VRMeetingPrefabManager.instance.CommonPrefab.MenuPrefabsCategory.teleportHubPrefab;
                teleportHub = Object.Instantiate(prefab);
            }

            if (teleportHub.activeSelf == false)
            {
                teleportHub.SetActive(true);
            }
        }

        /// <summary>
        /// Moves the hub to the landing point and makes sure it is visible.
        /// </summary>
        private void SetTeleportHubPosition(Vector3 position)
        {
            // Uses Unity's object-to-bool conversion, so a hub that was destroyed also counts as
            // missing and is left alone.
            if (teleportHub == false)
            {
                return;
            }

            if (teleportHub.activeSelf == false)
            {
                this.ShowTeleportHub();
            }
            teleportHub.transform.position = position;
        }

        /// <summary>
        /// Deactivates the hub without destroying it, so the next show reuses it.
        /// </summary>
        private void HideTeleportHub()
        {
            if (teleportHub == false)
            {
                return;
            }

            if (teleportHub.activeSelf == true)
            {
                teleportHub.SetActive(false);
            }
        }
        /// <summary>
        /// Starts a teleport gesture for the given hand: it cancels any swipe, records the hand and
        /// input mode for the later ray casts, and picks the touchpad half used if this press
        /// turns.
        /// </summary>
        private void ShowTeleportVisualization(Hand handId, bool isHandTracking)
        {
            // A press and a swipe share the touchpad, so starting a teleport stops the swipe from
            // also turning on release.
            this.leftSwipingWorked = false;
            this.rightSwipingWorked = false;

            // Right after a turn, a new visualization is ignored until DoTeleport or a swipe
            // release clears the block.
            if (this.blockTeleportFunction == true)
            {
                return;
            }

            // All later ray casts and pointer placement use this hand until the next visualization
            // call.
            this.triggeredHandId = handId;

            EventBus.TriggerEvent(new StartSearchingTeleportingPointEvent());

            if (VRSystem.instance != null && VRSystem.instance.Input != null)
            {
                Vector2 touchPosition = VRSystem.instance.Input.GetTouchPadAxisWithoutPressCheck(handId);
                // The sign of the touchpad x picks the half; exactly 0 counts as LEFT.
                currentTouchingPart = (touchPosition.x > 0f) ? TouchingPart.RIGHT : TouchingPart.LEFT;
            }

            // Saved for GetControllerobject, which picks the tracked hand's ray object instead of
            // the controller when this is true.
            this.isHandTracking = isHandTracking;
        }

        /// <summary>
        /// Hides the visuals without sending stop or teleport events; used by the hand-tracking
        /// controller.
        /// </summary>
        private void HideTeleportVisualization()
        {
            this.HideLaserPointer();
            this.HideTeleportHub();
        }

        /// <summary>
        /// Clears the target first so the DoTeleport call below ends the gesture without moving the
        /// user.
        /// </summary>
        private void CancelTeleport()
        {
            this.canTeleport = false;
            this.DoTeleport();
        }

        /// <summary>
        /// Ends a teleport gesture: it hides the visuals, stops the point search, then teleports to
        /// the last valid target, turns if the joystick was in a turn zone, or reports that
        /// teleporting failed.
        /// </summary>
        private void DoTeleport()
        {
            // Releasing always ends any swipe so the same touch cannot turn again on touch up.
            this.leftSwipingWorked = false;
            this.rightSwipingWorked = false;

            // The release that follows a turn only clears the block and does nothing else, so a
            // turn is never followed by a teleport.
            if (this.blockTeleportFunction == true)
            {
                this.blockTeleportFunction = false;
                return;
            }

            this.HideLaserPointer();
            this.HideTeleportHub();

            EventBus.TriggerEvent(new StopSearchingTeleportingPointEvent());

            // Hover exit is sent to the target before the teleport event, so it always leaves
            // hover state whether or not the user moves.
            if (this.currentTeleportableTarget != null)
            {
                this.currentTeleportableTarget.OnHoverExitThisTarget();
            }

            // A zero direction and 0 angle are sent for a plain teleport; DoRotation sends the
            // same event with its fourth argument true and ±45.
            if (this.canTeleport == true)
            {
                EventBus.TriggerEvent(new
                    StartTeleportingEvent(this.nextTargetPosition, Vector3.zero, false, false, 0f));
                    if (this.currentTeleportableTarget != null)
                    {
                        this.currentTeleportableTarget.OnTeleportingToThisTarget();
                    }
            }
            else
            {
                // Set by the last joystick ray cast; it turns the user toward the side of the
                // stick instead of reporting a failed teleport.
                if (doRotationByJoystick == true)
                {
                    this.DoRotation(this.triggeredHandId, true, 0f);
                }
                else
                {
                    EventBus.TriggerEvent(new TutorialCannotTeleportEvent());
                }
            }

            // The prev values are updated only here and in DoRotation, so the pointer is rebuilt
            // only when a later gesture uses a different hand or input mode.
            this.currentTeleportableTarget = null;
            prevTriggeredHandId = triggeredHandId;
            isPrevHandTracking = isHandTracking;
        }
        /// <summary>
        /// Turns the user 45 degrees to one side through StartTeleportingEvent; the side comes from
        /// the live touchpad x when needCalculateDelta is true, or from the sign of delta
        /// otherwise.
        /// </summary>
        private void DoRotation(Hand handId, bool needCalculateDelta, float delta)
        {
            // While teleport and turning are locked, nothing changes, not even the joystick flag.
            if (PersonalOfficeSurvivalGuideDevice.IsLockTeleportTurn() == true)
            {
                return;
            }
            this.triggeredHandId = handId;
            // Cleared here so the DoTeleport that follows a joystick turn does not turn a second
            // time.
            this.doRotationByJoystick = false;

            // If the input system is missing when the live position is needed, the turn is dropped
            // before any visuals or events change.
            if (true == needCalculateDelta)
            {
                if (VRSystem.instance != null && VRSystem.instance.Input != null)
                {
                    Vector2 touchPosition = VRSystem.instance.Input.GetTouchPadAxisWithoutPressCheck(handId);
                    currentTouchingPart = (touchPosition.x > 0f) ? TouchingPart.RIGHT : TouchingPart.LEFT;
                }
                else
                {
                    return;
                }
            }
            else
            {
                // Example: a swipe with summed x of 0.5 picks RIGHT and so +45 degrees; a summed x
                // of 0 picks LEFT.
                currentTouchingPart = (delta > 0f) ? TouchingPart.RIGHT : TouchingPart.LEFT;
            }

            this.HideLaserPointer();
            this.HideTeleportHub();

            EventBus.TriggerEvent(new StopSearchingTeleportingPointEvent());
            // The current target is discarded so a later DoTeleport cannot also teleport.
            this.canTeleport = false;

            // Blocks ray casts and visualization until the press or swipe that caused the turn is
            // released.
            this.blockTeleportFunction = true;
            EventBus.TriggerEvent(new
                StartTeleportingEvent(this.nextTargetPosition, Vector3.zero, false, true,
                currentTouchingPart == TouchingPart.LEFT ? -45f : 45f));
            // Stored like in DoTeleport so a hand or mode change rebuilds the pointer next time.
            prevTriggeredHandId = triggeredHandId;
            isPrevHandTracking = isHandTracking;
        }
        /// <summary>
        /// On touch release, turns if the swipe is still inside its one-second window, its summed
        /// move reaches 0.5, the hand is not hovering screen content, and no UI drag is running.
        /// </summary>
        private void OnSwipingEnded(Hand handId)
        {
            if (Hand.LEFT == handId)
            {
                // Example: moves of (0.2, 0.05) and (0.3, -0.1) sum to (0.5, -0.05) with magnitude
                // about 0.502, so the user turns +45 degrees.
                if (this.leftSwipingWorked == true &&
                    (this.accumulatedLeftSwipingDelta.magnitude >= 0.5f) &&
                    (this.leftHandHovered == false) &&
                    (this.isUIDragged == false))
                {
                    // The hand passed on is triggeredHandId, the one set by the last visualization
                    // or turn, not the hand that swiped.
                    this.DoRotation(this.triggeredHandId, false, this.accumulatedLeftSwipingDelta.x);
                }
                this.leftSwipingWorked = false;
            }
            if (Hand.RIGHT == handId)
            {
                if (this.rightSwipingWorked == true &&
                    this.accumulatedRightSwipingDelta.magnitude >= 0.5f &&
                    this.rightHandHovered == false &&
                    (this.isUIDragged == false))
                {
                    this.DoRotation(this.triggeredHandId, false, this.accumulatedRightSwipingDelta.x);
                }
                this.rightSwipingWorked = false;
            }
            // Clears the block for both hands, so a turn made by a swipe never blocks the next
            // press.
            this.blockTeleportFunction = false;
        }
        /// <summary>
        /// Returns the object the ray starts from: the tracked hand's ray object in hand-tracking
        /// mode, otherwise the controller object; any other hand value gives null.
        /// </summary>
        private GameObject GetControllerobject(Hand handId)
        {
            GameObject handObj = null;
            if (isHandTracking)
            {
                if (Hand.LEFT == handId)
                {
                    handObj = HandTrackingSystem.instance.LeftHandManager.HandRayObj;
                }
                else if (Hand.RIGHT == handId)
                {
                    handObj = HandTrackingSystem.instance.RightHandManager.HandRayObj;
                }
            }
            else
            {
                if (Hand.LEFT == handId)
                {
                    handObj = VRSystem.instance.LeftControllerManager.ControllerObj;
                }
                else if (Hand.RIGHT == handId)
                {
                    handObj = VRSystem.instance.RightControllerManager.ControllerObj;
                }
            }
            return handObj;
        }
        /// <summary>
        /// Runs on every ray-cast callback while the button is held: it checks the joystick zones,
        /// aims from the active hand, and either casts a straight ray or walks an arc, setting
        /// canTeleport, nextTargetPosition, the pointer colour and the hub.
        /// </summary>
        private void DoRayCasting()
        {
            // stop swiping
            this.leftSwipingWorked = false;
            this.rightSwipingWorked = false;

            // Both the turn block and the lock stop the cast before anything is drawn, so the
            // pointer stays as it was.
            if (this.blockTeleportFunction == true)
            {
                return;
            }
            if (PersonalOfficeSurvivalGuideDevice.IsLockTeleportTurn() == true)
            {
                return;
            }

            // Joystick zones are checked only for controllers; hand tracking always aims.
            if (!isHandTracking)
            {
                if (ControllerInfoUtils.IsJoystickTypeController())
                {
                    Vector2 joystickPosition = VRSystem.instance.Input.GetTouchPadAxisWithoutPressCheck(triggeredHandId);
                    // The stick length; a stick at rest gives 0, which ends the gesture without a
                    // teleport and without a turn.
                    float division = Mathf.Sqrt((joystickPosition.x * joystickPosition.x) + (joystickPosition.y * joystickPosition.y));
                    if (division < float.Epsilon)
                    {
                        this.canTeleport = false;
                        this.DoTeleport();
                        this.doRotationByJoystick = false;
                        return;
                    }

                    // x of the unit stick direction; dividing here is safe because zero length
                    // returned above.
                    float xNormal = joystickPosition.x / division;
                    // Example: stick (0.9, 0.3) has length about 0.949 and xNormal about 0.949,
                    // above 0.866, so this is a turn zone; stick (0.3, 0.9) gives about 0.316 and
                    // aims normally.
                    doRotationByJoystick = joystickPosition.y < 0f || xNormal < -0.866f || xNormal > 0.866f;
                    // The same test as the line above, so every turn zone ends the gesture at once
                    // through DoTeleport, which then turns because the flag is set.
                    if (!(joystickPosition.y >= 0f) || !(xNormal <= 0.866f) || !(xNormal >= -0.866f))
                    {
                        this.canTeleport = false;
                        this.DoTeleport();
                        return;
                    }
                }
            }

            GameObject handObj = this.GetControllerobject(triggeredHandId);

            // Only the triggering hand's detector is used below; this value is not read.
            var otherHandId = (triggeredHandId == Hand.LEFT ? Hand.RIGHT : Hand.LEFT);

            // Looked up from the controller objects even in hand-tracking mode; stays null while
            // the controller object is missing and is retried on the next cast.
            if (rightHandPoseDetector == null)
            {
                rightHandPoseDetector = VRSystem.instance.RightControllerManager.ControllerObj == null ? null : VRSystem.instance.RightControllerManager.ControllerObj.GetComponent<TransformPoseDetector>();
            }

            if (leftHandPoseDetector == null)
            {
                leftHandPoseDetector = VRSystem.instance.LeftControllerManager.ControllerObj == null ? null : VRSystem.instance.LeftControllerManager.ControllerObj.GetComponent<TransformPoseDetector>();
            }

            TransformPoseDetector handPoseDetector = triggeredHandId == Hand.LEFT ?
                leftHandPoseDetector : rightHandPoseDetector;

            Vector3 startingPosition = handObj.transform.position;
            Vector3 throwDirection = handObj.transform.forward;

            // In the mic pose the pointer is still built or rebuilt for the current hand but left
            // hidden; the invalid branches below skip colour updates in that pose so they do not
            // show it again.
            if (null != handPoseDetector && micPose == handPoseDetector.GetCurrentPose())
            {
                this.ShowLaserPointer();
                this.HideLaserPointer();
            }
            else
            {
                this.ShowLaserPointer();
            }

            RaycastHit raycastHit;

            // Straight mode casts one ray up to 40 units along the hand's forward direction.
            if (!Teleporter.UseParabola)
            {
                if (Physics.Raycast(new Ray(startingPosition, throwDirection), out raycastHit, 40f, this.layerMask))
                {
                    // Only colliders carrying a TeleportableObject can become targets; any other
                    // hit counts as invalid.
                    TeleportableObject teleportableObject = raycastHit.collider.gameObject.GetComponent<TeleportableObject>();
                    var isValidTarget = false;
                    if (teleportableObject != null)
                    {
                        if (teleportableObject is TeleportableTarget)
                        {
                            TeleportableTarget teleportTarget = teleportableObject as TeleportableTarget;
                            // Hover exit and hover enter fire only when the hit target differs
                            // from the stored one, so holding on one target sends a single enter.
                            if (currentTeleportableTarget != null && currentTeleportableTarget != teleportTarget)
                            {
                                currentTeleportableTarget.OnHoverExitThisTarget();
                            }
                            // Hover enter is sent even if the target turns out not to be tagged
                            // Valid.
                            if (currentTeleportableTarget != teleportTarget)
                            {
                                teleportTarget.OnHoverEnterThisTarget();
                            }
                            currentTeleportableTarget = teleportTarget;
                            isValidTarget = true;
                        }
                        else
                        {
                            if (currentTeleportableTarget != null)
                            {
                                currentTeleportableTarget.OnHoverExitThisTarget();
                            }
                            currentTeleportableTarget = null;
                        }
                    }

                    // A hit object counts only when its current tag is Valid; the same object can
                    // switch between valid and invalid from frame to frame.
                    if (teleportableObject != null && teleportableObject.CurrentTeleportingTag == TeleportingTag.Valid)
                    {
                        // A target may name its own landing spot; otherwise the exact ray hit
                        // point is used.
                        this.nextTargetPosition = (isValidTarget && currentTeleportableTarget.UseTeleportTargetPosition)
                            ? currentTeleportableTarget.TeleportTargetPosition
                            : raycastHit.point;
                        this.canTeleport = true;

                        this.UpdateLaserPointerLength(raycastHit.point);
                        this.UpdateLaserPointerColor(validColor);
                        this.ShowTeleportHub();
                        this.SetTeleportHubPosition(nextTargetPosition);
                    }
                    else
                    {
                        // The previous landing point is kept, but canTeleport false stops
                        // DoTeleport from using it.
                        this.canTeleport = false;
                        // With no detector, the null-conditional call gives null, which is not the
                        // mic pose, so the pointer is updated.
                        if (micPose != handPoseDetector?.GetCurrentPose())
                        {
                            this.UpdateLaserPointerLength(raycastHit.point);
                            this.UpdateLaserPointerColor(this.invalidColor);
                        }
                        this.HideTeleportHub();
                    }
                }
                else
                {
                    // A miss stretches the beam to its full 100-unit default length.
                    this.canTeleport = false;
                    if (micPose != handPoseDetector?.GetCurrentPose())
                    {
                        this.UpdateLaserPointerLength(null);
                        this.UpdateLaserPointerColor(this.invalidColor);
                    }
                    this.HideTeleportHub();
                }
            }
            else
            {
                //throwDirection 向量是投出來的方向
                Vector3 gravity = Vector3.zero;
                // Gravity goes up the y axis and is subtracted below, so a positive
                // ParabolaGravity bends the arc down.
                gravity.y = teleporter.ParabolaGravity;

                //draw line
                parabolaLine.positionCount = teleporter.ParabolaLinePosCount;
                float minHeight = startingPosition.y;
                float maxHeight = startingPosition.y;

                // Each point follows start + forward·velocity·t − gravity·t², with t =
                // i·ParabolaDensity; for example with density 0.1, point 10 has t = 1 and sits at
                // start + forward·velocity minus gravity in y.
                for (var i = 0; i < teleporter.ParabolaLinePosCount; ++i)
                {
                    float t = i * teleporter.ParabolaDensity;
                    Vector3 linePos = startingPosition + throwDirection * t * teleporter.ParabolaVelocity - gravity * t * t;
                    minHeight = Mathf.Min(minHeight, linePos.y);
                    maxHeight = Mathf.Max(maxHeight, linePos.y);
                    parabolaLine.SetPosition(i, linePos);
                }

                Vector3 lineEnd = parabolaLine.GetPosition(teleporter.ParabolaLinePosCount - 1);
                Vector3 center = Vector3.zero;
                center.x = (startingPosition.x + lineEnd.x) * 0.5f;
                center.y = (minHeight + maxHeight) * 0.5f;
                center.z = (startingPosition.z + lineEnd.z) * 0.5f;
                Vector3 boxScale = Vector3.zero;
                boxScale.x = 0.1f;
                boxScale.y = (maxHeight - minHeight) * 0.5f;

                boxScale.z = Mathf.Abs(Vector3.Distance(Vector3.ProjectOnPlane(startingPosition, Vector3.up), Vector3.ProjectOnPlane(lineEnd, Vector3.up)) * 0.5f);
                // Every arc segment that crosses a TeleportInteractable collider with a
                // CampusDoorAnimationHandler tells that door it is pointed at, once per crossing
                // segment.
                for (var i = 1; i < teleporter.ParabolaLinePosCount; ++i)
                {
                    Vector3 point = parabolaLine.GetPosition(i);
                    RaycastHit ParabolaHit;
                    if (Physics.Linecast(parabolaLine.GetPosition(i - 1), point, out ParabolaHit, (1 << LayerMask.NameToLayer("TeleportInteractable"))))
                    {
                        CampusDoorAnimationHandler doorObj = ParabolaHit.collider.GetComponent<CampusDoorAnimationHandler>();

                        if (doorObj != null)
                        {
                           doorObj.Pointed();
                        }
                    }
                }

                //detect collider
                this.canTeleport = false;
                // Walks the arc segment by segment; colliders in the mask without a
                // TeleportableObject are passed through, and the first one that has a
                // TeleportableObject ends the arc.
                for (var i = 1; i < teleporter.ParabolaLinePosCount; ++i)
                {
                    Vector3 point = parabolaLine.GetPosition(i);
                    if (Physics.Linecast(parabolaLine.GetPosition(i - 1), point, out raycastHit, this.layerMask))
                    {                        
                        TeleportableObject teleportableObject = raycastHit.collider.GetComponent<TeleportableObject>();
                        var isValidTarget = false;
                        if (teleportableObject != null)
                        {
                            if (teleportableObject is TeleportableTarget)
                            {
                                TeleportableTarget teleportTarget = teleportableObject as TeleportableTarget;
                                if (currentTeleportableTarget != null && currentTeleportableTarget != teleportTarget)
                                {
                                    currentTeleportableTarget.OnHoverExitThisTarget();
                                }
                                if (currentTeleportableTarget != teleportTarget)
                                {
                                    teleportTarget.OnHoverEnterThisTarget();
                                }
                                currentTeleportableTarget = teleportTarget;
                                isValidTarget = true;
                            }
                            else
                            {
                                if (currentTeleportableTarget != null)
                                {
                                    currentTeleportableTarget.OnHoverExitThisTarget();
                                }
                                currentTeleportableTarget = null;
                            }
                        }

                        // A TeleportableObject stops the arc whether or not it is valid, so the
                        // arc never passes through a non-valid target.
                        if (teleportableObject != null)
                        {
                            if (teleportableObject.CurrentTeleportingTag == TeleportingTag.Valid)
                            {
                                this.nextTargetPosition = (isValidTarget && currentTeleportableTarget.UseTeleportTargetPosition)
                                    ? currentTeleportableTarget.TeleportTargetPosition
                                    : raycastHit.point;
                                this.canTeleport = true;
                                this.UpdateLaserPointerColor(this.validColor);
                                this.ShowTeleportHub();
                                this.SetTeleportHubPosition(nextTargetPosition);
                            }
                            // Moves the last kept point onto the hit and drops the rest; for
                            // example a hit on segment 5 leaves 6 points.
                            parabolaLine.SetPosition(i, raycastHit.point);
                            parabolaLine.positionCount = i + 1;
                            break;
                        }
                    }
                }

                // If no segment found a valid target, the arc keeps its full or shortened shape
                // but turns invalid and the hub is hidden.
                if (this.canTeleport != true)
                {
                    if (micPose != handPoseDetector?.GetCurrentPose())
                    {
                        this.UpdateLaserPointerColor(this.invalidColor);
                    }
                    this.HideTeleportHub();
                }
            }
        }

        /// <summary>
        /// Builds the visual for the current mode once: a thin cube parented to the hand object in
        /// straight mode, or a free LineRenderer object in parabola mode; it starts hidden.
        /// </summary>
        private void InitializeLaserPointer(Hand handId)
        {
            if (!Teleporter.UseParabola)
            {
                if (pointer != null)
                {
                    return;
                }
                GameObject obj = GetControllerobject(handId);
                // The cube comes with a BoxCollider, removed below so the beam does not block the
                // rays cast along it.
                pointer = GameObject.CreatePrimitive(PrimitiveType.Cube);
                pointer.transform.parent = obj.transform;
                // A 0.006-wide cube 100 units long, shifted by half its length, so it starts at
                // the hand and reaches 100 units ahead.
                pointer.transform.localScale = new Vector3(006f / 1000, 006f / 1000, 100f);
                pointer.transform.localPosition = new Vector3(0f, 0f, 50f);
                pointer.transform.localRotation = Quaternion.identity;

                BoxCollider collider = pointer.GetComponent<BoxCollider>();
                if (collider)
                {
                    GameObject.Destroy(collider);
                }

                // Each beam gets its own material, so colour changes touch only this pointer.
                Material newMaterial = new Material(Shader.Find("Unlit/Color"));
                newMaterial.SetColor("_Color", this.invalidColor);
                pointer.GetComponent<MeshRenderer>().material = newMaterial;
            }
            else
            {
                if (parabola != null)
                {
                    return;
                }
                // The arc object is not parented; its points are set in world space by
                // DoRayCasting.
                parabola = new GameObject("ParabolaArc");
                parabolaLine = parabola.AddComponent<LineRenderer>();
                parabolaLine.sharedMaterial = sharedMaterial;
                parabolaLine.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                parabolaLine.receiveShadows = false;
                parabolaLine.allowOcclusionWhenDynamic = false;
                parabolaLine.widthMultiplier = 0.01f;
            }
            // Newly built visuals stay hidden until ShowLaserPointer activates them.
            HideLaserPointer();
        }

        /// <summary>
        /// Resizes the straight beam to end at the hit point, or back to the full 100-unit length
        /// when there is no hit; parabola mode is left alone here.
        /// </summary>
        private void UpdateLaserPointerLength(Vector3? hitPosition)
        {
            if (pointer == null)
            {
                return;
            }

            if (!Teleporter.UseParabola)
            {
                Vector3 pointerPos = pointer.transform.parent.transform.position;
                if (hitPosition != null)
                {
                    // Example: a hit 3 units away sets length 3 and centre 1.5, so the beam runs
                    // from the hand to the hit point.
                    float distance = Vector3.Magnitude(hitPosition.Value - pointerPos);
                    pointer.transform.localScale = new Vector3(006f / 1000, 006f / 1000, distance);
                    pointer.transform.localPosition = new Vector3(0f, 0f, distance * 0.5f);
                }
                else
                {
                    pointer.transform.localScale = new Vector3(006f / 1000, 006f / 1000, 100f);
                    pointer.transform.localPosition = new Vector3(0f, 0f, 50f);
                }
            }
        }

        /// <summary>
        /// Colours whichever visual the current mode uses.
        /// </summary>
        private void UpdateLaserPointerColor(Color newColor)
        {
            if (!Teleporter.UseParabola)
            {
                // In straight mode this also activates the beam, so even in the mic pose a valid
                // target shows the pointer.
                ShowLaserPointer();
                if (pointer != null)
                {
                    pointer.GetComponent<MeshRenderer>().material.SetColor("_Color", newColor);
                }
            }
            else
            {
                if (parabolaLine != null)
                {
                    parabolaLine.startColor = newColor;
                    parabolaLine.endColor = newColor;
                }
            }
        }

        /// <summary>
        /// Makes the pointer visible, building it if needed; it is destroyed first when the hand or
        /// input mode differs from the last finished gesture, because the beam is parented to one
        /// hand object.
        /// </summary>
        private void ShowLaserPointer()
        {
            if (prevTriggeredHandId != triggeredHandId || isPrevHandTracking != isHandTracking)
            {
                DestroyLaserPointer();
            }

            // The mode is read from a static Teleporter setting, so both kinds can exist when the
            // mode changes between casts.
            if (!Teleporter.UseParabola)
            {
                if (pointer == null)
                {
                    InitializeLaserPointer(triggeredHandId);
                }
                if (pointer.activeSelf == false)
                {
                    pointer.SetActive(true);
                }
            }
            else
            {
                if (parabola == null)
                {
                    InitializeLaserPointer(triggeredHandId);
                }
                // Null-conditional because the arc may be missing if it has just been destroyed.
                parabola?.SetActive(true);
            }
        }

        /// <summary>
        /// Only deactivates, so the objects and their settings are reused on the next show.
        /// </summary>
        private void HideLaserPointer()
        {
            if (pointer != null)
            {
                pointer.SetActive(false);
            }

            if (parabola != null)
            {
                parabola.SetActive(false);
            }
        }

        /// <summary>
        /// Destroys both visuals so the next show builds them again on the current hand.
        /// </summary>
        private void DestroyLaserPointer()
        {
            if (pointer != null)
            {
                Object.Destroy(pointer);
                pointer = null;
            }

            if (parabola != null)
            {
                // The line reference is cleared with its object so nothing keeps using a destroyed
                // renderer.
                Object.Destroy(parabola);
                parabola = null;
                parabolaLine = null;
            }
        }

        /// <summary>
        /// Only changes state on a transition: turning on adds a fader or cancels a pending
        /// removal, and turning off removes the fader after FadeInDelayTime.
        /// </summary>
        private void SetScreenFadeOut(bool isEnable)
        {
            if (isEnable != isFadeOutScreen)
            {
                if (isEnable == true)
                {
                    // A pending removal means the fader from the last fall is still up, so
                    // stopping the removal keeps it instead of adding a second.
                    if (this.removeScreenFaderCoroutine != null)
                    {
                        this.StopCoroutine(this.removeScreenFaderCoroutine);
                        this.removeScreenFaderCoroutine = null;
                    }
                    else
                    {
                        // The fader is owned by this component; the removal coroutine passes the
                        // same owner.
                        VRMeetingScreenFaderManager.instance.AddScreenFader(this, FadeOutDuration, FadeInDuration, false);
                    }
                }
                else
                {
                    // The fader stays on for the delay; a new fall within that time stops the
                    // removal above.
                    this.removeScreenFaderCoroutine = RemoveScreenFaderCoroutine(FadeInDelayTime);
                    this.StartCoroutine(this.removeScreenFaderCoroutine);
                }
                isFadeOutScreen = isEnable;
            }
        }

        /// <summary>
        /// Waits, then fades back to the scene and clears the handle so the next fall adds a new
        /// fader.
        /// </summary>
        private IEnumerator RemoveScreenFaderCoroutine(float delayTime)
        {
            yield return new WaitForSeconds(delayTime);
            VRMeetingScreenFaderManager.instance.FadeFromTextureToScreen(this);
            this.removeScreenFaderCoroutine = null;
        }
    }
}
