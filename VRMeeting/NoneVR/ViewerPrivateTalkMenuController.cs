/*
 * Drives the non-VR private talk menu. It relays the inherited status, user id and hold flag to a
 * ViewerPrivateTalkMenuView, and turns the view's button clicks into the inherited agree, hold and
 * cancel callbacks. ShowMenu fills in the peer's details. SetStatus then records each status
 * change and picks the talking animation state for it. The confirm button reads that recorded
 * status to decide which callback to fire. On non-PC platforms a separate minimum-mode flag
 * switches between two view roots, and the flag is reset whenever a view is assigned or the
 * component is disabled.
 */
using UnityEngine;
using VRMeeting.Menu.PrivateTalk;
using VRMeeting.NoneVR.UICanvas;
using VRMeeting.PrivateTalk;
using VRMeeting.Users;


namespace VRMeeting.NoneVR
{
    /// <summary>
    /// Control the behavior of view of private talk menu.
    /// </summary>
    public class ViewerPrivateTalkMenuController : IPrivateTalkMenuController
    {
        private ViewerPrivateTalkMenuView menuView;
        [SerializeField] private GameObject generalViewRoot;
        [SerializeField] private GameObject minimumViewRoot;
        private const string Param_IsTalking = "IsTalking";
        /// <summary>
        /// True while the compact root is shown instead of the general root; only SetMinimumMode
        /// writes it.
        /// </summary>
        private bool inMinimumView;

        private void Start()
        {
        }

        private void Update()
        {
        }

        private void OnEnable()
        {
        }

        private void OnDisable()
        {
            // Resets to the general layout so the menu never reappears stuck in its compact form.
            SetMinimumMode(false);
        }

        protected override void SetMenuView(Menu.MenuView view)
        {
            // A view of any other type leaves menuView null, and every later call that uses the
            // view would then fail.
            menuView = view as ViewerPrivateTalkMenuView;
            SetMinimumMode(false);
        }

        protected override void CreateMenuModel()
        {
        }
        
        public override void ShowMenu(string userId)
        {
            // Stored so the click handlers can pass the same id back through the callbacks.
            this.userId = userId;
            var user = VRMeetingDataManager.instance.UsersData.GetOnlineUser(userId);
            menuView.SetUserInfo(user);

            // The animation starts on show and keeps running until SetStatus receives a status
            // that stops it.
            menuView.SetTalkingAnimationActive(true);
        }

        /// <summary>
        /// Set the display status of private talk menu.
        /// </summary>
        /// <param name="nextMenuStatus">The status of next display</param>
        public override void SetStatus(PrivateTalkStatus nextMenuStatus)
        {
            status = nextMenuStatus;
            // Statuses without a case here, such as ReceivedInvite, keep the current animation
            // state but are still stored and forwarded to the view below.
            switch (nextMenuStatus)
            {
                case PrivateTalkStatus.RejectedPrivateTalk:
                {
                    menuView.SetTalkingAnimationActive(false);
                }
                    break;
                case PrivateTalkStatus.StartPrivateTalk:
                {
                    isHolding = false;
                    menuView.SetTalkingAnimationActive(true);
                }
                    break;
                case PrivateTalkStatus.HoldPrivateTalk:
                {
                    isHolding = true;
                    menuView.SetTalkingAnimationActive(false);
                }
                    break;
                case PrivateTalkStatus.ChannelDisconnected:
                {
                    menuView.SetTalkingAnimationActive(false);
                }
                    break;
            }

            // Runs for every status, including those with no case above.
            menuView.SetStatus(status);
        }

        public override void UpdateWaitingTime(int time)
        {
            menuView.UpdateWaitingTime(time);
        }

        public void OnConfirmButtonClicked()
        {
            Debug.Log("[ViewerPrivateTalkMenuController::OnConfirmButtonClicked] " +
                      $"status:{status.ToString()}, userId:{userId}");

            // Confirm acts as a toggle during a talk: from StartPrivateTalk it asks to hold
            // (isHolding becomes true), and from HoldPrivateTalk it asks to resume. The status
            // itself changes only when SetStatus is called later.
            switch (status)
            {
                case PrivateTalkStatus.ReceivedInvite:
                    agreeTalkCallback?.Invoke(userId);
                    break;
                case PrivateTalkStatus.StartPrivateTalk:
                    isHolding = true;
                    // isHolding is set first, so the callback receives the requested state, e.g.
                    // (userId, true) when pausing.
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
            Debug.Log($"[ViewerPrivateTalkMenuController::OnCancelButtonClicked] userId:{userId}");

            talkCancelCallback?.Invoke(userId);
        }

        public void OnMinimumButtonClick()
        {
            Debug.Log($"[ViewerPrivateTalkMenuController::OnMinimumButtonClick] userId:{userId}");
            
            // On PC the button does nothing, so the layout stays in whichever mode it was last set
            // to.
            if (VRMeeting2DMenuManager.UiPlatform != ViewerModeUiPlatform.Pc)
            {
                SetMinimumMode(!inMinimumView);
            }
        }

        private void SetMinimumMode(bool isMinimum)
        {
            inMinimumView = isMinimum;
            SetGameObjectActive(generalViewRoot, !inMinimumView);
            SetGameObjectActive(minimumViewRoot, inMinimumView);
        }
        
        private void SetGameObjectActive(GameObject obj, bool value)
        {
            // Unassigned roots are skipped, and SetActive is called only when the active state
            // actually differs.
            if (obj != null && obj.activeSelf != value)
            {
                obj.SetActive(value);
            }
        }
    }
}
