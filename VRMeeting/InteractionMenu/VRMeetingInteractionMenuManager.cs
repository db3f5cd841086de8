/*
 * Keeps one interaction menu per user, created from a prefab the first time that user's menu is
 * asked for, and shows or closes it when bus events arrive. Awake subscribes to the menu, join and
 * leave events and registers a debug GUI toggle, and OnDestroy undoes both. The static flag set by
 * that toggle gates every menu event. Joining a room empties the user table, while another player
 * leaving only closes that player's menu and keeps the entry.
 */
using System.Collections.Generic;

using UnityEngine;

using CommonComponent;

using VRMeeting.Events;
using VRMeeting.Events.Multiplayer;
using VRMeeting.Menu.InteractionMenu;
using VRMeeting.PrivateTalk;

namespace VRMeeting.InteractionMenu
{
    public class VRMeetingInteractionMenuManager : MonoBehaviour
    {

        //Static
        public static bool IsInteractionMenuActive = true;

        [SerializeField]
        private GameObject interactionMenuPrefab;

        /// <summary>
        /// Keyed by user id; entries are added on first request and only removed all at once when
        /// this player joins a room.
        /// </summary>
        private Dictionary<string, InteractionMenuController> interactionMenuTable = new Dictionary<string, InteractionMenuController>();

        private void Awake()
        {
            EventBus.StartListeningEvent<InteractionMenuEvent>(OnInteractionMenuEvent);
            EventBus.StartListeningEvent<PlayerJoinedRoomEvent>(OnPlayerJoinedRoom);
            EventBus.StartListeningEvent<OtherPlayerLeftRoomEvent>(OnOtherPlayerLeftRoom);

            DebugGUIMenuManager.RegisterGUIMenuFunc("InteractionMenu", UpdateGUIMenu);
        }

        private void OnDestroy()
        {
            EventBus.StopListeningEvent<InteractionMenuEvent>(OnInteractionMenuEvent);
            EventBus.StopListeningEvent<PlayerJoinedRoomEvent>(OnPlayerJoinedRoom);
            EventBus.StopListeningEvent<OtherPlayerLeftRoomEvent>(OnOtherPlayerLeftRoom);

            DebugGUIMenuManager.UnregisterGUIMenuFunc("InteractionMenu");
        }

        private void Start()
        {
        }

        private void Update()
        {
        }

        private void UpdateGUIMenu()
        {
            // Only one button is drawn per GUI pass, because the flag check runs before
            // GUILayout.Button on each branch.
            if (IsInteractionMenuActive && GUILayout.Button("Disable InteractionMenu"))
            {
                IsInteractionMenuActive = false;
            }
            else if (!IsInteractionMenuActive && GUILayout.Button("Enable InteractionMenu"))
            {
                IsInteractionMenuActive = true;
            }
        }

        /// <summary>
        /// A new controller is returned as instantiated, while an existing one is reopened with
        /// Open(null) first, so even a hide event on a known user opens its menu just before the
        /// caller closes it.
        /// </summary>
        private InteractionMenuController GetControllerById(string userId)
        {
            InteractionMenuController interactionMenuController = null;

            if (!interactionMenuTable.ContainsKey(userId))
            {
                interactionMenuController =
                    GameObject.Instantiate(interactionMenuPrefab).GetComponent<InteractionMenuController>();

                interactionMenuTable.Add(userId, interactionMenuController);
            }
            else
            {
                interactionMenuController = interactionMenuTable[userId];
                interactionMenuController.Open(null);
            }

            return interactionMenuController;
        }

        private void OnInteractionMenuEvent(InteractionMenuEvent evt)
        {
            // When disabled, events are dropped and menus already open stay as they are.
            if (!IsInteractionMenuActive) return;

            string userId = evt.userId;
            InteractionMenuController controller = GetControllerById(userId);

            if (evt.isShow)
            {
                // Checked on every show, so the menu reflects the user's current private talk
                // state.
                bool isAvailablePrivateTalk = VRMeetingPrivateTalkManager.IsUserAvailablePrivateTalk(userId);

                controller.ShowMenu(userId, evt.hand, isAvailablePrivateTalk);
            }
            else
            {
                controller.Close(null);
            }
        }

        private void OnPlayerJoinedRoom(PlayerJoinedRoomEvent theEvent)
        {
            interactionMenuTable.Clear();
        }

        private void OnOtherPlayerLeftRoom(OtherPlayerLeftRoomEvent theEvent)
        {
            string userId = theEvent.user.Profile.Id;

            // A user whose menu was never requested has no entry and nothing to close.
            if (!interactionMenuTable.ContainsKey(userId)) return;

            InteractionMenuController interactionMenuController = interactionMenuTable[userId];

            interactionMenuController.Close(null);
        }
    }
}
