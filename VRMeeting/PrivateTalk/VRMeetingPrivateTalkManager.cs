/*
 * Coordinates one-to-one voice talks from event-bus messages. Each talk is keyed by the other
 * user's id in the menus dictionary, and the menu's status works as the talk's state. Network
 * handlers (OnInvite, OnResponse, OnEstablish, OnStatus) and menu callbacks (OnAgreeTalk,
 * OnHoldTalk, OnTalkCancel) move a menu between states. EndTalk is the one teardown: it drops the
 * entry, frees any voice group and raises the stop event, which clears privateTalkUserId. A menu
 * is opened before any message that expects a reply is sent, so the reply finds its entry.
 */
using System.Collections;
using System.Collections.Generic;
using CommonComponent;
using UnityEngine;
using VRMeeting.Events;
using VRMeeting.Events.Multiplayer;
using VRMeeting.Events.ViewerMode;
using VRMeeting.Menu.PrivateTalk;
using VRMeeting.Multiplayer;

namespace VRMeeting.PrivateTalk
{
    /// <summary>
    /// Whether the user is in a private talk: from PrivateTalkStartEvent (with the other user) until PrivateTalkStopEvent.
    /// Runs the talk too: the private talk menu's invite (PrivateTalkMenuEvent) goes to the other user, whose menu
    /// accepts or declines; on acceptance the inviter opens a voice group and both speak in it until one of them
    /// holds or ends the talk. Each talk has its menu (the VR menu prefab, or the viewer's 2D menu in non-VR mode).
    /// </summary>
    public class VRMeetingPrivateTalkManager : MonoBehaviour
    {
        /// <summary>
        /// Cached scene instance, filled lazily by the instance property.
        /// </summary>
        private static VRMeetingPrivateTalkManager privateTalkManager;

        public static VRMeetingPrivateTalkManager instance
        {
            get
            {
                // Unity's overloaded bool conversion makes this true for a destroyed component
                // too, so a destroyed instance is looked up again rather than returned.
                if (!privateTalkManager)
                {
                    // Yields null if no such component is in the scene; IsUserAvailablePrivateTalk
                    // then treats the user as not talking.
                    privateTalkManager = FindObjectOfType(typeof(VRMeetingPrivateTalkManager)) as VRMeetingPrivateTalkManager;
                }
                return privateTalkManager;
            }
        }

        /// <summary>
        /// Seconds a rejected or disconnected menu stays visible, so the user can read its status
        /// before CloseLater closes it.
        /// </summary>
        private const float ClosedMenuDelay = 3f;

        [SerializeField] private GameObject privateTalkMenuPrefab;

        /// <summary>
        /// Set from the latest PrivateTalkStartEvent and cleared only by a stop event carrying the
        /// same id.
        /// </summary>
        private string privateTalkUserId;
        /// <summary>
        /// One entry per other user, whether an invitation was sent, one was received, or a talk is
        /// running or held. Handlers ignore messages from users not listed here, so removing an
        /// entry is what ends a talk locally.
        /// </summary>
        private readonly Dictionary<string, IPrivateTalkMenuController> menus = new Dictionary<string, IPrivateTalkMenuController>();
        /// <summary>
        /// Filled by OnViewerModeReturnPrivateTalkMenu while OpenMenu raises its retrieve event,
        /// then taken and reset so one menu is never given to two talks.
        /// </summary>
        private IPrivateTalkMenuController viewerMenu;

        public bool IsPrivateTalking()
        {
            return !string.IsNullOrEmpty(privateTalkUserId);
        }

