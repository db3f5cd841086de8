/*
 * Drives one user's row in a scrollable host-control list. SetupData binds the User, shows the
 * user button only for enterprise users and records whether the user is an enterprise host. The
 * row turns clicks on its child lock buttons and on the user icon into (userId, command, value)
 * callbacks to the one listener set by AddEventListener. Lock buttons are collected once in Awake,
 * so they must already be children when the object awakes. While enabled, the row listens for
 * voice-chat events and toggles its speaking icon when an event names this row's user. Button
 * interactivity follows both the lockable flag and the row's visibility.
 */
using UnityEngine;
using TMPro;
using VRMeeting.Menu.InteractionMenu;
using System;
using VRMeeting.Users;
using UnityEngine.UI;
using VRMeeting.Events.VoiceChat;
using CommonComponent;

namespace VRMeeting.NORVATEC.UI.Panel.HostControl
{
    public class NORVATECHostControlHostItem : ScrollableItem
    {
        [SerializeField]
        private TextMeshProUGUI nameText;

        private User user;

        /// <summary>
        /// True only when the bound user is both host and enterprise; OnUserIconClick sends the
        /// opposite of this value for AssignCoHost.
        /// </summary>
        private bool isHost;

        /// <summary>
        /// Set by SetLockEnable; while false, visibility changes and SetLockBtnEnable leave the
        /// buttons untouched.
        /// </summary>
        private bool isLockable;

        [SerializeField]
        private InteractButton userBtn;

        private NORVATECPanelHostControlLockBtn[] lockBtnArray;

        /// <summary>
        /// Holds a single listener: AddEventListener replaces it rather than adding to it, so only
        /// the last caller receives commands.
        /// </summary>
        private Action<string, HostControlCommand, bool> onTriggerCmdEvent;

        [SerializeField]
        private Image speakIcon;

        private void OnEnable()
        {
            EventBus.StartListeningEvent<VoiceChatOtherPlayerStartedSpeakingEvent>(OnOtherPlayerStartedSpeaking);
            EventBus.StartListeningEvent<VoiceChatOtherPlayerStoppedSpeakingEvent>(OnOtherPlayerStoppedSpeaking);
        }

        private void OnDisable()
        {
            EventBus.StopListeningEvent<VoiceChatOtherPlayerStartedSpeakingEvent>(OnOtherPlayerStartedSpeaking);
            EventBus.StopListeningEvent<VoiceChatOtherPlayerStoppedSpeakingEvent>(OnOtherPlayerStoppedSpeaking);
        }

        private void Awake()
        {
            // Each button found here reports back through OnLockBtnClick, passing its own
            // TriggerCommand.
            lockBtnArray = GetComponentsInChildren<NORVATECPanelHostControlLockBtn>();
            foreach (NORVATECPanelHostControlLockBtn lockBtn in lockBtnArray)
            {
                lockBtn.AddEventListener(OnLockBtnClick);
            }
        }

        public void SetupData(User inUser)
        {
            user = inUser;
            bool isUserEnterprise = HostControlHelper.IsEnterpriseUser(inUser);
            isHost = HostControlHelper.IsEnterpriseHost(inUser);
            if (userBtn != null)
            {
                userBtn.gameObject.SetActive(isUserEnterprise);
            }

            // Clears any speaking icon left from an earlier binding before the new user's events
            // arrive.
            SetUserSpeak(user.Profile.Id, false);

            nameText.text = user.Profile.Name;
        }

        public void AddEventListener(Action<string, HostControlCommand, bool> clickEvent)
        {
            onTriggerCmdEvent = clickEvent;
        }

        public void OnUserIconClick()
        {
            string userId = user.Profile.Id;
            // Requests the toggle: true for a user who is not an enterprise host, false for one
            // who already is.
            onTriggerCmdEvent.Invoke(userId, HostControlCommand.AssignCoHost, !isHost);
        }

        private void OnLockBtnClick(HostControlCommand command)
        {
            // The button state is flipped locally before the listener is told, so the UI shows the
            // new value at once; an unlocked button sends toLock = true.
            bool toLock = !IsLocked(command);
            SetLockBtnLocked(command, toLock);
            string userId = user.Profile.Id;
            onTriggerCmdEvent.Invoke(userId, command, toLock);
        }

        /// <summary>
        /// Only the first button whose TriggerCommand matches is updated; a command with no
        /// matching button is ignored.
        /// </summary>
        public void SetLockBtnLocked(HostControlCommand command, bool isLock)
        {
            foreach (NORVATECPanelHostControlLockBtn lockBtn in lockBtnArray)
            {
                if (lockBtn.TriggerCommand == command)
                {
                    lockBtn.SetLocked(isLock);
                    return;
                }
            }
        }

        public void SetLockBtnEnable(bool isEnable)
        {
            // Nothing changes while the row is not lockable or not visible, so this call never
            // turns a hidden row's buttons back on.
            if (!isLockable || !isVisible)
            {
                return;
            }
            UpdateBtnEnable(isEnable);
        }

        private void UpdateBtnEnable(bool isEnable)
        {
            foreach (NORVATECPanelHostControlLockBtn lockBtn in lockBtnArray)
            {
                lockBtn.SetEnable(isEnable);

            }

            // The user button is touched only when SetupData left it active, that is, for
            // enterprise users.
            if (userBtn != null && userBtn.gameObject.activeSelf)
            {
                userBtn.SetBtnEnable(isEnable);
                userBtn.SetColliderEnable(isEnable);
            }
        }

        public bool IsLocked(HostControlCommand command)
        {
            foreach (NORVATECPanelHostControlLockBtn lockBtn in lockBtnArray)
            {
                if (lockBtn.TriggerCommand == command)
                {
                    return lockBtn.IsLocked;
                }
            }
            // A command with no matching button counts as unlocked, so OnLockBtnClick would
            // request a lock for it.
            return false;
        }

        public bool IsHost
        {
            get
            {
                return isHost;
            }
        }

        private void OnOtherPlayerStartedSpeaking(VoiceChatOtherPlayerStartedSpeakingEvent theEvent)
        {
            SetUserSpeak(theEvent.playerId, true);
        }

        private void OnOtherPlayerStoppedSpeaking(VoiceChatOtherPlayerStoppedSpeakingEvent theEvent)
        {
            SetUserSpeak(theEvent.playerId, false);
        }

        private void SetUserSpeak(string userId, bool isSpeaking)
        {
            if (user == null || speakIcon == null)
            {
                return;
            }
            // Activity is changed only when it differs from the wanted state, which avoids
            // redundant SetActive calls.
            if (userId == user.Profile.Id && speakIcon.gameObject.activeSelf != isSpeaking)
            {
                speakIcon.gameObject.SetActive(isSpeaking);
            }
        }

        public void SetLockEnable(bool isLockable)
        {
            this.isLockable = isLockable;
            UpdateBtnEnable(isLockable);
        }

        /// <summary>
        /// Override of the ScrollableItem hook: rows that are not lockable ignore it, and lockable
        /// rows enable their buttons only while visible.
        /// </summary>
        protected override void SetItemVisible(bool isVisible)
        {
            if (!isLockable)
            {
                return;
            }
            UpdateBtnEnable(isVisible);
        }

        public void UpdateNameText(string content)
        {
            string nameString = user.Profile.Name;
            // content is a format string with {0} for the name; "{0} (Host)" with the name X gives
            // "X (Host)", and null or empty content shows the bare name.
            nameText.text = string.IsNullOrEmpty(content) ? nameString : string.Format(content, nameString);
        }
    }
}
