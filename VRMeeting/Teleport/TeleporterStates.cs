/*
 * Runs the teleporter. Awake builds the rig adjuster and adds a hand-tracking controller and the
 * idle state as components; Start enters that state and Update ticks it every frame. Teleports
 * arrive only as StartTeleportingEvent on the event bus, which moves or turns the camera rig about
 * the head and then raises StopTeleportingEvent. The host's teleport lock switches between the
 * idle state and the hand controller's rotation-only mode, tracked in isTeleportLocked. A seat
 * lock becomes a request for the seat, and the answer, LockToSeatEvent, is replayed as a teleport.
 */
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.HostControl;
using VRMeeting.Events.TableEvents;
using VRMeeting.Events.TeleportEvents;
using VRMeeting.Teleport.States;

namespace VRMeeting.Teleport
{
    /// <summary>
    /// The teleporter's states and teleports: it runs its idle state (aiming with the
    /// controller's touchpad or a hand's pinch) and carries out the teleports asked for (StartTeleportingEvent):
    /// moves the camera rig so that the user stands on the target point, or turns him round his head.
    /// The host's teleport lock leaves him only the turns; the host's lock to a seat of the table puts him on it.
    /// </summary>
    public partial class Teleporter
    {
        /// <summary>Aim with a parabola (true) or a straight ray.</summary>
        public static bool UseParabola = true;

        [SerializeField]
        private int targetRaycastLayerMask = Physics.DefaultRaycastLayers;
        // The parabola: point i is at start + direction * t * velocity - (0, gravity, 0) * t * t with t = i * density.
        [SerializeField]
        private float parabolaGravity = 4.9f;
        /// <summary>
        /// Per the formula above, the default point i = 59 sits at t = 2.95: 20.65 units along the
        /// aim and 4.9 * 2.95 * 2.95 ≈ 42.6 below it.
        /// </summary>
        [SerializeField]
        private int parabolaLinePosCount = 60;
        [SerializeField]
        private float parabolaDensity = 0.05f;
        [SerializeField]
        private float parabolaVelocity = 7f;

        private HandTrackingTeleportController handTrackingTeleportController;
        private CameraRigPosAdjuster cameraRigPosAdjuster;
        private IState currentState;
        private bool isTeleportLocked;

        public int TargetRaycastLayerMask
        {
            get { return targetRaycastLayerMask; }
        }

        public float ParabolaGravity
        {
            get { return parabolaGravity; }
        }

        public int ParabolaLinePosCount
        {
            get { return parabolaLinePosCount; }
        }

        public float ParabolaDensity
        {
            get { return parabolaDensity; }
        }

        public float ParabolaVelocity
        {
            get { return parabolaVelocity; }
        }

        public HandTrackingTeleportController HandTrackingTeleportController
        {
            get { return handTrackingTeleportController; }
        }

        public CameraRigPosAdjuster CameraRigPosAdjuster
        {
            get { return cameraRigPosAdjuster; }
        }

        /// <summary>
        /// The components are added here rather than in Start so the state exists before Start
        /// calls EnterState. currentState is assigned only here.
        /// </summary>
        private void Awake()
        {
            cameraRigPosAdjuster = new CameraRigPosAdjuster();
            handTrackingTeleportController = gameObject.AddComponent<HandTrackingTeleportController>();
            currentState = gameObject.AddComponent<TeleporterIdleState>();
        }

        /// <summary>
        /// Subscriptions are paired with OnDisable, so a disabled teleporter ignores teleport and
        /// lock events.
        /// </summary>
        private void OnEnable()
        {
            EventBus.StartListeningEvent<StartTeleportingEvent>(OnStartTeleporting);
            EventBus.StartListeningEvent<HostControlBeRequestedToLockTeleportEvent>(OnHostControlBeRequestedToLockTeleport);
            EventBus.StartListeningEvent<HostControlBeRequestedToLockToSpecificSeatEvent>(OnHostControlBeRequestedToLockToSpecificSeat);
            EventBus.StartListeningEvent<LockToSeatEvent>(OnLockToSeat);
        }

        private void OnDisable()
        {
            EventBus.StopListeningEvent<StartTeleportingEvent>(OnStartTeleporting);
            EventBus.StopListeningEvent<HostControlBeRequestedToLockTeleportEvent>(OnHostControlBeRequestedToLockTeleport);
            EventBus.StopListeningEvent<HostControlBeRequestedToLockToSpecificSeatEvent>(OnHostControlBeRequestedToLockToSpecificSeat);
            EventBus.StopListeningEvent<LockToSeatEvent>(OnLockToSeat);
        }

