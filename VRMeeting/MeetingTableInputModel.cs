/*
 * Public fields under [Serializable], so field-based serializers can write and read it. It holds
 * data only and has no logic.
 */
using System;
using VRMeeting.Table;

namespace VRMeeting
{
    // A meeting table request of the room of this token: share a table (owner, shape, size, seats), close it, or a
    // user entering / leaving a seat
    [Serializable]
    public class MeetingTableInputModel
    {
        public string token;
        public string ownerId;
        public TableShape tableShape;
        public TableSize tableSize;
        public int seatCount;
        public string userId;
        public int seatIndex;
    }
}
