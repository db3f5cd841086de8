/*
 * Turns table menu actions into request events on the EventBus. Each method wraps its arguments in
 * one event and returns at once, keeping no state, so the outcome arrives only through whatever
 * handles the event.
 */
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.TableEvents;

namespace VRMeeting.Table
{
    /// <summary>
    /// What a table menu asks of the room's table: preview a table of a shape and size for its owner, share it with
    /// everyone, or close it (the table device answers with the preview / share / close table events).
    /// </summary>
    public class TableFunctions : MonoBehaviour
    {
        public void RequestPreviewTable(TableShape tableShape, TableSize tableSize, string ownerId)
        {
            EventBus.TriggerEvent(new RequestPreviewTableEvent(tableShape, tableSize, ownerId));
        }

        public void RequestShareTable(TableShape tableShape, TableSize tableSize, string ownerId)
        {
            EventBus.TriggerEvent(new RequestShareTableEvent(tableShape, tableSize, ownerId));
        }

        /// <summary>
        /// Closing carries only the requesting user's id, not the table's shape or size.
        /// </summary>
        public void RequestCloseTable(string requestUserId)
        {
            EventBus.TriggerEvent(new RequestCloseTableEvent(requestUserId));
        }
    }
}
