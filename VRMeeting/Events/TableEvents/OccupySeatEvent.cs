/*
 * Asks for a seat to be taken: who asks, which seat by index and the direction that seat faces.
 */
using UnityEngine;
//using VRMeeting.Controller;

namespace VRMeeting.Events.TableEvents
{
    public class OccupySeatEvent
    {
        public readonly string requestUserId;
        public readonly int seatIndex;
        /// <summary>
        /// The seat's facing as a Unity vector, supplied by the sender so receivers need not look
        /// it up.
        /// </summary>
        public readonly Vector3 seatDirection;

        public OccupySeatEvent(string requestUserId, int seatIndex, Vector3 seatDirection)
        {
            this.requestUserId = requestUserId;
            this.seatIndex = seatIndex;
            this.seatDirection = seatDirection;
        }
    }
}
