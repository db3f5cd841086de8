/*
 * Turns hand-tracking pinches into teleport and snap-turn requests through a small state machine.
 * A pinch by a raised hand that is not hovering a laser-pointer target moves Idle to Prepare.
 * Holding it for half a second moves to RayCast, and releasing it there either runs the
 * teleporter's callbacks or raises a 45-degree turn, then returns to Idle. The pinch command
 * forwards down, hold and release into multicast delegates that only the current state subscribes
 * to; states hook their handlers on enter and unhook them on exit. The teleporter supplies its
 * callbacks through the idle enter and exit methods, which also set the canTeleport and canRotate
 * flags every state reads.
 */
using UnityEngine;
using CommonComponent;
using VRMeeting.Commands;
using VRMeeting.Events;
using VRMeeting.UI;
using CommonComponent.HandTracking;
using TMPro;
using VRMeeting.Menu;
//using VRMeeting.Utility;
//using CommonComponent.Events.HandTracking;


namespace VRMeeting.Teleport
{
    /// <summary>
    /// 控制手部追蹤傳送的控制器
    /// </summary>
    public class HandTrackingTeleportController : MonoBehaviour
    {
        /// <summary>
        /// Fixed at false. When set true, RayCastState adds a text label to its rotate UI and
        /// writes the live angles and thresholds into it every frame.
        /// </summary>
        private static readonly bool ShowDebugMessage = false;
        
        private HandTrackingTeleportCommand teleportCommand;
        /// <summary>
        /// These five callbacks belong to the teleporter between OnEnterTeleporterIdleState and
        /// OnExitTeleporterIdleState. Outside that window they are null, and every ?.Invoke wrapper
        /// below does nothing.
        /// </summary>
        private UnityEngine.Events.UnityAction<CommonComponent.Hand,bool> showTeleportVisualizationCallback;
        private UnityEngine.Events.UnityAction rayCastCallback;
        private UnityEngine.Events.UnityAction doTeleportCallback;
        private UnityEngine.Events.UnityAction hideTeleportVisualizationCallback;
        private UnityEngine.Events.UnityAction cancelTeleportCallback;
        /// <summary>
        /// canTeleport lets a straight release teleport and canRotate lets a release turn; either
        /// one is enough to leave Idle.
        /// </summary>
        private bool canTeleport = false;
        /// <summary>
        /// The hand that started the current pinch sequence; Prepare and RayCast ignore the other
        /// hand or abort on it. It keeps its last value after returning to Idle.
        /// </summary>
        private Hand currentTriggerHand;

        /// <summary>
        /// True while that hand's laser pointer rests on a target; a pinch with a hovering hand is
        /// left to the pointer instead of starting a teleport.
        /// </summary>
        private bool isLeftHandHovering;
        private bool isRightHandHovering;
        private bool canRotate = false;
        
        /// <summary>
        /// One instance per state, reused for every sequence; curState is the one whose handlers
        /// are hooked.
        /// </summary>
        private IdleState idleState;
        private PrepareState prepareState;
        private RayCastState rayCastState;
        private TeleporterState curState;
        
        /// <summary>
        /// Filled only by the current state's handlers. SetState unhooks the old state before the
        /// new one hooks, so at most one state reacts to each pinch.
        /// </summary>
        private UnityEngine.Events.UnityAction<Hand> pinchDownCallbacks;
        private UnityEngine.Events.UnityAction<Hand> pinchCallbacks;
        private UnityEngine.Events.UnityAction<Hand> pinchUpCallbacks;

        /// <summary>
        /// The hovered objects are kept so a target destroyed mid-hover can be detected in
        /// UpdateHandHoverStatus.
        /// </summary>
        private UnityEngine.GameObject leftHandHitObj;
        private UnityEngine.GameObject rightHandHitObj;
        private void Awake()
        {
            // The command holds the three fixed forwarding methods below, while the delegates
            // behind them change with the state.
            teleportCommand = new HandTrackingTeleportCommand(OnPinchDown, OnPinch, OnPinchUp);
            teleportCommand.AddOrientCondition(GestureCommand.HandOrientation.Up, GestureCommand.LimitAngle.Degree45,
                GestureCommand.Condition.Exclude);

            idleState = new IdleState(this);
            prepareState = new PrepareState(this);
            rayCastState = new RayCastState(this);
            // Starting in Idle hooks its pinch-down handler, so the very first pinch can begin a
            // sequence.
            SetState(idleState);
        }