        /// <summary>
        /// These subscriptions mirror OnDisable; a handler added here must be removed there too.
        /// </summary>
        private void OnEnable()
        {
            EventBus.StartListeningEvent<PrivateTalkStartEvent>(OnPrivateTalkStart);
            EventBus.StartListeningEvent<PrivateTalkStopEvent>(OnPrivateTalkStop);
            EventBus.StartListeningEvent<PrivateTalkMenuEvent>(OnPrivateTalkMenu);
            EventBus.StartListeningEvent<VRMeetingPrivateTalkInviteEvent>(OnInvite);
            EventBus.StartListeningEvent<VRMeetingPrivateTalkResponseEvent>(OnResponse);
            EventBus.StartListeningEvent<VRMeetingPrivateTalkEstablishEvent>(OnEstablish);
            EventBus.StartListeningEvent<VRMeetingPrivateTalkStatusEvent>(OnStatus);
            EventBus.StartListeningEvent<ViewerModeReturnPrivateTalkMenuEvent>(OnViewerModeReturnPrivateTalkMenu);
            EventBus.StartListeningEvent<OtherPlayerLeftRoomEvent>(OnOtherPlayerLeftRoom);
            EventBus.StartListeningEvent<LeaveMeetingRoomEvent>(OnLeaveMeetingRoom);
        }

        private void OnDisable()
        {
            EventBus.StopListeningEvent<PrivateTalkStartEvent>(OnPrivateTalkStart);
            EventBus.StopListeningEvent<PrivateTalkStopEvent>(OnPrivateTalkStop);
            EventBus.StopListeningEvent<PrivateTalkMenuEvent>(OnPrivateTalkMenu);
            EventBus.StopListeningEvent<VRMeetingPrivateTalkInviteEvent>(OnInvite);
            EventBus.StopListeningEvent<VRMeetingPrivateTalkResponseEvent>(OnResponse);
            EventBus.StopListeningEvent<VRMeetingPrivateTalkEstablishEvent>(OnEstablish);
            EventBus.StopListeningEvent<VRMeetingPrivateTalkStatusEvent>(OnStatus);
            EventBus.StopListeningEvent<ViewerModeReturnPrivateTalkMenuEvent>(OnViewerModeReturnPrivateTalkMenu);
            EventBus.StopListeningEvent<OtherPlayerLeftRoomEvent>(OnOtherPlayerLeftRoom);
            EventBus.StopListeningEvent<LeaveMeetingRoomEvent>(OnLeaveMeetingRoom);
        }

        private void OnPrivateTalkStart(PrivateTalkStartEvent theEvent)
        {
            Debug.Log("[VRMeetingPrivateTalkManager] Private talk with " + theEvent.userId);
            // Overwrites any earlier id, so the last talk started is the one reported.
            privateTalkUserId = theEvent.userId;
        }

        private void OnPrivateTalkStop(PrivateTalkStopEvent theEvent)
        {
            // A stop for another user leaves the current talk in place.
            if (theEvent.userId == privateTalkUserId)
            {
                Debug.Log("[VRMeetingPrivateTalkManager] Private talk with " + theEvent.userId + " ended");
                privateTalkUserId = null;
            }
        }

        // The interaction menu's private talk button: invite the user.
        private void OnPrivateTalkMenu(PrivateTalkMenuEvent theEvent)
        {
            // Hiding the menu is handled like its cancel button.
            if (!theEvent.isShow)
            {
                OnTalkCancel(theEvent.userId);
                return;
            }
            // Repeated clicks send no second invitation, and no invitation goes out while talking,
            // to myself or to an offline user.
            if (menus.ContainsKey(theEvent.userId) || !IsUserAvailablePrivateTalk(theEvent.userId))
            {
                return;
            }
            // The menu is registered before the invitation is sent, so the reply finds a
            // WaitingForResponse entry in OnResponse.
            OpenMenu(theEvent.userId, PrivateTalkStatus.WaitingForResponse);
            VRMeetingMultiplayerManager.instance.SendPrivateTalkInviteMessage(theEvent.userId);
        }

        private void OnInvite(VRMeetingPrivateTalkInviteEvent theEvent)
        {
            // Declines without opening a menu: either a second invitation from a sender who
            // already has one, or any invitation while talking. The sender's waiting menu then
            // turns to RejectedPrivateTalk.
            if (menus.ContainsKey(theEvent.senderPlayerId) || IsPrivateTalking())
            {
                VRMeetingMultiplayerManager.instance.SendPrivateTalkResponseMessage(theEvent.senderPlayerId, false);
                return;
            }
            OpenMenu(theEvent.senderPlayerId, PrivateTalkStatus.ReceivedInvite);
        }

