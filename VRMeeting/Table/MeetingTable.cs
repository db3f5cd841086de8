/*
 * Exposes the table prefab's serialized seats; the array index is the seat index used by the table
 * data.
 */
using UnityEngine;

namespace VRMeeting.Table
{
    /// <summary>
    /// The table spawned in the room, with its seat objects in seat order.
    /// </summary>
    public class MeetingTable : MonoBehaviour
    {
        [SerializeField] private TableSeat[] seats;

        public TableSeat[] Seats
        {
            get { return seats; }
        }
    }
}