        private void OnEnable()
        {
            // Registered for either hand; the hand id then reaches each state, which decides which
            // hand it follows.
            VRMeetingControllerHotKeyManager.instance.RegisterHandPinchCommand(teleportCommand, Command.TriggerHand.Either);
            EventBus.StartListeningEvent<HandLaserPointerHoverInEvent>(OnHandLaserPointerHoverIn);
            EventBus.StartListeningEvent<HandLaserPointerHoverOutEvent>(OnHandLaserPointerHoverOut);
        }
        private void OnDisable()
        {
            // Mirrors OnEnable, so repeated enable and disable cycles remove exactly what they
            // added.
            VRMeetingControllerHotKeyManager.instance.UnregisterHandPinchCommand(teleportCommand, Command.TriggerHand.Either);
            EventBus.StopListeningEvent<HandLaserPointerHoverInEvent>(OnHandLaserPointerHoverIn);
            EventBus.StopListeningEvent<HandLaserPointerHoverOutEvent>(OnHandLaserPointerHoverOut);
        }

        private void Update()
        {
            // Hover flags are corrected before the state's per-frame update runs.
            UpdateHandHoverStatus();
            // Only RayCastState does per-frame work; Idle and Prepare react to pinch events alone.
            curState?.StateUpdate();
        }
        /// <summary>
        /// 當進入待機狀態觸發
        /// </summary>
        /// <param name="showTeleportVisualizationCallback"> 當要顯示傳送的虛擬物件</param>
        /// <param name="rayCastCallback"> 當要投射射線偵測</param>
        /// <param name="doTeleportCallback"> 當要執行傳送</param>
        /// <param name="hideTeleportVisualizationCallback"> 當要隱藏傳送的虛擬物件</param>
        /// <param name="cancelTeleportCallback"> 當要取消傳送</param>
        public void OnEnterTeleporterIdleState(UnityEngine.Events.UnityAction<CommonComponent.Hand,bool> showTeleportVisualizationCallback, UnityEngine.Events.UnityAction rayCastCallback, UnityEngine.Events.UnityAction doTeleportCallback, UnityEngine.Events.UnityAction hideTeleportVisualizationCallback, UnityEngine.Events.UnityAction cancelTeleportCallback)
        {
            this.showTeleportVisualizationCallback = showTeleportVisualizationCallback;
            this.rayCastCallback = rayCastCallback;
            this.doTeleportCallback = doTeleportCallback;
            this.hideTeleportVisualizationCallback = hideTeleportVisualizationCallback;
            this.cancelTeleportCallback = cancelTeleportCallback;
            // Full idle mode allows both teleporting and turning.
            canTeleport = true;
            canRotate = true;
        }
        /// <summary>
        /// 當離開待機狀態觸發
        /// </summary>
        public void OnExitTeleporterIdleState()
        {
            // A sequence already in RayCast keeps running, but its raycast, teleport and cancel
            // calls now do nothing. With canTeleport false, a straight release takes the cancel
            // path.
            showTeleportVisualizationCallback = null;
            rayCastCallback = null;
            doTeleportCallback = null;
            hideTeleportVisualizationCallback = null;
            cancelTeleportCallback = null;
            canTeleport = false;
            canRotate = false;
        }
        /// <summary>
        /// 當只進入待機狀態時觸發
        /// </summary>
        public void OnEnterTeleporterIdleRotationOnlyState()
        {
            // Sets canRotate alone; the callbacks stay as they are (null after an exit). A
            // released pinch can then still turn, but a straight release cancels instead of
            // teleporting.
            canRotate = true;
        }
        /// <summary>
        /// 當只離開待機狀態時觸發
        /// </summary>
        public void OnExitTeleporterIdleRotationOnlyState()
        {
            canRotate = false;
        }

        private void SetState(TeleporterState state)
        {
            // The old state exits before the new one enters, so its handlers are gone before new
            // ones hook. Transitions run inside pinch callbacks, and a C# delegate call uses the
            // list it started with, so a handler hooked during a pinch-down is not called for that
            // same pinch-down.
            curState?.StateExit();
            state?.StateEnter();
            curState = state;
        }
        private void OnHandLaserPointerHoverIn(HandLaserPointerHoverInEvent eventArg)
        {
            switch (eventArg.handId)
            {
                case Hand.LEFT:
                    // A hover-in without a target is ignored and leaves the previous flag and
                    // object as they were.
                    if (eventArg.target != null)
                    {
                        isLeftHandHovering = true;
                        leftHandHitObj = eventArg.target.gameObject;
                    }
                    break;
                // Any hand id other than LEFT is treated as the right hand, here and in the
                // hover-out handler.
                case Hand.RIGHT:
                default:
                    if (eventArg.target != null)
                    {
                        isRightHandHovering = true;
                        rightHandHitObj = eventArg.target.gameObject;                    
                    }
                    break;
            }
        }

