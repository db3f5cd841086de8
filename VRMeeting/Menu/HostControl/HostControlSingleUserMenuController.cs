/*
 * Drives one user's row in the host control menu. The parent binds a User through SetupData and
 * passes itself in through SetHostControlMenuViewRef. Each click handler raises a host-control UI
 * event keyed by the user's profile id, then calls back into the parent HostControlMenuView.
 * Because the click handlers dereference userData and the parent reference without checks, both
 * setup calls must come before any click. The SwitchTo, Is and hover methods only forward to the
 * row's own view. Voice-chat events toggle the speaking icon only when the speaker's id matches
 * this row's user.
 */
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.HostControl;
using VRMeeting.Events.VoiceChat;
using VRMeeting.HostControl;
using VRMeeting.Users;

namespace VRMeeting.Menu.HostControl
{
    public class HostControlSingleUserMenuController : MonoBehaviour
    {
        /// <summary>
        /// The row's own view, assigned in the inspector. Every button-state change and query goes
        /// through it.
        /// </summary>
        [SerializeField] private HostControlSingleUserMenuView menuView;
        /// <summary>
        /// The parent menu, set only through SetHostControlMenuViewRef. The click and press-up
        /// handlers use it unchecked, while the two ShowAddOne methods check it for null first.
        /// </summary>
        private HostControlMenuView hostControlMenuView;
        /// <summary>
        /// The bound user, which stays null until SetupData runs. The speaking handlers guard
        /// against null here, but the click handlers do not.
        /// </summary>
        private User userData;

        /// <summary>
        /// Subscribing in OnEnable and unsubscribing in OnDisable means a disabled row receives no
        /// speaking events. It also keeps the bus from holding a handler for a row that is switched
        /// off.
        /// </summary>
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

        // Interface for calling by parent component, show user's name on the text of this component
        public void SetupData(User inUser, bool inIsHost)
        {
            // A null inUser or Profile throws here, before userData is stored or the view changes.
            Debug.Log("[HostControlSingleUserMenuController][SetupData][Enter] inUser : " + inUser.Profile.Name + ", isHost : " + inIsHost);

            // Save data
            userData = inUser;

            // Setup userName in text
            menuView.SetUserName(userData.Profile.Name);                        
            
            // Setup assign cohost button text
            if (inIsHost)
            {
                // A host row shows the unassign action and hides every lock button. A non-host row
                // only switches to the assign button and leaves its lock buttons as they were.
                menuView.SwitchToUnAssignCoHostBtn();
                menuView.HideAllLockBtns();
            }
            else
            {
                menuView.SwitchToAssignCoHostBtn();
            }

            Debug.Log("[HostControlSingleUserMenuController][SetupData][Leave]");
        }

        public void SetHostControlMenuViewRef(HostControlMenuView inMenuView)
        {
            this.hostControlMenuView = inMenuView;
        }

        public void OnMuteButtonClick()
        {
            Debug.Log("[HostControlSingleUserMenuController][OnMuteButtonClick][Enter] id : " + userData.Profile.Id+" , name : "+userData.Profile.Name);

            // The flag passed as true requests mute, and the un-mute handler sends the same event
            // type with false. Every mute and lock handler raises its event first and only then
            // asks the parent to update its lock-all buttons.
            EventBus.TriggerEvent(new HostControlUiTriggerMuteSingleUsersEvent(userData.Profile.Id, true));
                        
            hostControlMenuView.UpdateLockAllIndividualBtnStatus();

            Debug.Log("[HostControlSingleUserMenuController][OnMuteButtonClick][Leave]");
        }

        public void OnUnMuteButtonClick()
        {
            Debug.Log("[HostControlSingleUserMenuController][OnUnMuteButtonClick][Enter] id : " + userData.Profile.Id + " , name : " + userData.Profile.Name);

            EventBus.TriggerEvent(new HostControlUiTriggerMuteSingleUsersEvent(userData.Profile.Id, false));

            hostControlMenuView.UpdateLockAllIndividualBtnStatus();            

            Debug.Log("[HostControlSingleUserMenuController][OnUnMuteButtonClick][Leave]");
        }

        public void OnLockTeleportButtonClick()
        {
            Debug.Log("[HostControlSingleUserMenuController][OnLockTeleportButtonClick][Enter] id : " + userData.Profile.Id + " , name : " + userData.Profile.Name);

            EventBus.TriggerEvent(new HostControlUiTriggerLockTeleportSingleUserEvent(userData.Profile.Id, true));

            hostControlMenuView.UpdateLockAllIndividualBtnStatus();            

            Debug.Log("[HostControlSingleUserMenuController][OnLockTeleportButtonClick][Leave]");
        }

