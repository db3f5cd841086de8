/*
 * Immutable event that carries the pressed button's GameObject, so listeners can tell which item
 * was chosen.
 */
using UnityEngine;

namespace CommonComponent.Events
{
    /// <summary>
    /// A menu button was pressed to select an item.
    /// </summary>
    public class ItemSelectEvent
    {
        public readonly GameObject button;

        public ItemSelectEvent(GameObject button)
        {
            this.button = button;
        }
    }
}