        private void OnHandLaserPointerHoverOut(HandLaserPointerHoverOutEvent eventArg)
        {
            switch (eventArg.handId)
            {
                case Hand.LEFT:
                    // Hover-out clears the flag without checking the target, so leaving any object
                    // ends that hand's hover.
                    isLeftHandHovering = false;
                    leftHandHitObj = null;
                    break;
                case Hand.RIGHT:
                default:
                    isRightHandHovering = false;
                    rightHandHitObj = null;
                    break;
            }
        }

        private void OnPinchDown(Hand handId)
        {
            pinchDownCallbacks?.Invoke(handId);
        }
        private void OnPinch(Hand handId)
        {
            pinchCallbacks?.Invoke(handId);
        }
        private void OnPinchUp(Hand handId)
        {
            pinchUpCallbacks?.Invoke(handId);
        }

        private void StartRayCast(Hand handId)
        {
            showTeleportVisualizationCallback?.Invoke(handId,true);
        }
        private void DoRayCast()
        {
            rayCastCallback?.Invoke();
        }
        private void HideTeleportVisualization()
        {
            hideTeleportVisualizationCallback?.Invoke();
        }
        private void DoTeleport()
        {
            doTeleportCallback?.Invoke();
        }
        private void CancelTeleport()
        {
            cancelTeleportCallback?.Invoke();
        }
        /// <summary>
        /// Turns reuse the teleport-start event with zero vectors and the signed degree that
        /// RayCastState chose: +45 for right, -45 for left.
        /// </summary>
        private void DoRotation(Hand handId, float degree)
        {
            if (canRotate)//可旋轉才能使用此功能 不然此功能也可能在傳送停用模式下使用
                EventBus.TriggerEvent(new Events.TeleportEvents.StartTeleportingEvent(Vector3.zero, Vector3.zero,false, true, degree));
        }

        private void UpdateHandHoverStatus()
        {
            // A target destroyed while hovered compares equal to null in Unity, so the hover flag
            // is dropped here instead of blocking pinches until a hover-out comes.
            if (isLeftHandHovering && leftHandHitObj == null)
            {
                Debug.Log("Left HandLaserPointer hit object is null");
                isLeftHandHovering = false;
            }

            if (isRightHandHovering && rightHandHitObj == null)
            {
                Debug.Log("Right HandLaserPointer hit object is null");
                isRightHandHovering = false;
            }
        }

        #region TeleporterState
        /// <summary>
        /// Base of the three states. Each keeps a back-reference to the controller and uses its
        /// private fields and methods directly, which nested classes are allowed to do.
        /// </summary>
        private abstract class TeleporterState
        {
            protected HandTrackingTeleportController teleportController;
            public virtual void StateEnter() { }
            public virtual void StateUpdate() { }
            public virtual void StateExit() { }

            public TeleporterState(HandTrackingTeleportController teleportController)
            {
                this.teleportController = teleportController;
            }
        }
        private class IdleState : TeleporterState
        {
            /// <summary>
            /// Largest drop of the hand below the head, in world units along y, that still starts a
            /// sequence.
            /// </summary>
            private const float handOffsetThreshold = 0.4f;
            
            public IdleState(HandTrackingTeleportController teleportController) : base(teleportController) { }
            /// <summary>
            /// Idle listens only for pinch-down; holds and releases of an idle hand are ignored.
            /// </summary>
            public override void StateEnter()
            {
                teleportController.pinchDownCallbacks += OnPinchDown;
            }
            public override void StateUpdate() { }
            public override void StateExit()
            {
                teleportController.pinchDownCallbacks -= OnPinchDown;
            }

