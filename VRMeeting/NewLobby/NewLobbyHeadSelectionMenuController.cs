/*
 * Fills and drives a grid of head icons: the enabled preset entries of avatarDataArray, any custom
 * avatars added later, and one separate custom-avatar icon. Each icon carries an index: the array
 * position for presets, or the array length plus the list position for custom avatars. A click is
 * turned back into a preset index or a custom avatar's id before it goes to the single listener.
 * SetCurrentAvatar shows either the preset group or the custom group and resizes the grid for it,
 * while SelectAvatarHead and SelectedAvatarHeadId move and read the one selected icon.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using LanneVo.AvatarData;
using VRMeeting.Events.UI;
using VRMeeting.Menu;

namespace VRMeeting.NewLobby
{
    /// <summary>
    /// Uses the base's icon prefab, item root, scroll bar helper, icon list and selected icon.
    /// Setup needs the view set and the custom icon assigned, because CreateMenuModel uses both.
    /// </summary>
    public class NewLobbyHeadSelectionMenuController : AvatarCategoryController
    {
        [SerializeField]
        private AvatarIconController customAvatarIconController = null;
        /// <summary>
        /// Preset heads in index order; a disabled entry gets no icon but still holds its index.
        /// </summary>
        [SerializeField]
        private AvatarHeadIconData[] avatarDataArray= null;
        [Serializable]
        public class AvatarHeadIconData : AvatarIconData
        {
            public Sprite headIcon = null;
        }

        private NewLobbyHeadSelectionMenuView menuView = null;
        /// <summary>
        /// Holds a single listener; AddListener replaces any earlier one.
        /// </summary>
        private Action<int> onIconClickEvent = null;

        [SerializeField]
        private Sprite defaultHeadIcon = null;

        /// <summary>
        /// Kept in the order added, which fixes each custom icon's index.
        /// </summary>
        private List<AvatarCustomHeadIconData> customHeadIconDataList = new List<AvatarCustomHeadIconData>();
        public class AvatarCustomHeadIconData : AvatarHeadIconData
        {
            public int id = 0;
            public AvatarIconController avatarIconController = null;

            /// <summary>
            /// Requests a snapshot of the avatar. When it arrives it replaces the default head on
            /// this icon; on failure the default stays and the error is logged.
            /// </summary>
            public void LoadIcon(LanneVoData avatarData)
            {
                VRMeetingAvatarSnapshotManager.instance.LoadSelfAvatarSnapshot(avatarData,
                    (Texture2D texture, int genderIdx, bool isFullbody) =>
                    {
                        avatarIconController.LoadCustomAvatarIcon(texture, genderIdx, isFullbody, true);
                    },
                    (string errorMsg) =>
                    {
                        Debug.LogError("AvatarCustomHeadIconData::OnLoadedAvatarFailed:" + errorMsg);
                    });
            }
        }

        /// <summary>
        /// Announces focus under this object's name while shown, and leaving focus when hidden.
        /// </summary>
        private void OnEnable()
        {
            CommonComponent.EventBus.TriggerEvent(new MenuFocusEvent(gameObject.name));
        }

        private void OnDisable()
        {
            CommonComponent.EventBus.TriggerEvent(new MenuLeaveFocusEvent(gameObject.name));
        }

        protected override void SetMenuView(MenuView view)
        {
            menuView = view as NewLobbyHeadSelectionMenuView;
        }

        protected override void CreateMenuModel()
        {
            CreateAvatarIconItem();
            // The separate custom-avatar icon reports through the same click handler.
            customAvatarIconController.AddListener(OnIconClick);
        }

        public void OpenMenu()
        {
            menuView.OpenMenu();
        }

        public void CloseMenu()
        {
            menuView.CloseMenu();
        }

        private void CreateAvatarIconItem()
        {
            var cellSize = menuView.GetCellSize();

            for (int avatarIdx = 0; avatarIdx < avatarDataArray.Length; avatarIdx++)
            {
                int arrayIdx = avatarIdx;
                AvatarHeadIconData avatarData = avatarDataArray[arrayIdx];

                // Skipping keeps arrayIdx as the icon index, so indices stay tied to array
                // positions even when there are gaps.
                if (!avatarData.isEnable)
                {
                    continue;
                }

                GameObject item = Instantiate(iconItemPrefab, iconItemRoot);
                item.transform.localScale = Vector3.one;

                AvatarIconController avatarController = item.GetComponent<AvatarIconController>();
                avatarController.LoadAvatarIcon(avatarData.headIcon, arrayIdx, cellSize);
                avatarController.InitializeItem(contentRectScrollBarHelper);
                avatarController.AddListener(OnIconClick);
                avatarIconControllerList.Add(avatarController);
            }
        }

        private void OnIconClick(int avatarIdx)
        {
            // An index past the preset icons is looked up among the custom icons and sent as that
            // avatar's id. For example, with 5 presets and 2 custom avatars, index 6 sends the
            // second custom avatar's id. With no match, the index itself is sent.
            if (avatarIdx >= avatarIconControllerList.Count)
            {
                // Custom icon
                foreach (var customAvatarIconData in customHeadIconDataList)
                {
                    if (customAvatarIconData.avatarIconController.AvatarIndex == avatarIdx)
                    {
                        onIconClickEvent(customAvatarIconData.id);
                        return;
                    }
                }
            }

            onIconClickEvent(avatarIdx);
        }

        public void AddListener(Action<int> actionEvent)
        {
            onIconClickEvent = actionEvent;
        }

        public void ClearCustomAvatar()
        {
            foreach (var customHeadIconData in customHeadIconDataList)
            {
                Destroy(customHeadIconData.avatarIconController.gameObject);
            }
            customHeadIconDataList.Clear();
        }

        public void AddCustomAvatar(LanneVoData avatarData, bool isEditable)
        {
            var cellSize = menuView.GetCellSize();
            // Custom indices start after the whole preset array; e.g. 5 presets and 2 custom
            // avatars give the next one index 7.
            int avatarIdx = avatarDataArray.Length + customHeadIconDataList.Count;

            GameObject item = Instantiate(iconItemPrefab, iconItemRoot);
            item.transform.localScale = Vector3.one;

            AvatarIconController avatarController = item.GetComponent<AvatarIconController>();
            avatarController.LoadAvatarIcon(defaultHeadIcon, avatarIdx, cellSize);
            avatarController.InitializeItem(contentRectScrollBarHelper);
            avatarController.SetItemEditable(isEditable);
            avatarController.AddListener(OnIconClick);

            AvatarCustomHeadIconData customIconData = new AvatarCustomHeadIconData();
            // For custom avatars, clicks, SelectAvatarHead and SelectedAvatarHeadId all use this
            // avatar id, not the icon index.
            customIconData.id = (int)avatarData.Id.Value;
            // A gender of 0 reads as male, and anything else as female.
            customIconData.gender = avatarData.ModelData.CustomizationData.gender == 0 ? Gender.Male : Gender.Female;
            customIconData.avatarIconController = avatarController;
            customIconData.LoadIcon(avatarData);
            customHeadIconDataList.Add(customIconData);
        }

        /// <summary>
        /// Clears the old selection, shows one group and hides the other, then selects the icon
        /// whose index (presets) or id (custom avatars) equals id. With no match, nothing stays
        /// selected.
        /// </summary>
        public void SetCurrentAvatar(int id, bool isCumstomAvatar)
        {
            if (selectedIconController != null)
            {
                selectedIconController.SetUnSelect();
            }

            int avatarCount;
            if (isCumstomAvatar)
            {
                foreach (var avatarController in avatarIconControllerList)
                {
                    avatarController.gameObject.SetActive(false);
                }
                foreach (var customAvatarController in customHeadIconDataList)
                {
                    customAvatarController.avatarIconController.gameObject.SetActive(true);
                    if (customAvatarController.id == id)
                    {
                        selectedIconController = customAvatarController.avatarIconController;
                        selectedIconController.SetSelect();
                    }
                }
                avatarCount = customHeadIconDataList.Count + 1; //add one for default icon
            }
            else
            {
                foreach (var avatarController in avatarIconControllerList)
                {
                    avatarController.gameObject.SetActive(true);
                    if (avatarController.AvatarIndex == id)
                    {
                        selectedIconController = avatarController;
                        selectedIconController.SetSelect();
                    }
                }
                foreach (var customAvatarController in customHeadIconDataList)
                {
                    customAvatarController.avatarIconController.gameObject.SetActive(false);
                }
                avatarCount = avatarIconControllerList.Count + 1; //add one for default icon
            }
            // Both modes size the grid for one cell more than the group shown; the custom-avatar
            // icon itself is shown only with the presets.
            customAvatarIconController.gameObject.SetActive(!isCumstomAvatar);
            menuView.RefreshView(avatarCount);
            contentRectScrollBarHelper.RefreshScrollBar();
        }

        /// <summary>
        /// A negative id selects the custom-avatar icon. Otherwise isDefaultAvatar picks the preset
        /// group, matched by index, or the custom group, matched by id.
        /// </summary>
        public void SelectAvatarHead(int avatarId, bool isDefaultAvatar)
        {
            if (selectedIconController != null)
            {
                selectedIconController.SetUnSelect();
            }

            if(avatarId < 0)
            {
                selectedIconController = customAvatarIconController;
                selectedIconController.SetSelect();
                return;
            }

            if (isDefaultAvatar)
            {
                foreach (var avatarController in avatarIconControllerList)
                {
                    if (avatarController.AvatarIndex == avatarId)
                    {
                        selectedIconController = avatarController;
                        selectedIconController.SetSelect();
                        break;
                    }
                }
            }
            else
            {
                foreach (var customAvatarController in customHeadIconDataList)
                {
                    if (customAvatarController.id == avatarId)
                    {
                        selectedIconController = customAvatarController.avatarIconController;
                        selectedIconController.SetSelect();
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the selected icon's preset index or, for an icon past the presets, its custom
        /// avatar's id; returns -1 when nothing is selected.
        /// </summary>
        public int SelectedAvatarHeadId
        {
            get
            {
                if (selectedIconController != null)
                {
                    int controllerId = selectedIconController.AvatarIndex;
                    if (controllerId >= avatarIconControllerList.Count)
                    {
                        foreach (var customAvatarController in customHeadIconDataList)
                        {
                            if (customAvatarController.avatarIconController.AvatarIndex == controllerId)
                            {
                                return customAvatarController.id;
                            }
                        }
                    }
                    return selectedIconController.AvatarIndex;
                }
                return -1;
            }
        }
    }
}
