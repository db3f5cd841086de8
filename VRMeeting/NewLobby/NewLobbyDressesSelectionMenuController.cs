/*
 * Groups the outfit and feet icon menus into one dresses menu and forwards calls to them.
 * Listeners, gender-based refreshes and selections each pass straight through to the matching
 * child controller, so callers never reach the children directly. Enabling and disabling the
 * object raise focus and leave-focus events named after the game object.
 */
using System;
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.UI;
using VRMeeting.Menu;

namespace VRMeeting.NewLobby
{
    public class NewLobbyDressesSelectionMenuController : MenuController
    {
        [SerializeField]
        private NewLobbyOutfitSelectionMenuController outfitSelectionMenuController = null;
        [SerializeField]
        private NewLobbyFeetSelectionMenuController feetSelectionMenuController = null;
        [SerializeField]
        private MultipleContentRectScrollBarHelper multipleContentRectScrollBarHelper = null;

        private NewLobbyDressesSelectionMenuView menuView = null;

        private void OnEnable()
        {
            EventBus.TriggerEvent(new MenuFocusEvent(gameObject.name));
        }

        private void OnDisable()
        {
            EventBus.TriggerEvent(new MenuLeaveFocusEvent(gameObject.name));
        }

        protected override void SetMenuView(MenuView view)
        {
            menuView = view as NewLobbyDressesSelectionMenuView;
        }

        protected override void CreateMenuModel() { }

        /// <summary>
        /// Only one listener is kept, because the outfit controller replaces any earlier one.
        /// </summary>
        public void AddOutfitListener(Action<AvatarOutfitUtils.OutfitType, AvatarOutfitUtils.OutfitColor> actionEvent)
        {
            outfitSelectionMenuController.AddListener(actionEvent);
        }

        public void AddFeetListener(Action<AvatarOutfitUtils.FeetType> actionEvent)
        {
            feetSelectionMenuController.AddListener(actionEvent);
        }

        /// <summary>
        /// Both icon lists are filtered before the scroll bar helper refreshes, so the bar is sized
        /// for the icons left visible for the given gender.
        /// </summary>
        public void RefreshAvatarDressesIcon(int genderIdx)
        {
            outfitSelectionMenuController.RefreshAvatarOutfitIcon(genderIdx);
            feetSelectionMenuController.RefreshAvatarFeetIcon(genderIdx);
            multipleContentRectScrollBarHelper.RefreshScrollBar();
        }

        public void SelectAvatarOutfit(AvatarOutfitUtils.OutfitType outfitType, AvatarOutfitUtils.OutfitColor outfitColor)
        {
            outfitSelectionMenuController.SelectAvatarOutfit(outfitType, outfitColor);
        }

        public void SelectAvatarFeet(AvatarOutfitUtils.FeetType feetType)
        {
            feetSelectionMenuController.SelectAvatarFeet(feetType);
        }
    }
}
