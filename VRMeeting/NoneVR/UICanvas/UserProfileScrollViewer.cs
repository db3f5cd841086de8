/*
 * Keeps a scrolling list of participant items in step with the room. Awake makes an item from the
 * prefab for each user already online, then join and leave events from the EventBus add or destroy
 * items, keyed by profile id so no user gets two. Every frame Update asks the canvas through a
 * callback which users are casting and sets each item's presenter icon. Pointer enter and exit
 * track hovering, and the user list button passes the current items to a second callback.
 * Subscriptions start in Awake and end in OnDestroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using CommonComponent;
using VRMeeting.Events.Multiplayer;
using VRMeeting.Users;

namespace VRMeeting.NoneVR.UICanvas
{
    /// <summary>
    /// The 2D viewer's scrolling list of participants (UserProfile2DController items under the item root, one a user
    /// in the room, made from the item prefab when he is in or comes in and removed when he leaves): hides and
    /// shows with the other icons, tells when the pointer is over it, and hands the items to the canvas when its
    /// user list button is clicked.
    /// </summary>
    public class UserProfileScrollViewer : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        /// <summary>Asks the canvas for the ids of the users casting a window (their items show a presenter icon).</summary>
        public Func<string[]> castingPresenterIdsCb;
        /// <summary>
        /// Receives every UserProfile2DController under the item root, inactive ones included, when
        /// the user list button is clicked.
        /// </summary>
        public Action<List<UserProfile2DController>> userListButtonClickCb;

        [SerializeField]
        private GameObject iconRoot;
        [SerializeField]
        private Transform itemRoot;
        [SerializeField]
        private GameObject userProfileItemPrefab;

        /// <summary>
        /// Items by user profile id; AddItem and the leave handler keep it matched one to one with
        /// the instantiated children.
        /// </summary>
        private Dictionary<string, UserProfile2DController> items = new Dictionary<string, UserProfile2DController>();

        private int availableAvatarIcon;
        /// <summary>
        /// Set by pointer enter and cleared by pointer exit and by hiding, so a hidden list never
        /// reports hovering.
        /// </summary>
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
            // Built from the hierarchy rather than the dictionary; this local name hides the field
            // of the same name.
            List<UserProfile2DController> items = new List<UserProfile2DController>();
            Transform root = itemRoot != null ? itemRoot : transform;
            items.AddRange(root.GetComponentsInChildren<UserProfile2DController>(true));
            if (userListButtonClickCb != null)
            {
                userListButtonClickCb(items);
            }
        }

        private void Awake()
        {
            // Users already online get items before the subscriptions start; a later join for one
            // of them is dropped by AddItem's duplicate check.
            foreach (User user in VRMeetingDataManager.instance.UsersData.AllOnlineUsers)
            {
                AddItem(user);
            }
            EventBus.StartListeningEvent<OtherPlayerJoinedRoomEvent>(OnOtherPlayerJoinedRoomEvent);
            EventBus.StartListeningEvent<OtherPlayerLeftRoomEvent>(OnOtherPlayerLeftRoomEvent);
        }

        // Each item shows its presenter icon while its user casts a window.
        private void Update()
        {
            string[] presenterIds = castingPresenterIdsCb != null ? castingPresenterIdsCb() : null;
            foreach (KeyValuePair<string, UserProfile2DController> item in items)
            {
                // With presenter ids ["a"] and items "a" and "b", only "a" shows the icon; without
                // a callback every icon is cleared.
                item.Value.SetPresenter(presenterIds != null && Array.IndexOf(presenterIds, item.Key) >= 0);
            }
        }

        private void OnDestroy()
        {
            EventBus.StopListeningEvent<OtherPlayerJoinedRoomEvent>(OnOtherPlayerJoinedRoomEvent);
            EventBus.StopListeningEvent<OtherPlayerLeftRoomEvent>(OnOtherPlayerLeftRoomEvent);
        }

        private void OnOtherPlayerJoinedRoomEvent(OtherPlayerJoinedRoomEvent theEvent)
        {
            // AddItem reads the user's profile id, so this lookup must find the user.
            AddItem(VRMeetingDataManager.instance.UsersData.GetOnlineUser(theEvent.userId));
        }

        private void OnOtherPlayerLeftRoomEvent(OtherPlayerLeftRoomEvent theEvent)
        {
            UserProfile2DController item;
            if (items.TryGetValue(theEvent.user.Profile.Id, out item))
            {
                items.Remove(theEvent.user.Profile.Id);
                Destroy(item.gameObject);
            }
        }

        private void AddItem(User user)
        {
            if (items.ContainsKey(user.Profile.Id))
            {
                return;
            }
            // Items go under itemRoot, or under this object when none is assigned, the same
            // fallback the user list button uses.
            UserProfile2DController item = Instantiate(userProfileItemPrefab, itemRoot != null ? itemRoot : transform).GetComponent<UserProfile2DController>();
            item.SetUser(user);
            items.Add(user.Profile.Id, item);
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
