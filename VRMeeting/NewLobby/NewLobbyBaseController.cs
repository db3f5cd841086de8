/*
 * Ties each landing-menu subclass to the event bus for exactly as long as it is enabled. The
 * button and first-page handlers are subscribed before the subclass's OnEnabled hook runs and
 * unsubscribed before OnDisabled runs.
 */
using CommonComponent;
using UnityEngine;
using VRMeeting.NewLobby.Events.UI;

namespace VRMeeting.NewLobby
{
    /// <summary>
    /// Base of the lobby's landing menus: while enabled they hear the landing buttons and the first-page event.
    /// </summary>
    public abstract class NewLobbyBaseController : MonoBehaviour
    {
        private void OnEnable()
        {
            EventBus.StartListeningEvent<NewLobbyBtnClickedEvent>(OnNewlobbyBtnClicked);
            EventBus.StartListeningEvent<NewLobbyInitialUIEvent>(OnNewlobbyInitialUI);
            OnEnabled();
        }

        /// <summary>
        /// Mirrors OnEnable, so a disabled menu no longer reacts to landing buttons or the
        /// first-page event.
        /// </summary>
        private void OnDisable()
        {
            EventBus.StopListeningEvent<NewLobbyBtnClickedEvent>(OnNewlobbyBtnClicked);
            EventBus.StopListeningEvent<NewLobbyInitialUIEvent>(OnNewlobbyInitialUI);
            OnDisabled();
        }

        protected abstract void OnEnabled();

        protected abstract void OnDisabled();

        protected abstract void OnNewlobbyBtnClicked(NewLobbyBtnClickedEvent theEvent);

        protected abstract void OnNewlobbyInitialUI(NewLobbyInitialUIEvent theEvent);
    }
}