        private void Start()
        {
            currentState.EnterState();
        }

        private void Update()
        {
            currentState.UpdateState();
        }

        private void OnDestroy()
        {
            if (currentState != null)
            {
                currentState.ExitState();
            }
        }

        private void OnStartTeleporting(StartTeleportingEvent theEvent)
        {
            // Without a rig or head there is nothing to move, so the request is dropped and no
            // StopTeleportingEvent is sent.
            if (VRSystem.instance == null || VRSystem.instance.CameraRigRoot == null || VRSystem.instance.HmdManager.CameraHeadObj == null)
            {
                return;
            }
            Transform rig = VRSystem.instance.CameraRigRoot.transform;
            Transform head = VRSystem.instance.HmdManager.CameraHeadObj.transform;
            if (theEvent.isRotation)
            {
                TurnAround(rig, head.position, theEvent.rotationAngle);
            }
            else
            {
                // A zero targetDirection keeps the current facing. Otherwise the flattened head
                // forward is turned onto the flattened target. For example, a head facing +Z and a
                // target of +X give a SignedAngle of 90, a clockwise turn seen from above.
                if (theEvent.targetDirection != Vector3.zero)
                {
                    Vector3 headForward = Vector3.ProjectOnPlane(head.forward, Vector3.up);
                    Vector3 targetForward = Vector3.ProjectOnPlane(theEvent.targetDirection, Vector3.up);
                    TurnAround(rig, head.position, Vector3.SignedAngle(headForward, targetForward, Vector3.up));
                }
                // The user's feet (the head above the rig's floor) land on the target.
                Vector3 feet = new Vector3(head.position.x, rig.position.y, head.position.z);
                // Example: head at (1, 1.7, 2), rig floor at y 0 and target (5, 0, 5) give feet
                // (1, 0, 2) and a rig move of (4, 0, 3). The rig also takes the target's height.
                rig.position += theEvent.targetPosition - feet;
            }
            Debug.Log("[Teleporter] Teleported, rig at " + rig.position + " facing " + rig.eulerAngles.y);
            EventBus.TriggerEvent(new StopTeleportingEvent());
        }

        // Locked, the idle state no longer aims or teleports; its touchpad swipes and the hand tracking's pinch still turn him.
        private void OnHostControlBeRequestedToLockTeleport(HostControlBeRequestedToLockTeleportEvent theEvent)
        {
            // A repeated lock or unlock with the same value is ignored, so ExitState and
            // EnterState are never called twice in a row from here.
            if (theEvent.isLock == isTeleportLocked)
            {
                return;
            }
            isTeleportLocked = theEvent.isLock;
            if (isTeleportLocked)
            {
                currentState.ExitState();
                handTrackingTeleportController.OnEnterTeleporterIdleRotationOnlyState();
            }
            else
            {
                handTrackingTeleportController.OnExitTeleporterIdleRotationOnlyState();
                currentState.EnterState();
            }
        }

        // The viewer's room canvas seats a viewer where she is; a VR user asks the table device where the seat is.
        private void OnHostControlBeRequestedToLockToSpecificSeat(HostControlBeRequestedToLockToSpecificSeatEvent theEvent)
        {
            // Only a VR user sends the request, with her own profile id and the seat index.
            if (!VRSystem.instance.IsNonVRMode)
            {
                EventBus.TriggerEvent(new RequestLockToSeatEvent(VRMeetingDataManager.instance.UsersData.Me.Profile.Id, theEvent.seatIndex));
            }
        }

        private void OnLockToSeat(LockToSeatEvent theEvent)
        {
            // The seat position and direction are forwarded as an ordinary teleport, so the same
            // turn-then-move path places the user.
            EventBus.TriggerEvent(new StartTeleportingEvent(theEvent.seatPosition, theEvent.seatDirection, true));
        }

        // Turns the rig round the vertical axis through pivot.
        private static void TurnAround(Transform rig, Vector3 pivot, float angle)
        {
            // The rig's offset from the pivot and the rig itself turn by the same rotation, so the
            // pivot stays fixed. For example, a rig at the origin, pivot (1, 0, 0) and angle 180
            // put the rig at (2, 0, 0).
            Quaternion turn = Quaternion.AngleAxis(angle, Vector3.up);
            rig.position = pivot + turn * (rig.position - pivot);
            rig.rotation = turn * rig.rotation;
        }
    }
}
