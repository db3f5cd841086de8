using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace VRMeeting.NoneVR.UICanvas
{
    /// <summary>
    /// The 2D viewer's scrolling list of participants (UserProfile2DController items under the item root): hides and
    /// shows with the other icons, tells when the pointer is over it, and hands the items to the canvas when its
    /// user list button is clicked.
    /// </summary>
    public class UserProfileScrollViewer : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        /// <summary>Asks the canvas for the ids of the users casting a window (their items show a presenter icon).</summary>
        public Func<string[]> castingPresenterIdsCb;
        public Action<List<UserProfile2DController>> userListButtonClickCb;

        [SerializeField]
        private GameObject iconRoot;
        [SerializeField]
        private Transform itemRoot;

        private int availableAvatarIcon;
        private bool isIconHovering;

        public bool IsIconHovering
        {
            get { return isIconHovering; }
        }

        /// <summary>
        /// The kind of avatar icon (NoneLanneVoIcon.Avatar2DType) the items show.
        /// </summary>
        public void SetAvailableAvatarIcon(int avatar2DType)
        {
            availableAvatarIcon = avatar2DType;
        }

        public void HideIcon()
        {
            SetIconVisible(false);
        }

        public void ShowIcon()
        {
            SetIconVisible(true);
        }

        public void OnUserListButtonClick()
        {
            List<UserProfile2DController> items = new List<UserProfile2DController>();
            Transform root = itemRoot != null ? itemRoot : transform;
            items.AddRange(root.GetComponentsInChildren<UserProfile2DController>(true));
            if (userListButtonClickCb != null)
            {
                userListButtonClickCb(items);
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            isIconHovering = true;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            isIconHovering = false;
        }

        private void SetIconVisible(bool value)
        {
            GameObject root = iconRoot != null ? iconRoot : gameObject;
            if (root.activeSelf != value)
            {
                root.SetActive(value);
            }
            if (!value)
            {
                isIconHovering = false;
            }
        }
    }
}
