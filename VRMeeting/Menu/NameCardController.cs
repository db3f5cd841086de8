/*
 * Runs the card that floats above one avatar. It takes the user's id, name, device, host flag and
 * avatar, and keeps flags for mute, speaking, BRB mode, 360 video and forced showing. While
 * enabled, it listens to voice, mute, BRB, host, force-show and avatar-removal events, acting only
 * on those for its own user id. RefreshState picks the view state by a fixed priority and passes
 * the shared Visibility mode with the forced flag. LateUpdate keeps the view placed each frame,
 * and the card destroys itself along with its avatar.
 */
using CommonComponent;
using LanneVo;
using UnityEngine;
using VRMeeting.Events.AvatarEvents;
using VRMeeting.Events.Multiplayer;
using VRMeeting.Events.NameCard;
using VRMeeting.Events.VoiceChat;

namespace VRMeeting.Menu
{
    /// <summary>
    /// Name card shown above an avatar.
    /// </summary>
    public class NameCardController : MonoBehaviour
    {
        /// <summary>
        /// When name cards are shown; the first three are the choices of the general settings menu, in its order.
        /// The card view knows the RealIdentity modes and AlwaysHide: always showing is showing the default card, and
        /// automatic (the rooms' mode) ignores the default card, so a card shows while its user speaks or is away.
        /// </summary>
        public enum VisibilityMode
        {
            RealIdentity_And_ShowDefaultNameCard,
            RealIdentity_And_IgnoreDefaultNameCard,
            AlwaysHide,
            RealIdentity_And_OnlyShowBFbuttonPressCard,
            AlwaysShow = RealIdentity_And_ShowDefaultNameCard,
            AllTheTime = AlwaysShow,
            Automatic = RealIdentity_And_IgnoreDefaultNameCard,
        }

        /// <summary>
        /// How name cards show now (the general settings' choice).
        /// </summary>
        public static VisibilityMode Visibility = VisibilityMode.RealIdentity_And_ShowDefaultNameCard;

        /// <summary>
        /// Offset handed to the view together with the head transform in SetAvatarTransform.
        /// </summary>
        private static readonly float HeadOffset = 0.25f;

        private NameCardView view;
        private GameObject avatarObj;
        private string userId;
        private bool isMute;
        private bool isSpeaking;
        private bool isBRBMode;
        private bool isPlaying360Video;
        private bool isForcedToShow;

        /// <summary>
        /// Found lazily among the children, inactive ones included, so a hidden view is still
        /// found. It can stay null, which is why callers use ?. or check it.
        /// </summary>
        private NameCardView View
        {
            get
            {
                if (view == null)
                {
                    view = GetComponentInChildren<NameCardView>(true);
                }
                return view;
            }
        }

        public void SetName(string name)
        {
            View?.SetNameText(name);
        }

        public void SetId(string id)
        {
            userId = id;
        }

        public void SetDevice(VRHeadSetDevice headSetDevice)
        {
            View?.SetDevice(headSetDevice);
        }

        // The card floats over the avatar's head (or its root while the avatar has no head bone).
        public void SetAvatarTransform(GameObject avatarObj)
        {
            this.avatarObj = avatarObj;
            LanneVoController controller = avatarObj == null ? null : avatarObj.GetComponent<LanneVoController>();
            // A missing LanneVoController or head falls back to the avatar's root, and a null
            // avatar gives a null head.
            Transform head = controller != null && controller.Head != null ? controller.Head : (avatarObj == null ? null : avatarObj.transform);
            View?.SetHeadTransform(head, HeadOffset);
        }

        public void SetFaceTarget(Transform faceTarget)
        {
            View?.SetFaceTarget(faceTarget);
        }

        public void InitializeMuteStatue()
        {
            // With no multiplayer manager, the user counts as unmuted.
            isMute = VRMeeting.Multiplayer.VRMeetingMultiplayerManager.instance != null && VRMeeting.Multiplayer.VRMeetingMultiplayerManager.instance.IsPlayerMute(userId);
            View?.SetMuteIconVisible(isMute);
        }

        public void SetIsBRBMode(bool isBRBMode)
        {
            this.isBRBMode = isBRBMode;
            RefreshState();
        }

        // The host icon (the user's host flag, kept up to date from his player properties).
        public void SetIsHost(bool isHost)
        {
            if (View == null)
            {
                return;
            }
            if (isHost)
            {
                View.SetAsHost();
            }
            else
            {
                View.SetAsParticipant();
            }
        }

        public void SetIsPlaying360Video(bool isPlaying360Video)
        {
            this.isPlaying360Video = isPlaying360Video;
            RefreshState();
        }

        public void Open()
        {
            // The object is activated before the coroutine starts, since Unity can't start a
            // coroutine on an inactive object. The view's Show is handed RefreshState.
            gameObject.SetActive(true);
            if (View != null)
            {
                StartCoroutine(View.Show(RefreshState));
            }
        }

