/*
 * Places a per-user interaction menu between the local player and another user's avatar and closes
 * it once hover has left both the menu and its buttons for a while. ShowMenu stores the user,
 * toggles the private-talk button, positions the menu and starts the countdown; the hover
 * callbacks stop or restart it and Update closes the menu when it runs out. A teleport start also
 * closes it.
 */
using System.Collections.Generic;
using UnityEngine;
using CommonComponent;

using VRMeeting.Events;
using VRMeeting.Events.TeleportEvents;
using VRMeeting.Events.UI;
using VRMeeting.Users;

namespace VRMeeting.Menu.InteractionMenu
{
    public class InteractionMenuController : MenuController
    {
        [SerializeField]
        private InteractionMenuView menuView;
        private string userId;
        [SerializeField]
        private bool isHoverMenu;
        [SerializeField]
        private bool isHoverButton;

        private const float HoverExitWaitime = 1.5f;
        /// <summary>
        /// 菜单显示的计时器，只有当菜单和相应按钮均为悬停exit时才开始计时
        /// </summary>
        [SerializeField]  
        private float waitTime;
        /// <summary>
        /// Serves both as the horizontal distance from the head and as the reach along the
        /// controller's forward that sets the menu height.
        /// </summary>
        private const float MenuDistance = 0.75f;

        [SerializeField]
        private InteractButton privateTalkButton;    //私聊按钮，可用时（面对面）才出现

        void Start()
        {

        }

        void Update()
        {
            // Zero means stopped: hover handlers write 0, which never closes the menu, because
            // Close runs only when a positive value crosses zero.
            if (waitTime > 0)
            {
                waitTime -= Time.deltaTime;
                if (waitTime <= 0)
                {
                    Close(null);
                }
            }
        }

        private void OnEnable()
        {
            EventBus.TriggerEvent(new MenuFocusEvent(gameObject.name));

            EventBus.StartListeningEvent<StartTeleportingEvent>(OnStartTeleport);
        }

        private void OnDisable()
        {

            EventBus.TriggerEvent(new MenuLeaveFocusEvent(gameObject.name));

            EventBus.StopListeningEvent<StartTeleportingEvent>(OnStartTeleport);
        }

        protected override void SetMenuView(MenuView view)
        {
            menuView = view as InteractionMenuView;
        }

        protected override void CreateMenuModel()
        {

        }

        public void ShowPrivateTalkMenu()
        {
            // userId is whatever the last ShowMenu stored, null before the first one.
            EventBus.TriggerEvent(new PrivateTalkMenuEvent(userId, true));
            Close(null);
        }

        public void ShowMenu(string userId, Hand hand, bool isUserAvailablePrivateTalk)
        {
            this.userId = userId;

            //只有当用户处于可私聊状态时，显示私聊按钮
            privateTalkButton.SetBtnEnable(isUserAvailablePrivateTalk);

            User user = VRMeetingDataManager.instance.UsersData.GetOnlineUser(userId);
            menuView.SetUserInfo(user);

            // Only the height comes from this ray. Example: controller at y 1.0 pointing 30
            // degrees down has forward.y -0.5, giving height 1.0 - 0.75 × 0.5 = 0.625.
            Transform controller = (hand == Hand.LEFT) ? VRSystem.instance.LeftControllerManager.ControllerObj.transform : VRSystem.instance.RightControllerManager.ControllerObj.transform;
            Vector3 menuPos = controller.position + (controller.forward * MenuDistance);
            MoveInFrontOfPlayer(userId, MenuDistance, menuPos.y);
            waitTime = HoverExitWaitime;
        }

        private void MoveInFrontOfPlayer(string userId, float distance, float height)
        {
            Dictionary<string, VRMeetingAvatar> avatars = VRMeetingAvatarManager.instance.OtherPlayersAvatars;
            // Without an avatar the menu keeps its previous position, though ShowMenu still starts
            // the countdown.
            if (!avatars.ContainsKey(userId))
            {
                return;
            }

            // Runs from the rig root to the avatar's headset, flattened; if both share x and z,
            // Normalize gives zero and the menu sits at the head.
            Vector3 faceUpdirection = avatars[userId].hmd.position - VRSystem.instance.CameraRigRoot.transform.position;
            faceUpdirection.y = 0;
            faceUpdirection.Normalize();
            
            Vector3 newPosition = VRSystem.instance.HmdManager.CameraHeadObj.transform.position;
            newPosition += faceUpdirection * distance;
            newPosition.y = height;
            transform.transform.position = newPosition;

            Vector3 lookPosition = newPosition + faceUpdirection;
            // Looking one unit further along the same direction points the menu's forward axis
            // away from the player.
            transform.LookAt(lookPosition);
        }

        public void OnHoverEnterMenu(Hand hand, InputInfo info)
        {
            if (!isHoverMenu)
            {
                isHoverMenu = true;
                waitTime = 0;
            }
        }

        public void OnHoverStayMenu(Hand hand, InputInfo info)
        {
            if (!isHoverMenu)
            {
                isHoverMenu = true;
                waitTime = 0;
            }
        }

        /// <summary>
        /// The full wait restarts only if no button is hovered either, so moving from the menu onto
        /// a button keeps it open.
        /// </summary>
        public void OnHoverExitMenu(Hand hand, InputInfo info)
        {
            isHoverMenu = false;
            if (!isHoverButton)
            {
                waitTime = HoverExitWaitime;
            }
        }

        public void OnHoverEnterButton(Hand hand, InputInfo info)
        {
            if (!isHoverButton)
            {
                isHoverButton = true;
                waitTime = 0;
            }  
        }

        public void OnHoverStayButton(Hand hand, InputInfo info)
        {
            if (!isHoverButton)
            {
                isHoverButton = true;
                waitTime = 0;
            }
        }

        public void OnHoverExitButton(Hand hand, InputInfo info)
        {
            isHoverButton = false;
            if (!isHoverMenu)
            {
                waitTime = HoverExitWaitime;
            }
        }

        /// <summary>
        /// 开始传送时关闭菜单
        /// </summary>
        /// <param name="inEvent"></param>
        private void OnStartTeleport(StartTeleportingEvent inEvent)
        {
            Close(null);
        }
    }
}