        public void OnUnLockTeleportButtonClick()
        {
            Debug.Log("[HostControlSingleUserMenuController][OnUnLockTeleportButtonClick][Enter] id : " + userData.Profile.Id + " , name : " + userData.Profile.Name);

            EventBus.TriggerEvent(new HostControlUiTriggerLockTeleportSingleUserEvent(userData.Profile.Id, false));

            // Unlocking teleport also releases lock-to-seat, so this path never leaves the seat
            // lock on with teleport free. One click therefore raises two events and calls the
            // parent update twice.
            OnUnLockToSeatButtonClick();

            hostControlMenuView.UpdateLockAllIndividualBtnStatus();            

            Debug.Log("[HostControlSingleUserMenuController][OnUnLockTeleportButtonClick][Leave]");
        }

        public void OnLockShareButtonClick()
        {
            Debug.Log("[HostControlSingleUserMenuController][OnLockShareButtonClick][Enter] id : " + userData.Profile.Id + " , name : " + userData.Profile.Name);

            EventBus.TriggerEvent(new HostControlUiTriggerLockShareSingleUserEvent(userData.Profile.Id, true));
            
            hostControlMenuView.UpdateLockAllIndividualBtnStatus();            

            Debug.Log("[HostControlSingleUserMenuController][OnLockShareButtonClick][Leave]");
        }

        public void OnUnLockShareButtonClick()
        {
            Debug.Log("[HostControlSingleUserMenuController][OnUnLockShareButtonClick][Enter] id : " + userData.Profile.Id + " , name : " + userData.Profile.Name);

            EventBus.TriggerEvent(new HostControlUiTriggerLockShareSingleUserEvent(userData.Profile.Id, false));

            hostControlMenuView.UpdateLockAllIndividualBtnStatus();            

            Debug.Log("[HostControlSingleUserMenuController][OnUnLockShareButtonClick][Leave]");
        }

        public void OnLockToSeatButtonClick()
        {
            Debug.Log("[HostControlSingleUserMenuController][OnLockToSeatButtonClick][Enter] id : " + userData.Profile.Id + " , name : " + userData.Profile.Name);

            // Locking to a seat first locks teleport, the mirror of the unlock path. The seat
            // event follows the teleport event, and the parent update runs twice: once inside
            // OnLockTeleportButtonClick and once below.
            OnLockTeleportButtonClick();

            EventBus.TriggerEvent(new HostControlUiTriggerLockToSeatSingleUserEvent(userData.Profile.Id, true));
            
            hostControlMenuView.UpdateLockAllIndividualBtnStatus();            

            Debug.Log("[HostControlSingleUserMenuController][OnLockToSeatButtonClick][Leave]");
        }

        public void OnUnLockToSeatButtonClick()
        {
            Debug.Log("[HostControlSingleUserMenuController][OnLockToSeatButtonClick][Enter] id : " + userData.Profile.Id + " , name : " + userData.Profile.Name);
            
            // Raises only the seat event; the teleport lock stays as it was. When reached from
            // OnUnLockTeleportButtonClick, the teleport unlock event has already been raised.
            EventBus.TriggerEvent(new HostControlUiTriggerLockToSeatSingleUserEvent(userData.Profile.Id, false));

            hostControlMenuView.UpdateLockAllIndividualBtnStatus();            
            
            Debug.Log("[HostControlSingleUserMenuController][OnLockToSeatButtonClick][Leave]");
        }

        public void OnAssignCoHostButtonClick()
        {
            Debug.Log("[HostControlSingleUserMenuController][OnAssignCoHostButtonClick][Enter] id : " + userData.Profile.Id + " , name : " + userData.Profile.Name);         

            // Reset all back for this user            
            EventBus.TriggerEvent(new HostControlUiTriggerMuteSingleUsersEvent(userData.Profile.Id, false));
            EventBus.TriggerEvent(new HostControlUiTriggerLockTeleportSingleUserEvent(userData.Profile.Id, false));
            EventBus.TriggerEvent(new HostControlUiTriggerLockShareSingleUserEvent(userData.Profile.Id, false));
            EventBus.TriggerEvent(new HostControlUiTriggerLockToSeatSingleUserEvent(userData.Profile.Id, false));


            // The four clears are raised before the assignment, so the user is un-muted and has
            // every lock released by the time the co-host event goes out. The row is then removed
            // from the parent by profile id, and the parent update runs after that removal.
            EventBus.TriggerEvent(new HostControlUiTriggerAssignCoHostSingleUserEvent(userData.Profile.Id));
            hostControlMenuView.RemoveSingleUser(userData.Profile.Id);

            hostControlMenuView.UpdateLockAllIndividualBtnStatus();            

            Debug.Log("[HostControlSingleUserMenuController][OnAssignCoHostButtonClick][Leave]");
        }

