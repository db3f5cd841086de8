/*
 * All work runs through EventBus handlers, which are registered only while the component is
 * enabled. The own pen is tracked by penHand alone, so at most one hand holds it. Each change is
 * announced locally through enable and disable events and sent to the others through the
 * multiplayer manager. Each remote user gets one LineRenderer, created on the first message from
 * that user and kept in otherPens. Update redraws the active ones by raycast and reports their
 * hits. When a user leaves, or this component is destroyed, those pens go along with their
 * mirrored cursors.
 */
using System.Collections.Generic;
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.HostControl;
using VRMeeting.Events.LaserPen;
using VRMeeting.Events.Multiplayer;
using VRMeeting.Multiplayer;
using VRMeeting.SyncMenu.Tool;

namespace VRMeeting.LaserPen
{
    /// <summary>
    /// The room's laser pen (VRMeetingOnlineRoomState instantiates it from DevicePrefabsCategory.laserPenPrefab): the
    /// own pen goes into the hand the sync menu's tool button names (that hand's menu pointer gives way), is switched
    /// on and off, changes colour and goes away when the host locks the laser pens; each change is sent to the
    /// others. The others' pens are shown at their avatars' hands and their beams' hits are mirrored for the 2D viewer.
    /// </summary>
    public class LaserPenDevice : MonoBehaviour
    {
        /// <summary>
        /// This palette is indexed by the colour index received from others. Index 0 is the
        /// starting colour of a new remote pen, and indices outside the range are clamped to the
        /// ends.
        /// </summary>
        [SerializeField] private Color[] penColors = new Color[] { new Color32(255, 132, 0, 255), Color.red, Color.green, Color.blue };
        /// <summary>
        /// The raycast distance, and the length of the drawn beam when nothing is hit, in world
        /// units.
        /// </summary>
        [SerializeField] private float beamLength = 10f;

        /// <summary>
        /// The hand holding the own pen, or null when no pen is held.
        /// </summary>
        private Hand? penHand;
        /// <summary>
        /// Set by the host's lock request. While it is true, requests to create the own pen are
        /// refused.
        /// </summary>
        private bool isLocked;
        /// <summary>
        /// Here the own colour index is only stored and forwarded to the others; it is not applied
        /// to any local pen.
        /// </summary>
        private int colorIndex;

        // The others' pens by user id.
        private readonly Dictionary<string, LineRenderer> otherPens = new Dictionary<string, LineRenderer>();

        private void OnEnable()
        {
            EventBus.StartListeningEvent<CreateSelfLaserPenEvent>(OnCreateSelfLaserPen);
            EventBus.StartListeningEvent<DestroySelfLaserPenEvent>(OnDestroySelfLaserPen);
            EventBus.StartListeningEvent<TriggerSelfLaserPenEvent>(OnTriggerSelfLaserPen);
            EventBus.StartListeningEvent<ChangeSelfLaserPenColorEvent>(OnChangeSelfLaserPenColor);
            EventBus.StartListeningEvent<HostControlBeRequestedToLockLaserEvent>(OnHostControlBeRequestedToLockLaser);
            EventBus.StartListeningEvent<VRMeetingMultiplayerTriggerLaserPenEvent>(OnOtherTriggerLaserPen);
            EventBus.StartListeningEvent<VRMeetingMultiplayerChangeLaserPenColorEvent>(OnOtherChangeLaserPenColor);
            EventBus.StartListeningEvent<OtherPlayerLeftRoomEvent>(OnOtherPlayerLeftRoom);
        }

        private void OnDisable()
        {
            EventBus.StopListeningEvent<CreateSelfLaserPenEvent>(OnCreateSelfLaserPen);
            EventBus.StopListeningEvent<DestroySelfLaserPenEvent>(OnDestroySelfLaserPen);
            EventBus.StopListeningEvent<TriggerSelfLaserPenEvent>(OnTriggerSelfLaserPen);
            EventBus.StopListeningEvent<ChangeSelfLaserPenColorEvent>(OnChangeSelfLaserPenColor);
            EventBus.StopListeningEvent<HostControlBeRequestedToLockLaserEvent>(OnHostControlBeRequestedToLockLaser);
            EventBus.StopListeningEvent<VRMeetingMultiplayerTriggerLaserPenEvent>(OnOtherTriggerLaserPen);
            EventBus.StopListeningEvent<VRMeetingMultiplayerChangeLaserPenColorEvent>(OnOtherChangeLaserPenColor);
            EventBus.StopListeningEvent<OtherPlayerLeftRoomEvent>(OnOtherPlayerLeftRoom);
        }