            private void OnPinchDown(Hand handId)
            {
                // A pinch made while that hand's pointer hovers a target belongs to the pointer,
                // so no sequence starts.
                if ((handId == Hand.LEFT && teleportController.isLeftHandHovering) || (handId == Hand.RIGHT && teleportController.isRightHandHovering))
                {
                    Debug.Log("IdleState::OnPinchDown isLeftHandHovering:" + teleportController.isLeftHandHovering + " isRightHandHovering:" + teleportController.isRightHandHovering);
                    return;
                }
                IHandTrackingHandManager handManager;
                Vector3 headPosition = VRSystem.instance.HmdManager.CameraHeadObj.transform.position;
                if (handId == Hand.LEFT)
                    handManager = HandTrackingSystem.instance.LeftHandManager;
                else
                    handManager = HandTrackingSystem.instance.RightHandManager;
                Vector3 handPosition = handManager.HandObj.transform.position;
                // Example: with the head at y 1.6, a hand at 1.1 gives 0.5 ≥ 0.4 and is ignored,
                // while a hand at 1.3 gives 0.3 and passes. A hand above the head gives a negative
                // offset and always passes.
                var handOffset = headPosition.y - handPosition.y;
                if (handOffset >= handOffsetThreshold)
                {
                    Debug.Log("IdleState::OnPinchDown handOffset:" + handOffset + " handOffsetThreshold:" + handOffsetThreshold);
                    return;
                }
                // With both modes off the pinch is dropped. Either mode is enough here, because
                // the release later decides between teleporting and turning.
                if (teleportController.canTeleport || teleportController.canRotate)
                {
                    Debug.Log("IdleState::OnPinchDown canTeleport:true currentTriggerHand:"+ handId);
                    // The trigger hand is recorded before SetState so that PrepareState.StateEnter
                    // knows which hand to attach the progress bar to.
                    teleportController.currentTriggerHand = handId;
                    teleportController.SetState(teleportController.prepareState);
                }
            }
        }
        private class PrepareState : TeleporterState
        {
            /// <summary>
            /// Seconds the pinch must be held before raycasting begins.
            /// </summary>
            private static readonly float PrepareDuration = 0.5f;
            
            private GameObject progressBarObj;
            private CircularProgressBarView progressBarView;
            private float startTime;
            /// <summary>
            /// Elapsed fraction of PrepareDuration, not clamped: 0.25 s gives 0.5.
            /// </summary>
            private float Progress { get { return (Time.time - startTime) / PrepareDuration; } }

            public PrepareState(HandTrackingTeleportController teleportController) : base(teleportController) { }
            public override void StateEnter()
            {
                // All three pinch events are watched: a new pinch-down or a release aborts, and a
                // hold advances. Because this is hooked during Idle's pinch-down, OnPinchDown here
                // does not fire for that same pinch.
                teleportController.pinchDownCallbacks += OnPinchDown;
                teleportController.pinchCallbacks += OnPinch;
                teleportController.pinchUpCallbacks += OnPinchUp;

                startTime = Time.time;
                IHandTrackingHandManager handManager;
                if (teleportController.currentTriggerHand == Hand.LEFT)
                    handManager = HandTrackingSystem.instance.LeftHandManager;
                else
                    handManager = HandTrackingSystem.instance.RightHandManager;

                // A fresh progress bar for each attempt, parented to the trigger hand so it
                // follows the hand. StateExit destroys it whichever way the state ends.
                progressBarObj = UnityEngine.Object.Instantiate(VRMeetingPrefabManager.instance.HandTrackingPrefabsCategory.teleportCircularProgressBarPrefab);
                progressBarObj.transform.parent = handManager.HandObj.transform;
                UpdateProgressBarPositionAndRotation();
                progressBarView = progressBarObj.GetComponent<CircularProgressBarView>();
                progressBarView.SetProgress(0);
            }
            /// <summary>
            /// No per-frame work: progress advances only in OnPinch, so the bar moves only while
            /// hold events arrive.
            /// </summary>
            public override void StateUpdate() { }
            public override void StateExit()
            {
                teleportController.pinchDownCallbacks -= OnPinchDown;
                teleportController.pinchCallbacks -= OnPinch;
                teleportController.pinchUpCallbacks -= OnPinchUp;
                UnityEngine.Object.Destroy(progressBarObj);
            }