        public void OnUnAssignCoHostButtonClick()
        {
            Debug.Log("[HostControlSingleUserMenuController][OnUnAssignCoHostButtonClick][Enter] id : " + userData.Profile.Id + " , name : " + userData.Profile.Name);
                    
            EventBus.TriggerEvent(new HostControlUiTriggerUnAssignCoHostSingleUserEvent(userData.Profile.Id));

            // Unassigning raises its event and removes the row from the parent's host list by id.
            // Unlike the other handlers, it does not clear any state and does not call the
            // parent's lock-all update.
            hostControlMenuView.RemoveSingleHostUser(userData.Profile.Id);

            Debug.Log("[HostControlSingleUserMenuController][OnUnAssignCoHostButtonClick][Leave]");
        }

        /// <summary>
        /// The SwitchTo methods change only which button of a pair the view shows. They raise no
        /// event and do not notify the parent.
        /// </summary>
        public void SwitchToMuteBtn()
        {
            menuView.SwitchToMuteBtn();
        }

        public void SwitchToUnMuteBtn()
        {
            menuView.SwitchToUnMuteBtn();
        }

        public void SwitchToLockShareBtn()
        {
            menuView.SwitchToLockShareBtn();
        }

        public void SwitchToUnLockShareBtn()
        {
            menuView.SwitchToUnLockShareBtn();
        }

        public void SwitchToLockTeleportBtn()
        {
            menuView.SwitchToLockTeleportBtn();
        }

        public void SwitchToUnLockTeleportBtn()
        {
            menuView.SwitchToUnLockTeleportBtn();
        }

        public void SwitchToLockToSeatBtn()
        {
            menuView.SwitchToLockToSeatBtn();
        }

        public void SwitchToUnLockToSeatBtn()
        {
            menuView.SwitchToUnLockToSeatBtn();
        }                                       

        /// <summary>
        /// The hover helpers do nothing when menuView is null. The SwitchTo and Is methods, by
        /// contrast, dereference menuView directly.
        /// </summary>
        public void ShowMuteBtnHoverBgGo(bool inShow)
        {
            if (null != menuView)
            {
                menuView.ShowMuteBtnHoverBgGo(inShow);
            }
        }

        public void ShowLockTeleportBtnHoverBgGo(bool inShow)
        {
            if (null != menuView)
            {
                menuView.ShowLockTeleportBtnHoverBgGo(inShow);
            }
        }

        public void ShowLockSharingBtnHoverBgGo(bool inShow)
        {
            if (null != menuView)
            {
                menuView.ShowLockSharingBtnHoverBgGo(inShow);
            }
        }

        public void ShowLockToSeatBtnHoverBgGo(bool inShow)
        {
            if (null != menuView)
            {
                menuView.ShowLockSharingBtnHoverBgGo(inShow);
            }
        }

        /// <summary>
        /// Each Is query reports which half of a toggle pair the view currently shows. A row's mute
        /// and lock state can therefore be read from its visible buttons alone.
        /// </summary>
        public bool IsMuteBtnActive()
        {
            return menuView.IsMuteBtnActive();
        }

        public bool IsUnMuteBtnActive()
        {
            return menuView.IsUnMuteBtnActive();
        }

        public bool IsLockTeleportBtnActive()
        {
            return menuView.IsLockTeleportBtnActive();
        }

        public bool IsUnLockTeleportBtnActive()
        {
            return menuView.IsUnLockTeleportBtnActive();
        }

        public bool IsLockShareBtnActive()
        {
            return menuView.IsLockShareBtnActive();
        }

        public bool IsUnLockShareBtnActive()
        {
            return menuView.IsUnLockShareBtnActive();
        }

        public bool IsLockToSeatBtnActive()
        {
            return menuView.IsLockToSeatBtnActive();
        }

        public bool IsUnLockToSeatBtnActive()
        {
            return menuView.IsUnLockToSeatBtnActive();
        }

        /// <summary>
        /// Press-up notices are forwarded to the parent without changing anything in this row. They
        /// require SetHostControlMenuViewRef to have been called.
        /// </summary>
        public void InformRootMenuSingleUserMuteBtnPressUp()
        {
            Debug.Log("[HostControlSingleUserMenuController][InformRootMenuSingleUserMuteBtnPressUp]");
            hostControlMenuView.BeInformedSingleUserMuteBtnPressUp();
        }

        public void InformRootMenuSingleUserUnMuteBtnPressUp()
        {
            Debug.Log("[HostControlSingleUserMenuController][InformRootMenuSingleUserUnMuteBtnPressUp]");

            hostControlMenuView.BeInformedSingleUserUnMuteBtnPressUp();
        }

        public void InformRootMenuSingleUserLockTeleportBtnPressUp()
        {
            Debug.Log("[HostControlSingleUserMenuController][InformRootMenuSingleUserLockTeleportBtnPressUp]");            

            hostControlMenuView.BeInformedSingleUserLockTeleportBtnPressUp();
        }

