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
            base.OnTeleportingToThisTarget();
            EventBus.TriggerEvent(new RequestTeleportEnterSeatEvent(VRMeetingDataManager.instance.UsersData.Me.Profile.Id,
                Array.IndexOf(TableDevice.CurrentTable.Seats, this), transform.forward));
        }
    }
}
