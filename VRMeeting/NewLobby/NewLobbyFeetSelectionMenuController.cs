/*
 * Builds a grid of clickable feet icons from a serialized list, filters them by gender and tracks
 * a single selected icon. CreateMenuModel spawns one icon per enabled entry, each tagged with its
 * position in avatarDataArray. A click comes back as that position and is turned into a feet type
 * for the single listener. RefreshAvatarFeetIcon hides icons of the other gender and clears the
 * selection, and SelectAvatarFeet then highlights the first icon whose feet type matches.
 */
using System;
using UnityEngine;
using VRMeeting.Menu;

namespace VRMeeting.NewLobby
{
    public class NewLobbyFeetSelectionMenuController : AvatarCategoryController
    {
        [SerializeField]
        private AvatarFeetIconData[] avatarDataArray= null;

        [Serializable]
        public class AvatarFeetIconData : AvatarIconData
        {
            public Sprite feetIcon = null;
            public AvatarOutfitUtils.FeetType feetType;
        }

        private NewLobbyFeetSelectionMenuView menuView = null;
        private Action<AvatarOutfitUtils.FeetType> onIconClickEvent = null;
        /// <summary>
        /// Icons are drawn at 90 percent of the view's cell size, so a 100-unit cell gives a
        /// 90-unit icon.
        /// </summary>
        private float iconScale = 0.9f;

        protected override void SetMenuView(MenuView view)
        {
            menuView = view as NewLobbyFeetSelectionMenuView;
        }

        /// <summary>
        /// Reads menuView, so SetMenuView must have set it first. The view is first sized for every
        /// created icon, before any gender filter.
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
                // The icon's index is its array position, not its list position, so lookups stay
                // right when disabled entries are skipped. For example, with entry 0 disabled, the
                // first icon carries index 1.
                int arrayIdx = avatarIdx;
                AvatarFeetIconData avatarData = avatarDataArray[arrayIdx];

                if (!avatarData.isEnable)
                {
                    continue;
                }

                GameObject item = Instantiate(iconItemPrefab, iconItemRoot);
                // Forces unit scale under iconItemRoot, whatever scale the prefab carries.
                item.transform.localScale = Vector3.one;

                AvatarIconController avatarController = item.GetComponent<AvatarIconController>();
                avatarController.LoadAvatarIcon(avatarData.feetIcon, arrayIdx, cellSize);
                avatarController.InitializeItem(contentRectScrollBarHelper);
                avatarController.AddListener(OnIconClick);
                avatarIconControllerList.Add(avatarController);
            }
        }

        private void OnIconClick(int avatarIdx)
        {
            AvatarFeetIconData avatarData = avatarDataArray[avatarIdx];
            onIconClickEvent(avatarData.feetType);
        }

        public void AddListener(Action<AvatarOutfitUtils.FeetType> actionEvent)
        {
            onIconClickEvent = actionEvent;
        }

        public void RefreshAvatarFeetIcon(int genderIdx)
        {
            Gender currentGender = (Gender) genderIdx;
            int items = 0;

            foreach (var avatarController in avatarIconControllerList)
            {
                AvatarFeetIconData avatarData = avatarDataArray[avatarController.AvatarIndex];
                // Gender.All entries show for every gender. For example, icons tagged with the
                // current gender, with All and with another gender leave two shown and items at 2.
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

        public void SelectAvatarFeet(AvatarOutfitUtils.FeetType feetType)
        {
            if (selectedIconController != null)
            {
                selectedIconController.SetUnSelect();
            }

            // Searches every created icon, hidden ones included. The first match wins, and with no
            // match nothing stays selected.
            foreach (var avatarController in avatarIconControllerList)
            {
                var avatarData = avatarDataArray[avatarController.AvatarIndex];

                if (avatarData.feetType == feetType)
                {
                    selectedIconController = avatarController;
                    selectedIconController.SetSelect();
                    break;
                }
            }
        }
    }
}
