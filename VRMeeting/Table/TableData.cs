/*
 * Serializable table record. Shape and size start as NotDefined and the seat list starts empty;
 * once filled, it holds one Seat per table seat.
 */
using System;
using System.Collections.Generic;

namespace VRMeeting.Table
{
    /// <summary>
    /// One meeting table of the room as the meetingtable web service keeps it: who set it up, its shape and size,
    /// whether it is shared, and its seats in order.
    /// </summary>
    [Serializable]
    public class TableData
    {
        public string ownerId;
        public TableShape tableShape = TableShape.NotDefined;
        public TableSize tableSize = TableSize.NotDefined;
        public bool isSharing;
        public List<Seat> seatsList = new List<Seat>();
    }
}
