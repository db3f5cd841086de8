/*
 * Read-only payload with table shape, size and owner id for a share request, plus an autoShare
 * flag.
 */
using UnityEngine;
using VRMeeting.Table;

namespace VRMeeting.Events.TableEvents
{
    public class RequestShareTableEvent
    {
        public readonly TableShape tableShape;
        public readonly TableSize tableSize;
        public readonly string ownerId;
        public readonly bool autoShare;

        /// <summary>
        /// autoShare defaults to false, so three-argument callers get a request that is not an auto
        /// share.
        /// </summary>
        public RequestShareTableEvent(TableShape tableShape, TableSize tableSize, string ownerId, bool autoShare=false)
        {
            this.tableShape = tableShape;
            this.tableSize = tableSize;
            this.ownerId = ownerId;
            this.autoShare = autoShare;
        }
    }
}