        public void InformRootMenuSingleUserUnLockTeleportBtnPressUp()
        {
            Debug.Log("[HostControlSingleUserMenuController][InformRootMenuSingleUserUnLockTeleportBtnPressUp]");            

            hostControlMenuView.BeInformedSingleUserUnLockTeleportBtnPressUp();
        }

        public void InformRootMenuSingleUserLockShareBtnPressUp()
        {
            Debug.Log("[HostControlSingleUserMenuController][InformRootMenuSingleUserLockShareBtnPressUp]");            

            hostControlMenuView.BeInformedSingleUserLockShareBtnPressUp();
        }

        public void InformRootMenuSingleUserUnLockShareBtnPressUp()
        {
            Debug.Log("[HostControlSingleUserMenuController][InformRootMenuSingleUserUnLockShareBtnPressUp]");            

            hostControlMenuView.BeInformedSingleUserUnLockShareBtnPressUp();
        }

        public void InformRootMenuSingleUserLockToSeatBtnPressUp()
        {
            Debug.Log("[HostControlSingleUserMenuController][InformRootMenuSingleUserLockToSeatBtnPressUp]");

            hostControlMenuView.BeInformedSingleUserLockToSeatBtnPressUp();            
        }

        public void InformRootMenuSingleUserUnLockToSeatBtnPressUp()
        {
            Debug.Log("[HostControlSingleUserMenuController][InformRootMenuSingleUserUnLockToSeatBtnPressUp]");

            hostControlMenuView.BeInformedSingleUserUnLockToSeatBtnPressUp();
        }

        /// <summary>
        /// Passes the collider straight to the row's view; this controller keeps no copy of it.
        /// </summary>
        public void SetValidArea(Collider inCollider)
        {
            menuView.SetValidArea(inCollider);
        }

        /// <summary>
        /// Sets all four toggles from one data snapshot without raising any event or calling the
        /// parent. A set flag shows the undo button. For example, IsMute true with IsLockShare
        /// false shows UnMute and LockShare. A null inData throws in the log line before any button
        /// changes.
        /// </summary>
        public void UpdateButtonStatus(HostControlIndividualUserData inData)
        {            
            Debug.Log("[HostControlSingleUserMenuController][UpdateButtonStatus] data : "+inData.ToString());

            // Update Mute button status
            if (inData.IsMute)
            {
                menuView.SwitchToUnMuteBtn();
            }
            else
            {
                menuView.SwitchToMuteBtn();                
            }

            // Update LockTeleport button status
            if (inData.IsLockTeleport)
            {
                menuView.SwitchToUnLockTeleportBtn();
            }
            else
            {
                menuView.SwitchToLockTeleportBtn();
            }

            // Update LockShare button status
            if (inData.IsLockShare)
            {
                menuView.SwitchToUnLockShareBtn();
            }
            else
            {
                menuView.SwitchToLockShareBtn();
            }

            // Update LockToSeat button status
            if (inData.IsLockToSeat)
            {
                menuView.SwitchToUnLockToSeatBtn();
            }
            else
            {
                menuView.SwitchToLockToSeatBtn();
            }
        }

        /// <summary>
        /// This event arrives for every remote player. The id check lights the icon only on the row
        /// bound to that player, and a row with no bound user ignores it.
        /// </summary>
        private void OnOtherPlayerStartedSpeaking(VoiceChatOtherPlayerStartedSpeakingEvent inEvent)
        {
            Debug.Log("[HostControlSingleUserMenuController][OnOtherPlayerStartedSpeaking] user : " + inEvent.playerId);
            if ((null != this.userData) && (inEvent.playerId == this.userData.Profile.Id))
            {
                this.menuView.ShowUserSpeakIcon(true);
            }
        }

        /// <summary>
        /// Clears the icon only for the matching user, so a stop event for another player leaves
        /// this row's icon unchanged.
        /// </summary>
        private void OnOtherPlayerStoppedSpeaking(VoiceChatOtherPlayerStoppedSpeakingEvent inEvent)
        {
            Debug.Log("[HostControlSingleUserMenuController][OnOtherPlayerStoppedSpeaking] user : " + inEvent.playerId);
            if ((null != this.userData) && (inEvent.playerId == this.userData.Profile.Id))
            {
                this.menuView.ShowUserSpeakIcon(false);
            }          
        }

        /// <summary>
        /// Both tab animations run through the parent and do nothing when the parent reference has
        /// not been set.
        /// </summary>
        public void ShowAddOneOnHostTab()
        {
            if (null != hostControlMenuView)
            {
                hostControlMenuView.PlayAddOneOnHostTab();
            }
        }

        public void ShowAddOneOnParticipantTab()
        {
            if (null != hostControlMenuView)
            {
                hostControlMenuView.PlayAddOneOnParticipantTab();
            }           
        }
    }
}