        private void OnResponse(VRMeetingPrivateTalkResponseEvent theEvent)
        {
            IPrivateTalkMenuController menu;
            // Drops late or repeated replies. For example, an answer arriving after the invitation
            // was taken back finds no entry and is ignored.
            if (!menus.TryGetValue(theEvent.senderPlayerId, out menu) || menu.Status != PrivateTalkStatus.WaitingForResponse)
            {
                return;
            }
            byte groupId;
            // A refusal and a voice group that could not be created end the same way here: the
            // menu shows RejectedPrivateTalk.
            if (!theEvent.isAllowed || !VoiceChat.CreateVoiceGroup(out groupId))
            {
                menu.SetStatus(PrivateTalkStatus.RejectedPrivateTalk);
                // The entry is removed at once, and only the closing waits, so a new invitation to
                // the same user gets a fresh menu during the delay.
                menus.Remove(theEvent.senderPlayerId);
                StartCoroutine(CloseLater(menu));
                return;
            }
            // Kept on the menu so Hold and EndTalk can address the group later.
            menu.VoiceGroupId = groupId;
            // Tells the invitee which group to join (see OnEstablish), then starts speaking here.
            VRMeetingMultiplayerManager.instance.SendPrivateTalkEstablishMessage(theEvent.senderPlayerId, groupId);
            StartTalk(theEvent.senderPlayerId, menu);
        }

        // The inviter opened the voice group: the invitee joins it and takes back the invitations he still waits on (one
        // talk at a time).
        private void OnEstablish(VRMeetingPrivateTalkEstablishEvent theEvent)
        {
            IPrivateTalkMenuController menu;
            // Only an invitation still shown as received accepts the group, so an establish
            // message from a user already declined is ignored.
            if (menus.TryGetValue(theEvent.senderPlayerId, out menu) && menu.Status == PrivateTalkStatus.ReceivedInvite)
            {
                // Iterates over a copy because OnTalkCancel removes entries through EndTalk, and
                // changing a Dictionary during its enumeration throws.
                foreach (KeyValuePair<string, IPrivateTalkMenuController> other in new List<KeyValuePair<string, IPrivateTalkMenuController>>(menus))
                {
                    if (other.Value.Status == PrivateTalkStatus.WaitingForResponse)
                    {
                        OnTalkCancel(other.Key);
                    }
                }
                menu.VoiceGroupId = theEvent.voGroupId;
                VoiceChat.StartListeningToGroup(theEvent.voGroupId);
                StartTalk(theEvent.senderPlayerId, menu);
            }
        }

        // The other user held, resumed or ended the talk (or took the invitation back).
        private void OnStatus(VRMeetingPrivateTalkStatusEvent theEvent)
        {
            IPrivateTalkMenuController menu;
            if (!menus.TryGetValue(theEvent.senderPlayerId, out menu))
            {
                return;
            }
            // A disconnection ends the entry in any state, which covers both a withdrawn
            // invitation and an ended talk.
            if (theEvent.talkingStatus == PrivateTalkStatus.ChannelDisconnected)
            {
                Disconnect(theEvent.senderPlayerId, menu);
            }
            else if (menu.Status == PrivateTalkStatus.StartPrivateTalk || menu.Status == PrivateTalkStatus.HoldPrivateTalk)
            {
                // Hold or resume counts only once the talk has started; a status arriving during
                // the invitation phase is ignored. The change is applied locally without being
                // echoed back.
                Hold(menu, theEvent.talkingStatus == PrivateTalkStatus.HoldPrivateTalk);
            }
        }