        private void OnDestroy()
        {
            // Each remote pen's mirrored cursor is removed using the same instance id that Update
            // reported it under.
            foreach (KeyValuePair<string, LineRenderer> pen in otherPens)
            {
                EventBus.TriggerEvent(new DestroyMirrorCursorEvent(pen.Value.GetInstanceID()));
                // A pen at another's avatar hand went with that avatar.
                if (pen.Value != null)
                {
                    Destroy(pen.Value.gameObject);
                }
            }
            otherPens.Clear();
        }

        private void OnCreateSelfLaserPen(CreateSelfLaserPenEvent theEvent)
        {
            if (isLocked)
            {
                Debug.Log("[LaserPenDevice][OnCreateSelfLaserPen] the host locked the laser pens");
                return;
            }
            // When the pen moves to another hand, the old hand is put down first. That hand gets
            // its disable event, and the others are told the pen is closed before the new hand is
            // announced.
            if (penHand.HasValue)
            {
                PutDown();
            }
            penHand = theEvent.targetHand;
            EventBus.TriggerEvent(new EnableSelfLaserPenEvent(theEvent.targetHand));
            SendTrigger(true, theEvent.targetHand);
        }

        private void OnDestroySelfLaserPen(DestroySelfLaserPenEvent theEvent)
        {
            PutDown();
        }

        private void PutDown()
        {
            if (!penHand.HasValue)
            {
                return;
            }
            Hand hand = penHand.Value;
            // penHand is cleared before the events are raised. A handler that responds with
            // another destroy request therefore finds nothing to put down and sends nothing.
            penHand = null;
            EventBus.TriggerEvent(new DisableSelfLaserPenEvent(hand));
            SendTrigger(false, hand);
        }

        private void OnTriggerSelfLaserPen(TriggerSelfLaserPenEvent theEvent)
        {
            // A trigger from a hand that is not holding the own pen is ignored. The lifted
            // comparison is false whenever penHand is null.
            if (penHand == theEvent.handId)
            {
                SendTrigger(theEvent.open, theEvent.handId);
            }
        }

        private void OnChangeSelfLaserPenColor(ChangeSelfLaserPenColorEvent theEvent)
        {
            // The index is stored and sent unchanged; each receiver clamps it against its own
            // palette.
            colorIndex = theEvent.colorIndex;
            if (VRMeetingMultiplayerManager.instance != null)
            {
                VRMeetingMultiplayerManager.instance.SendChangeLaserPenColorMessage(colorIndex);
            }
        }

        private void OnHostControlBeRequestedToLockLaser(HostControlBeRequestedToLockLaserEvent theEvent)
        {
            Debug.Log("[LaserPenDevice][OnHostControlBeRequestedToLockLaser] lock : " + theEvent.isLock);
            // An unlock only clears the flag. No pen is given back until a button is pressed
            // again.
            isLocked = theEvent.isLock;
            // Put away through the sync menu's button holding it, so that the button's next press after the unlock takes
            // the pen again; a pen no button holds is destroyed.
            if (isLocked && penHand.HasValue && !PDSIToolButtonMenuController.PutAwayFrom<PDSLaserPenToolButtonMenuController>(penHand.Value))
            {
                EventBus.TriggerEvent(new DestroySelfLaserPenEvent());
            }
        }

        /// <summary>
        /// The message carries only the open state and the hand. Nothing is sent when the
        /// multiplayer manager does not exist.
        /// </summary>
        private static void SendTrigger(bool open, Hand hand)
        {
            if (VRMeetingMultiplayerManager.instance != null)
            {
                VRMeetingMultiplayerManager.instance.SendTriggerLaserPenMessage(open, hand);
            }
        }

