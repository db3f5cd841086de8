using UnityEngine;

namespace VRMeeting.Table
{
    /// <summary>
    /// A seat object of the spawned table; some seats (the presenter's) may not be taken away by the host's lock to seat.
    /// </summary>
    public class TableSeat : MonoBehaviour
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
    }
}
