/*
 * Drives the private-talk menu. ShowMenu fills the view with the online user's info, starts the
 * talking animation and places the menu in front of the headset. SetStatus mirrors each status
 * onto the animator, the hold flag and the view, and the button handlers turn presses into the
 * base-class callbacks. Call ShowMenu before SetStatus, because the view's SetUserInfo hides every
 * button that SetStatus later reveals.
 */
using UnityEngine;
using VRMeeting.Events.PDS;
using VRMeeting.PrivateTalk;
using VRMeeting.UI;

namespace VRMeeting.Menu.PrivateTalk
{
    public class PrivateTalkMenuController : IPrivateTalkMenuController
    {
        private PrivateTalkMenuView menuView;

        private const string Param_IsTalking = "IsTalking";

        [SerializeField] float heightOffset = -1.0f;
        [SerializeField] private bool alwaysMoveInFrontOfPlayer = true;

        private const float distance = 0.8f;
        [SerializeField] private Animator talkAnimator;

        [SerializeField] CameraRigTracker cameraRigTracker;
        
        void Start()
        {
        }

        private void Update()
        {
            // While enabled, the menu is repositioned every frame, and heightOffset is added to Y
            // after the manager call.
            if (alwaysMoveInFrontOfPlayer)
            {
                VRMeetingFrontMenuManager.instance.MoveInFrontOfPlayerWithDelay(transform, distance);
                
                // Adds heightOffset to Y
                Vector3 position = transform.position;
                position += Vector3.up * heightOffset;
                transform.position = position;
            }
        }

        private void OnEnable()
        {
            CommonComponent.EventBus.TriggerEvent(new Events.UI.MenuFocusEvent(gameObject.name));
        }
        
        private void OnDisable()
        {
            CommonComponent.EventBus.TriggerEvent(new Events.UI.MenuLeaveFocusEvent(gameObject.name));
        }

        protected override void SetMenuView(MenuView view)
        {
            // A view that is not a PrivateTalkMenuView leaves menuView null, and every later view
            // call then throws NullReferenceException.
            menuView = view as PrivateTalkMenuView;
        }

        protected override void CreateMenuModel()
        {
        }


        public override void ShowMenu(string userId)
        {
            this.userId = userId;

            // SetUserInfo reads user.Profile, so a null result for an offline user throws.
            var user = VRMeetingDataManager.instance.UsersData.GetOnlineUser(userId);
            
            menuView.SetUserInfo(user);
            
            talkAnimator.SetBool(Param_IsTalking, true);
            
            MoveInFrontOfPlayer(distance, heightOffset);
        }

        public override void SetStatus(PrivateTalkStatus nextMenuStatus)
        {
            status = nextMenuStatus;
            // WaitingForResponse and ReceivedInvite only store the status and update the view; the
            // animator and isHolding keep their values.
            switch (nextMenuStatus)
            {
                case PrivateTalkStatus.RejectedPrivateTalk:
                    talkAnimator.SetBool(Param_IsTalking,false);
                    break;
                case PrivateTalkStatus.StartPrivateTalk:
                    isHolding = false;
                    talkAnimator.SetBool(Param_IsTalking, true);
                    break;
                
                case PrivateTalkStatus.HoldPrivateTalk:
                    isHolding = true;
                    talkAnimator.SetBool(Param_IsTalking, false);
                    break;
                 
                case PrivateTalkStatus.ChannelDisconnected:
                    talkAnimator.SetBool(Param_IsTalking, false);
                    break;
            }
            
            menuView.SetStatus(status);
        }

        private void MoveInFrontOfPlayer(float distance, float heightOffset)
        {
            // The head's forward is flattened so that looking up or down does not move the menu
            // vertically; looking straight up or down normalizes to zero and puts the menu
            // directly below the head.
            Vector3 forwardFlat = CommonComponent.VRSystem.instance.HmdManager.CameraHeadObj.transform.forward;
            forwardFlat.y = 0.0f;
            forwardFlat.Normalize();

            Vector3 menuLocation = CommonComponent.VRSystem.instance.HmdManager.CameraHeadObj.transform.position;
            menuLocation.y += heightOffset;
            // Example: a head at (0, 1.6, 0) looking along (0.6, -0.8, 0) gives a flat forward of
            // (1, 0, 0), and with offset -1 and distance 0.8 the menu lands at (0.8, 0.6, 0).
            menuLocation += (forwardFlat * distance);

            transform.position = menuLocation;

            Vector3 faceTarget = menuLocation + forwardFlat;
            // Looking at a point one unit further along the flat forward makes the menu's forward
            // axis point away from the player.
            transform.LookAt(faceTarget);
            
            // When the menu follows the player every frame, the tracker is turned off instead of
            // being given the position.
            if (alwaysMoveInFrontOfPlayer)
            {
                //disable Cam rig tracker.
                cameraRigTracker.enabled = false;
                return;
            }

            //update Camera Rig Tracker
           cameraRigTracker.SetWorldPosition(menuLocation);
        }

        public override void UpdateWaitingTime(int time)
        {
            menuView.UpdateWaitingTime(time);
        }

        public void OnConfirmButtonClicked()
        {
            switch (status)
            {
                default:
                    break;
                case PrivateTalkStatus.ReceivedInvite:
                    agreeTalkCallback?.Invoke(userId);
                    break;
                case PrivateTalkStatus.StartPrivateTalk:
                    // The hold flag is flipped and reported here, but the status changes only when
                    // SetStatus is called.
                    isHolding = true;
                    holdTalkCallback?.Invoke(userId, isHolding);
                    break;
                case PrivateTalkStatus.HoldPrivateTalk:
                    isHolding = false;
                    holdTalkCallback?.Invoke(userId, isHolding);
                    break;
                case PrivateTalkStatus.RejectedPrivateTalk:
                    break;
            }
        }

        public void OnCancelButtonClicked()
        {
            talkCancelCallback?.Invoke(userId);
        }
    }
}