            /// <summary>
            /// Any new pinch-down, from either hand, aborts the wait.
            /// </summary>
            private void OnPinchDown(Hand handId)
            {
                teleportController.SetState(teleportController.idleState);
            }
            private void OnPinch(Hand handId)
            {
                // A hold reported by the other hand sends the sequence back to Idle.
                if (handId != teleportController.currentTriggerHand)
                {
                    teleportController.SetState(teleportController.idleState);
                    return;
                }

                // Example: a state entered at 10.0 s and a hold at 10.3 s give 0.6, which updates
                // the bar. A hold at 10.5 s gives 1 and moves to RayCast, whose StateEnter runs
                // after StateExit destroys this bar.
                if (Progress >= 1)
                {
                    Debug.Log("PrepareState::OnPinch Progress:" + Progress + " currentTriggerHand:"+ teleportController.currentTriggerHand);
                    teleportController.SetState(teleportController.rayCastState);
                }
                else
                {
                    UpdateProgressBarPositionAndRotation();
                    progressBarView.SetProgress(Progress);
                }
            }
            /// <summary>
            /// Releasing before the half second ends returns to Idle without calling any teleporter
            /// callback.
            /// </summary>
            private void OnPinchUp(Hand handId)
            {
                teleportController.SetState(teleportController.idleState);
            }
            
            private void UpdateProgressBarPositionAndRotation()
            {
                IHandTrackingHandManager handManager;
                if (teleportController.currentTriggerHand == Hand.LEFT)
                    handManager = HandTrackingSystem.instance.LeftHandManager;
                else
                    handManager = HandTrackingSystem.instance.RightHandManager;

                // Set in world space, 0.03 above the hand ray object, facing along the line from
                // the head through the bar.
                progressBarObj.transform.position = handManager.HandRayObj.transform.position + Vector3.up * 0.03f;
                progressBarObj.transform.forward = progressBarObj.transform.position - VRSystem.instance.HmdManager.CameraHeadObj.transform.position;
            }
        }
        private class RayCastState : TeleporterState
        {
            /// <summary>
            /// The signed turn chosen in the latest StateUpdate. 0 means the release will teleport;
            /// ±RotateDegree means it will turn.
            /// </summary>
            private float currentRotateDegree;
            private GameObject rotateUIObj;
            private HandTrackingRotateUIView rotateUIView;

            /// <summary>
            /// Base angles in degrees; StateEnter skews them by HorzThresholdOffset and
            /// VertThresholdOffset according to the trigger hand.
            /// </summary>
            private static readonly float RotateDetectDegreeHorzThreshold = 15;
            private static readonly float RotateDetectDegreeVertThreshold = -40f;
            private static readonly float RotateDegree = 45f;
            private static readonly float HorzThresholdOffset = 35f;
            private static readonly float VertThresholdOffset = 5f;
            /// <summary>
            /// Thresholds for the current sequence, mirrored by which hand triggered it.
            /// </summary>
            private float rotateDetectDegreeHorzRightThreshold;
            private float rotateDetectDegreeHorzLeftThreshold;
            private float rotateDetectDegreeVertRightThreshold;
            private float rotateDetectDegreeVertLeftThreshold;
            private Transform handTransform;
            private Transform headTransform;
            private Transform avatarRootTransform;
            private TextMeshProUGUI messageText;
            public RayCastState(HandTrackingTeleportController teleportController) : base(teleportController) { }
            public override void StateEnter()
            {
                // Only the release matters here; further pinch-downs and holds are ignored until
                // the state ends.
                teleportController.pinchUpCallbacks += OnPinchUp;
                
                // The visualization for the trigger hand is shown once on entry; StateUpdate then
                // alternates between raycasting and hiding it.
                teleportController.StartRayCast(teleportController.currentTriggerHand);

                // The rotate UI lives only for this state and is destroyed in StateExit.
                rotateUIObj = UnityEngine.Object.Instantiate(VRMeetingPrefabManager.instance.HandTrackingPrefabsCategory.teleportRotateUIPrefab);
                rotateUIView = rotateUIObj.GetComponent<HandTrackingRotateUIView>();
                Debug.Log("RayCastState::StateEnter Instantiate rotateUIObj currentTriggerHand:" + teleportController.currentTriggerHand);
                
                // messageText is created only under this flag and written only under it, so it is
                // always set when it is used.
                if (ShowDebugMessage)
                {
                    Canvas canvas = rotateUIObj.GetComponentInChildren<Canvas>();
                    var textObj = new GameObject("MessageText");
                    textObj.transform.SetParent(canvas.transform);
                    textObj.transform.localScale = Vector3.one;
                    messageText = textObj.AddComponent<TextMeshProUGUI>();
                }
                var isRightHand = teleportController.currentTriggerHand == Hand.RIGHT;
                // Example, right hand: 15 + 35 = 50 to the right and 15 - 35 = -20 to the left, so
                // reaching across the body to turn left needs a smaller swing. The left hand gets
                // 20 and -50.
                rotateDetectDegreeHorzRightThreshold = isRightHand ? RotateDetectDegreeHorzThreshold + HorzThresholdOffset : -RotateDetectDegreeHorzThreshold + HorzThresholdOffset;
                rotateDetectDegreeHorzLeftThreshold = isRightHand ? RotateDetectDegreeHorzThreshold - HorzThresholdOffset : -RotateDetectDegreeHorzThreshold - HorzThresholdOffset;
                // Both vertical thresholds are below the horizon. The right hand gets -45 for its
                // right threshold and -35 for its left; the left hand gets -35 and -45.
                rotateDetectDegreeVertRightThreshold = isRightHand ? RotateDetectDegreeVertThreshold - VertThresholdOffset : RotateDetectDegreeVertThreshold + VertThresholdOffset;
                rotateDetectDegreeVertLeftThreshold = isRightHand ? RotateDetectDegreeVertThreshold + VertThresholdOffset : RotateDetectDegreeVertThreshold - VertThresholdOffset;
                // The vertical angle is measured in the frame of the user's avatar, or of the
                // camera rig when there is no avatar.
                avatarRootTransform = VRMeetingAvatarManager.instance.SelfAvatar == null
                    ? VRSystem.instance.CameraRigRoot.transform
                    : VRMeetingAvatarManager.instance.SelfAvatar.avatarObj.transform;
                // The transforms are looked up once here and read every frame in StateUpdate.
                headTransform = VRSystem.instance.HmdManager.CameraHeadObj.transform;
                handTransform = teleportController.currentTriggerHand == Hand.LEFT
                    ? HandTrackingSystem.instance.LeftHandManager.HandObj.transform
                    : HandTrackingSystem.instance.RightHandManager.HandObj.transform;
            }

