/*
 * Makes a seat a teleport target. When the user teleports onto it, it raises an enter-seat request
 * with the user's id, the seat's index and the seat's forward vector.
 */
using System;
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.TableEvents;
using VRMeeting.Teleport;

namespace VRMeeting.Table
{
    /// <summary>
    /// A seat object of the spawned table: the user teleporting onto it asks for it (its index among the table's seats);
    /// some seats (the presenter's) may not be taken away by the host's lock to seat.
    /// </summary>
    public class TableSeat : TeleportableTarget
    {
        /// <summary>
        /// Per-seat flags set in the Unity Inspector; both default to false.
        /// </summary>
        [SerializeField] private bool canNotBeHostControlLocked = false;
        [SerializeField] private bool canNotBeTeleportedIn = false;

        public bool CanNotBeHostControlLocked
        {
            get { return canNotBeHostControlLocked; }
        }

        /// <summary>
        /// The user may not teleport onto this seat.
        /// </summary>
        public bool CanNotBeTeleportedIn
        {
            get { return canNotBeTeleportedIn; }
        }

        public override void OnTeleportingToThisTarget()
        {
            // The base teleport handling runs before the seat request is considered.
            base.OnTeleportingToThisTarget();
            // This index into CurrentTable.Seats also addresses CurrentTableData.seatsList, so the
            // two must list seats in the same order.
            int seatIndex = Array.IndexOf(TableDevice.CurrentTable.Seats, this);
            // Only a free seat of the shared table is asked for (asking turns her safe zone off until she leaves a seat).
            if (TableDevice.IsTableSharing && string.IsNullOrEmpty(TableDevice.CurrentTableData.seatsList[seatIndex].occupiedUserId))
            {
                EventBus.TriggerEvent(new RequestTeleportEnterSeatEvent(VRMeetingDataManager.instance.UsersData.Me.Profile.Id, seatIndex, transform.forward));
            }
        }
    }
}