        // The other user left the room: the talk with them is over.
        private void OnOtherPlayerLeftRoom(OtherPlayerLeftRoomEvent theEvent)
        {
            IPrivateTalkMenuController menu;
            if (menus.TryGetValue(theEvent.user.Profile.Id, out menu))
            {
                Disconnect(theEvent.user.Profile.Id, menu);
            }
        }

        // The user leaves the room: the talks and invitations end with it (the others see the user leave).
        private void OnLeaveMeetingRoom(LeaveMeetingRoomEvent theEvent)
        {
            // A copy again, because EndTalk removes entries while looping.
            foreach (KeyValuePair<string, IPrivateTalkMenuController> talk in new List<KeyValuePair<string, IPrivateTalkMenuController>>(menus))
            {
                // Sends no message; it only removes the entry, frees voice groups and raises stop
                // events.
                EndTalk(talk.Key, talk.Value);
                // The viewer's menu goes with the room's canvas before the room is left.
                if (talk.Value != null)
                {
                    talk.Value.Close(null);
                }
            }
        }

        /// <summary>
        /// Used when the other side ended the talk, so nothing is sent back. EndTalk must run
        /// before SetStatus: it checks for a started or held status to decide whether to free the
        /// voice group, and setting ChannelDisconnected first would leave the group open.
        /// </summary>
        private void Disconnect(string userId, IPrivateTalkMenuController menu)
        {
            EndTalk(userId, menu);
            menu.SetStatus(PrivateTalkStatus.ChannelDisconnected);
            StartCoroutine(CloseLater(menu));
        }

        // The menu's confirm button while talking: hold (back to the room's voice) or resume.
        private void OnHoldTalk(string userId, bool isHolding)
        {
            IPrivateTalkMenuController menu;
            if (menus.TryGetValue(userId, out menu))
            {
                // The other user is told first and applies the same change through OnStatus and
                // Hold.
                VRMeetingMultiplayerManager.instance.SendPrivateTalkStatusMessage(userId, isHolding ? PrivateTalkStatus.HoldPrivateTalk : PrivateTalkStatus.StartPrivateTalk);
                Hold(menu, isHolding);
            }
        }

        // The menu's confirm button on an invitation: the other invitations still waiting for an answer are declined (one
        // talk at a time, as an invitation while talking is).
        private void OnAgreeTalk(string userId)
        {
            foreach (KeyValuePair<string, IPrivateTalkMenuController> other in new List<KeyValuePair<string, IPrivateTalkMenuController>>(menus))
            {
                if (other.Key != userId && other.Value.Status == PrivateTalkStatus.ReceivedInvite)
                {
                    OnTalkCancel(other.Key);
                }
            }
            // Accepting only answers the invitation. The menu stays ReceivedInvite until
            // OnEstablish brings the voice group and starts the talk.
            VRMeetingMultiplayerManager.instance.SendPrivateTalkResponseMessage(userId, true);
        }

        // The menu's cancel button: decline the invitation, take it back, or end the talk.
        private void OnTalkCancel(string userId)
        {
            IPrivateTalkMenuController menu;
            if (!menus.TryGetValue(userId, out menu))
            {
                return;
            }
            // An invitee declines with a response message. In every other state (waiting, talking
            // or holding) a disconnection status goes out, which the other side handles in
            // OnStatus.
            if (menu.Status == PrivateTalkStatus.ReceivedInvite)
            {
                VRMeetingMultiplayerManager.instance.SendPrivateTalkResponseMessage(userId, false);
            }
            else
            {
                VRMeetingMultiplayerManager.instance.SendPrivateTalkStatusMessage(userId, PrivateTalkStatus.ChannelDisconnected);
            }
            // A talk ended here closes its menu at once, unlike one ended remotely, which closes
            // after ClosedMenuDelay.
            EndTalk(userId, menu);
            menu.Close(null);
        }

        private void StartTalk(string userId, IPrivateTalkMenuController menu)
        {
            VoiceChat.StartSpeakingToGroup(menu.VoiceGroupId);
            // A started status is what later makes EndTalk free this group.
            menu.SetStatus(PrivateTalkStatus.StartPrivateTalk);
            // Through OnPrivateTalkStart this sets privateTalkUserId, so IsPrivateTalking turns
            // true.
            EventBus.TriggerEvent(new PrivateTalkStartEvent(userId));
        }