            public override void StateUpdate()
            {
                //水平偵測
                Vector3 horzHandDirection = handTransform.position - headTransform.position;
                // Both vectors are flattened onto the ground plane, so head pitch and hand height
                // do not affect the horizontal angle.
                horzHandDirection.y = 0;
                horzHandDirection.Normalize();
                Vector3 horzHeadDirection = headTransform.forward;
                horzHeadDirection.y = 0;
                horzHeadDirection.Normalize();
                float angle = Vector3.Angle(horzHandDirection, horzHeadDirection);
                // Vector3.Angle is unsigned (0 to 180). The sign comes from the head's right axis
                // and is negative for a hand to the left or straight ahead.
                if (Vector3.Dot(headTransform.right, horzHandDirection) <= 0) angle = -angle;

                //垂直偵測
                Vector3 vertHandHeadVector = handTransform.position - headTransform.position;
                // projectedHeight is the sideways component along the avatar's right axis.
                // Subtracting it leaves the head-to-hand vector in the avatar's forward-up plane.
                float projectedHeight = Vector3.Dot(vertHandHeadVector, avatarRootTransform.right);
                Vector3 vertProjectedVector = vertHandHeadVector - avatarRootTransform.right * projectedHeight;
                Vector3 vertRefVector = avatarRootTransform.forward;
                // The angle from the avatar's forward is made negative when the hand is at or
                // below head height; a hand 45 degrees below forward gives -45.
                float vertAngle = Vector3.Angle(vertProjectedVector, vertRefVector);
                if (vertProjectedVector.y <= 0) vertAngle = -vertAngle;
                
                //Debug
                if (ShowDebugMessage)
                {
                    var debugMsg =
                        $"Vert:{vertAngle:0} \n {rotateDetectDegreeVertLeftThreshold:0} <-> {rotateDetectDegreeVertRightThreshold:0} \n Horz:{angle:0} \n {rotateDetectDegreeHorzLeftThreshold:0} <-> {rotateDetectDegreeHorzRightThreshold:0} ";
                    messageText.text = debugMsg;
                }
                
                // Turn mode needs the hand both far enough to one side and low enough. Example,
                // right hand at 55 horizontal and -50 vertical: 55 ≥ 50 and -50 ≤ -45, so a turn
                // is chosen. At 55 and -30 the ray is cast instead.
                if ((angle >= rotateDetectDegreeHorzRightThreshold && vertAngle <= rotateDetectDegreeVertRightThreshold) ||
                    (angle <= rotateDetectDegreeHorzLeftThreshold && vertAngle <= rotateDetectDegreeVertLeftThreshold))
                {
                    //觸發旋轉
                    teleportController.HideTeleportVisualization();
                    
                    // The direction comes from the flattened head right axis. Only the sign of the
                    // dot product is used, so no normalization is needed.
                    Vector3 handHorz = headTransform.right;
                    handHorz.y = 0;
                    //判定是往左轉還是右轉
                    if (Vector3.Dot(handHorz, horzHandDirection) > 0)
                    {
                        currentRotateDegree = RotateDegree;
                        rotateUIView.SetRightRotateState(true);
                        rotateUIView.SetLeftRotateState(false);
                    }
                    else
                    {
                        currentRotateDegree = -RotateDegree;
                        rotateUIView.SetRightRotateState(false);
                        rotateUIView.SetLeftRotateState(true);
                    }
                }
                else
                {
                    //一般射線
                    teleportController.DoRayCast();
                    // Every frame outside turn mode clears the pending turn and both arrows.
                    // Pulling the hand back before release therefore returns to teleporting.
                    currentRotateDegree = 0;
                    rotateUIView.SetRightRotateState(false);
                    rotateUIView.SetLeftRotateState(false);
                }
                //持續平滑移動以貼齊在物件前方
                MenuUtil.MoveInFrontOfPlayer(rotateUIObj.transform, 1.7f);
                
            }

