/*
 * Immutable event that carries the back button's GameObject, so listeners can tell which back
 * button was pressed.
 */
using UnityEngine;

namespace CommonComponent.Events
{
    /// <summary>
    /// A menu button was pressed to go back.
    /// </summary>
    public class MenuBackEvent
    {
        public readonly GameObject button;

        public MenuBackEvent(GameObject button)
        {
            this.button = button;
        }
    }
}