        private void Hold(IPrivateTalkMenuController menu, bool isHolding)
        {
            if (isHolding)
            {
                // Holding keeps the group, so resuming only has to start speaking to it again.
                VoiceChat.StopSpeakingToGroup(menu.VoiceGroupId);
            }
            else
            {
                VoiceChat.StartSpeakingToGroup(menu.VoiceGroupId);
            }
            menu.SetStatus(isHolding ? PrivateTalkStatus.HoldPrivateTalk : PrivateTalkStatus.StartPrivateTalk);
        }

        private void EndTalk(string userId, IPrivateTalkMenuController menu)
        {
            // Removed first, so later messages from this user find no entry.
            menus.Remove(userId);
            // Invitations never got a voice group, so only a started or held talk frees one and
            // raises the stop event.
            if (menu.Status == PrivateTalkStatus.StartPrivateTalk || menu.Status == PrivateTalkStatus.HoldPrivateTalk)
            {
                VoiceChat.StopSpeakingToGroup(menu.VoiceGroupId);
                VoiceChat.RemoveVoiceGroup(menu.VoiceGroupId);
                EventBus.TriggerEvent(new PrivateTalkStopEvent(userId));
            }
        }

        private void OpenMenu(string userId, PrivateTalkStatus status)
        {
            IPrivateTalkMenuController menu = null;
            // In non-VR mode the viewer canvas's 2D menu is used in place of a new prefab
            // instance.
            if (VRSystem.instance.IsNonVRMode)
            {
                // The viewer's canvas hands its 2D menu back within the event.
                EventBus.TriggerEvent(new ViewerModeRetrievePrivateTalkMenuEvent());
                menu = viewerMenu;
                viewerMenu = null;
            }
            // Falls back to the prefab in VR mode, or when no viewer menu was handed back.
            if (menu == null)
            {
                menu = Instantiate(privateTalkMenuPrefab).GetComponent<IPrivateTalkMenuController>();
            }
            // The indexer replaces any earlier entry for the user rather than throwing.
            menus[userId] = menu;
            // Callbacks are registered before the menu is shown, so its buttons reach this manager
            // from the start.
            menu.RegisterCallback(OnHoldTalk, OnAgreeTalk, OnTalkCancel);
            menu.Open(null);
            menu.ShowMenu(userId);
            menu.SetStatus(status);
        }

        private IEnumerator CloseLater(IPrivateTalkMenuController menu)
        {
            yield return new WaitForSeconds(ClosedMenuDelay);
            if (menu != null)
            {
                menu.Close(null);
            }
        }

        private void OnViewerModeReturnPrivateTalkMenu(ViewerModeReturnPrivateTalkMenuEvent theEvent)
        {
            viewerMenu = theEvent.menuController;
        }

        /// <summary>
        /// Looked up again on every access, through VRMeetingVoiceChatManager.instance.
        /// </summary>
        private static IVoiceChat VoiceChat
        {
            get { return VRMeetingVoiceChatManager.instance.GetComponent<IVoiceChat>(); }
        }

        /// <summary>
        /// Whether a private talk may be started with the user: an online user other than me, while I am in no
        /// private talk.
        /// </summary>
        public static bool IsUserAvailablePrivateTalk(string userId)
        {
            // The null test on the data manager comes before any use of its users data.
            if (string.IsNullOrEmpty(userId) || VRMeetingDataManager.instance == null
                || userId == VRMeetingDataManager.instance.UsersData.Me.Profile.Id
                || VRMeetingDataManager.instance.UsersData.GetOnlineUser(userId) == null)
            {
                return false;
            }
            // With no manager in the scene, the user counts as not talking, so only the user
            // checks above decide.
            return instance == null || !instance.IsPrivateTalking();
        }
    }
}
