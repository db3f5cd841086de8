/*
 * Builds the outfit icon grid from a serialized list, shows only icons for the chosen gender and
 * keeps one icon selected. Each enabled entry becomes an icon tagged with its position in
 * avatarDataArray. A click returns that position, which is mapped back to an outfit type and
 * colour for the single listener. RefreshAvatarOutfitIcon clears the selection along with the
 * filter, so a selection has to be made after it.
 */
using System;
using UnityEngine;
using VRMeeting.Menu;

namespace VRMeeting.NewLobby
{
    public class NewLobbyOutfitSelectionMenuController : AvatarCategoryController
    {
        [SerializeField]
        private AvatarOutfitIconData[] avatarDataArray= null;

        [Serializable]
        public class AvatarOutfitIconData : AvatarIconData
        {
            public Sprite outfitIcon = null;
            public AvatarOutfitUtils.OutfitType outfitType;
            public AvatarOutfitUtils.OutfitColor outfitColor;
        }

        private NewLobbyOutfitSelectionMenuView menuView = null;
        private Action<AvatarOutfitUtils.OutfitType, AvatarOutfitUtils.OutfitColor> onIconClickEvent = null;
        /// <summary>
        /// Icon size is 90 percent of the view's cell size, so a 100-unit cell gives 90-unit icons.
        /// </summary>
        private float iconScale = 0.9f;

        protected override void SetMenuView(MenuView view)
        {
            menuView = view as NewLobbyOutfitSelectionMenuView;
        }

        /// <summary>
        /// Needs menuView from SetMenuView. The first refresh counts every created icon, not only
        /// one gender's.
        /// </summary>
        protected override void CreateMenuModel()
        {
            CreateAvatarIconItem();
            int items = avatarIconControllerList.Count;
            menuView.RefreshView(items);
        }

        private void CreateAvatarIconItem()
        {
            var cellSize = menuView.GetCellSize() * iconScale;

            for (int avatarIdx = 0; avatarIdx < avatarDataArray.Length; avatarIdx++)
            {
                // Keeping the array position lets clicks and lookups find the right entry after
                // disabled entries are skipped. For example, with entries 0 and 1 disabled, the
                // first icon carries index 2.
                int arrayIdx = avatarIdx;
                AvatarOutfitIconData avatarData = avatarDataArray[arrayIdx];

                if (!avatarData.isEnable)
                {
                    continue;
                }

                GameObject item = Instantiate(iconItemPrefab, iconItemRoot);
                item.transform.localScale = Vector3.one;

                AvatarIconController avatarController = item.GetComponent<AvatarIconController>();
                avatarController.LoadAvatarIcon(avatarData.outfitIcon, arrayIdx, cellSize);
                avatarController.InitializeItem(contentRectScrollBarHelper);
                avatarController.AddListener(OnIconClick);
                avatarIconControllerList.Add(avatarController);
            }
        }

        private void OnIconClick(int avatarIdx)
        {
            AvatarOutfitIconData avatarData = avatarDataArray[avatarIdx];
            onIconClickEvent(avatarData.outfitType, avatarData.outfitColor);
        }

        /// <summary>
        /// Holds a single listener; each call replaces the previous one.
        /// </summary>
        public void AddListener(Action<AvatarOutfitUtils.OutfitType, AvatarOutfitUtils.OutfitColor> actionEvent)
        {
            onIconClickEvent = actionEvent;
        }

        public void RefreshAvatarOutfitIcon(int genderIdx)
        {
            Gender currentGender = (Gender) genderIdx;
            int items = 0;

            foreach (var avatarController in avatarIconControllerList)
            {
                AvatarOutfitIconData avatarData = avatarDataArray[avatarController.AvatarIndex];
                // Entries marked Gender.All appear for any gender. Every icon is also unselected,
                // so no hidden icon stays highlighted.
                bool matchGender = (avatarData.gender == currentGender || avatarData.gender == Gender.All);

                if (matchGender)
                {
                    items++;
                }

                avatarController.SetUnSelect();
                avatarController.gameObject.SetActive(matchGender);
            }

            selectedIconController = null;
            menuView.RefreshView(items);
        }

        public void SelectAvatarOutfit(AvatarOutfitUtils.OutfitType outfitType, AvatarOutfitUtils.OutfitColor outfitColor)
        {
            if (selectedIconController != null)
            {
                selectedIconController.SetUnSelect();
            }

            foreach (var avatarController in avatarIconControllerList)
            {
                var avatarData = avatarDataArray[avatarController.AvatarIndex];

                // Type and colour must both match, so the same outfit in another colour is a
                // separate icon. The search covers hidden icons too and stops at the first match.
                if (avatarData.outfitType == outfitType && avatarData.outfitColor == outfitColor)
                {
                    selectedIconController = avatarController;
                    selectedIconController.SetSelect();
                    break;
                }
            }
        }
    }
}