        private void RefreshState()
        {
            if (View == null)
            {
                return;
            }
            // Priority is BRB mode, then 360 video, then speaking, else default. For example, a
            // user who speaks while in BRB mode keeps the BRB state; when BRB ends, the speaking
            // state shows, since isSpeaking was kept.
            if (isBRBMode)
            {
                View.SetBRBState(Visibility, isForcedToShow);
            }
            else if (isPlaying360Video)
            {
                View.Set360VideoState(Visibility, isForcedToShow);
            }
            else if (isSpeaking)
            {
                View.SetSpeakingState(Visibility, isForcedToShow);
            }
            else
            {
                View.SetDefaultState(Visibility, isForcedToShow);
            }
        }

        private void OnEnable()
        {
            // Subscriptions pair one-to-one with OnDisable, so a disabled or destroyed card
            // receives no events.
            EventBus.StartListeningEvent<VoiceChatOtherPlayerStartedSpeakingEvent>(OnStartedSpeaking);
            EventBus.StartListeningEvent<VoiceChatOtherPlayerStoppedSpeakingEvent>(OnStoppedSpeaking);
            EventBus.StartListeningEvent<VRMeetingMultiplayerOtherPlayerMuteStateChangedEvent>(OnMuteStateChanged);
            EventBus.StartListeningEvent<OnOtherPlayerBRBModeChangedEvent>(OnBRBModeChanged);
            EventBus.StartListeningEvent<VRMeetingMultiplayerUserIsHostChangeEvent>(OnIsHostChanged);
            EventBus.StartListeningEvent<ForceShowNameCardEvent>(OnForceShow);
            EventBus.StartListeningEvent<UnforceShowNameCardEvent>(OnUnforceShow);
            EventBus.StartListeningEvent<DestroyAvatarEvent>(OnDestroyAvatar);
        }

        private void OnDisable()
        {
            EventBus.StopListeningEvent<VoiceChatOtherPlayerStartedSpeakingEvent>(OnStartedSpeaking);
            EventBus.StopListeningEvent<VoiceChatOtherPlayerStoppedSpeakingEvent>(OnStoppedSpeaking);
            EventBus.StopListeningEvent<VRMeetingMultiplayerOtherPlayerMuteStateChangedEvent>(OnMuteStateChanged);
            EventBus.StopListeningEvent<OnOtherPlayerBRBModeChangedEvent>(OnBRBModeChanged);
            EventBus.StopListeningEvent<VRMeetingMultiplayerUserIsHostChangeEvent>(OnIsHostChanged);
            EventBus.StopListeningEvent<ForceShowNameCardEvent>(OnForceShow);
            EventBus.StopListeningEvent<UnforceShowNameCardEvent>(OnUnforceShow);
            EventBus.StopListeningEvent<DestroyAvatarEvent>(OnDestroyAvatar);
        }

        private void LateUpdate()
        {
            View?.UpdateViewTransform();
        }

        // The card goes with its avatar (the player left the room, or the room was left).
        private void OnDestroyAvatar(DestroyAvatarEvent eventArg)
        {
            // The null check keeps a card with no avatar from being destroyed by an event whose
            // avatar is also null.
            if (avatarObj != null && eventArg.avatarObj == avatarObj) { Destroy(gameObject); }
        }

        private void OnStartedSpeaking(VoiceChatOtherPlayerStartedSpeakingEvent eventArg)
        {
            // Handlers match on userId, so SetId must be called before events can reach the right
            // card.
            if (eventArg.playerId == userId) { isSpeaking = true; RefreshState(); }
        }

        private void OnStoppedSpeaking(VoiceChatOtherPlayerStoppedSpeakingEvent eventArg)
        {
            if (eventArg.playerId == userId) { isSpeaking = false; RefreshState(); }
        }

        private void OnMuteStateChanged(VRMeetingMultiplayerOtherPlayerMuteStateChangedEvent eventArg)
        {
            // Mute only toggles the icon; it doesn't change the state RefreshState picks.
            if (eventArg.senderPlayerId == userId) { isMute = eventArg.isMute; View?.SetMuteIconVisible(isMute); }
        }

        private void OnBRBModeChanged(OnOtherPlayerBRBModeChangedEvent eventArg)
        {
            if (eventArg.userId == userId) { SetIsBRBMode(eventArg.isBRBMode); }
        }

        private void OnIsHostChanged(VRMeetingMultiplayerUserIsHostChangeEvent eventArg)
        {
            if (eventArg.senderPlayerId == userId) { SetIsHost(eventArg.isHost); }
        }

        private void OnForceShow(ForceShowNameCardEvent eventArg)
        {
            // Forcing doesn't pick a state. It is passed, with the Visibility mode, to whichever
            // state RefreshState sets.
            if (eventArg.targetUserId == userId) { isForcedToShow = true; RefreshState(); }
        }

        private void OnUnforceShow(UnforceShowNameCardEvent eventArg)
        {
            if (eventArg.targetUserId == userId) { isForcedToShow = false; RefreshState(); }
        }
    }
}