            public override void StateExit()
            {
                // Unhooking here leaves pinchUpCallbacks to the next state's handlers alone.
                teleportController.pinchUpCallbacks -= OnPinchUp;
                UnityEngine.Object.Destroy(rotateUIObj);
                
            }

            /// <summary>
            /// Every path except the two early ignores ends in Idle. A release by the other hand,
            /// including a hovering one, leaves the sequence running.
            /// </summary>
            private void OnPinchUp(Hand handId)
            {
                //是否再懸停 就不做傳送
                if ((handId == Hand.LEFT && teleportController.isLeftHandHovering) ||
                    (handId == Hand.RIGHT && teleportController.isRightHandHovering))
                {
                    Debug.Log("RayCastState::OnPinchUp isLeftHandHovering:" + teleportController.isLeftHandHovering + " isRightHandHovering:" + teleportController.isRightHandHovering);
                    // Only the trigger hand's release over a pointer target ends the sequence, and
                    // it cancels instead of teleporting.
                    if (handId == teleportController.currentTriggerHand)
                    {
                        teleportController.CancelTeleport();
                        teleportController.SetState(teleportController.idleState);
                    }
                    return;
                }

                if (teleportController.currentTriggerHand != handId)
                {
                    Debug.Log("RayCastState::OnPinchUp  handId: "+ handId + " currentTriggerHand:"+teleportController.currentTriggerHand);
                    return;
                }
                
                IHandTrackingHandManager handManager;
                if (teleportController.currentTriggerHand == Hand.LEFT)
                    handManager = HandTrackingSystem.instance.LeftHandManager;
                else
                    handManager = HandTrackingSystem.instance.RightHandManager;

                // If the trigger hand is not detected at release, the sequence cancels instead of
                // teleporting or turning.
                if (!handManager.IsHandDetected)
                {
                    teleportController.CancelTeleport();
                    Debug.Log("RayCastState::OnPinchUp IsHandDetected:false currentTriggerHand:"+teleportController.currentTriggerHand);
                    teleportController.SetState(teleportController.idleState);
                    return;
                }
                //不旋轉才會執行傳送
                if (currentRotateDegree == 0)
                {
                    // With teleporting off (rotation-only mode), a straight release cancels.
                    if (teleportController.canTeleport)
                    {
                        teleportController.DoTeleport();
                    }
                    else
                    {
                        teleportController.CancelTeleport();
                        Debug.Log("RayCastState::OnPinchUp canTeleport:false currentTriggerHand:" + teleportController.currentTriggerHand);
                    }
                }
                else
                {
                    // The teleporter gets a cancel before the turn is raised; DoRotation still
                    // drops the turn when canRotate is false.
                    teleportController.CancelTeleport();
                    teleportController.DoRotation(teleportController.currentTriggerHand,currentRotateDegree);
                }

                // Idle is re-entered after every handled release, ready for the next pinch.
                teleportController.SetState(teleportController.idleState);
            }

        }
        #endregion
    }
}
