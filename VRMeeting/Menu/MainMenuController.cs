/*
 * Announces the main menu's transform on the event bus whenever the menu is enabled, and raises a
 * close event whenever it is disabled, so listeners can follow its open state. Sub menus are
 * recorded by the id of the button that opened them, and a later assignment for the same id
 * replaces the earlier one.
 */
using System.Collections.Generic;
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.UI;

namespace VRMeeting.Menu
{
    /// <summary>
    /// The genie's main menu: tells where it is when it opens (RetrieveMainMenuEvent) and that it closed
    /// (CloseMainMenuEvent), and keeps the sub menu (e.g. a note) each of its buttons opened.
    /// </summary>
    public class MainMenuController : MonoBehaviour
    {
        private readonly Dictionary<string, GameObject> subMenus = new Dictionary<string, GameObject>();

        private void OnEnable()
        {
            EventBus.TriggerEvent(new RetrieveMainMenuEvent(transform));
        }

        private void OnDisable()
        {
            EventBus.TriggerEvent(new CloseMainMenuEvent());
        }

        public void AssignSubMenuInfo(GameObject inSubMenuGo, GeneiButtonPressEvent inButtonEvent)
        {
            // A null event or an empty button id gives no key, so nothing is recorded.
            if (null == inButtonEvent || string.IsNullOrEmpty(inButtonEvent.buttonId))
            {
                return;
            }
            subMenus[inButtonEvent.buttonId] = inSubMenuGo;
        }
    }
}
