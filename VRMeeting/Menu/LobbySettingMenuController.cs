/*
 * Lobby settings menu with no view setup or model of its own; its back button calls Close, passing
 * the event-bus announcement of the close as Close's callback.
 */
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.UI;
using VRMeeting.Menu.InteractionMenu;

namespace VRMeeting.Menu
{
    /// <summary>
    /// The lobby's settings menu opened from the room login menu; its back button closes it and brings the login menu back.
    /// </summary>
    public class LobbySettingMenuController : MenuController
    {
        [SerializeField] private InteractButton backButton;

        protected override void SetMenuView(MenuView view)
        {
        }

        protected override void CreateMenuModel()
        {
        }

        protected override void Awake()
        {
            base.Awake();
            // Wired after the base setup; Awake runs once per object, so the listener is added
            // only once.
            backButton.OnPressedEvent.AddListener(OnBackButtonClicked);
        }

        private void OnBackButtonClicked()
        {
            Close(() => EventBus.TriggerEvent(new LobbySettingMenuCloseEvent()));
        }
    }
}