        private void OnOtherTriggerLaserPen(VRMeetingMultiplayerTriggerLaserPenEvent theEvent)
        {
            // The sender's pen stays under this object while the sender's avatar is unknown.
            // Otherwise it moves to that avatar's left or right controller transform, matching the
            // hand in the message.
            LineRenderer pen = OtherPen(theEvent.senderPlayerId);
            VRMeetingAvatar avatar;
            Transform parent = transform;
            if (VRMeetingAvatarManager.instance != null
                && VRMeetingAvatarManager.instance.OtherPlayersAvatars != null
                && VRMeetingAvatarManager.instance.OtherPlayersAvatars.TryGetValue(theEvent.senderPlayerId, out avatar) && avatar != null)
            {
                parent = theEvent.handId == Hand.LEFT ? avatar.leftController : avatar.rightController;
            }
            // Passing false keeps the pen's local pose, which is identity from its creation. The
            // beam therefore starts at the parent's origin and points along its forward axis.
            pen.transform.SetParent(parent, false);
            pen.gameObject.SetActive(theEvent.open);
            // Closing a pen also removes its mirrored cursor, because Update stops reporting
            // inactive pens.
            if (!theEvent.open)
            {
                EventBus.TriggerEvent(new DestroyMirrorCursorEvent(pen.GetInstanceID()));
            }
        }

        private void OnOtherChangeLaserPenColor(VRMeetingMultiplayerChangeLaserPenColorEvent theEvent)
        {
            LineRenderer pen = OtherPen(theEvent.senderPlayerId);
            // For example, with four colours an index of 7 gives index 3 (blue), and -1 gives
            // index 0.
            Color color = penColors[Mathf.Clamp(theEvent.colorIndex, 0, penColors.Length - 1)];
            pen.startColor = color;
            pen.endColor = color;
        }

        // A user who left the room: their pen goes, with the viewer's mirrored cursor of it.
        private void OnOtherPlayerLeftRoom(OtherPlayerLeftRoomEvent theEvent)
        {
            LineRenderer pen;
            // Only users whose pen was created ever appear in the dictionary; leavers without a
            // pen are ignored.
            if (otherPens.TryGetValue(theEvent.user.Profile.Id, out pen))
            {
                otherPens.Remove(theEvent.user.Profile.Id);
                EventBus.TriggerEvent(new DestroyMirrorCursorEvent(pen.GetInstanceID()));
                Destroy(pen.gameObject);
            }
        }

        private LineRenderer OtherPen(string userId)
        {
            LineRenderer pen;
            if (!otherPens.TryGetValue(userId, out pen))
            {
                // A new pen starts inactive, under this object, with two points for the beam's
                // start and end. It waits there until an open trigger arrives.
                GameObject penObject = new GameObject("LaserPen_" + userId);
                penObject.SetActive(false);
                penObject.transform.SetParent(transform, false);
                pen = penObject.AddComponent<LineRenderer>();
                pen.positionCount = 2;
                pen.startColor = penColors[0];
                pen.endColor = penColors[0];
                otherPens[userId] = pen;
            }
            return pen;
        }

        private void Update()
        {
            // Each open pen of the others: its beam, and where it hits for the viewer's mirrored cursor.
            foreach (KeyValuePair<string, LineRenderer> pen in otherPens)
            {
                // activeInHierarchy skips closed pens, and also pens whose parent avatar is
                // inactive.
                if (!pen.Value.gameObject.activeInHierarchy)
                {
                    continue;
                }
                Transform penTransform = pen.Value.transform;
                RaycastHit hit;
                // The beam ends at the first collider within beamLength, or else at full length
                // along the pen's forward axis.
                bool isHit = Physics.Raycast(penTransform.position, penTransform.forward, out hit, beamLength);
                pen.Value.SetPosition(0, penTransform.position);
                pen.Value.SetPosition(1, isHit ? hit.point : penTransform.position + penTransform.forward * beamLength);
                // The displayed name falls back to the user id when that id is not among the
                // online users.
                Users.User user = VRMeetingDataManager.instance.UsersData.GetOnlineUser(pen.Key);
                // This event is raised every frame for every open pen, whether it hits or not. The
                // instance id lets the viewer tell the cursors apart.
                EventBus.TriggerEvent(new MirrorLaserPenCursorEvent(isHit, isHit ? hit.collider.gameObject : null, hit.textureCoord,
                    pen.Value.GetInstanceID(), user != null ? user.Profile.Name : pen.Key));
            }
        }
    }
}
