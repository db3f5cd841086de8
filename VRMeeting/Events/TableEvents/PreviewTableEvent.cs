/*
 * Read-only payload describing a table to preview: its TableShape, TableSize and owning user id,
 * the same trio carried by the share events.
 */
using UnityEngine;
using VRMeeting.Table;

namespace VRMeeting.Events.TableEvents
{
    public class PreviewTableEvent
    {
        public readonly TableShape tableShape;
        public readonly TableSize tableSize;
        public readonly string ownerId;

        public PreviewTableEvent(TableShape tableShape, TableSize tableSize, string ownerId)
        {
            this.tableShape = tableShape;
            this.tableSize = tableSize;
            this.ownerId = ownerId;
        }
    }
}
