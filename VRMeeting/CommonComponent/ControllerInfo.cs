/*
 * Per-hand pointer data for an input event.
 */
using UnityEngine;

namespace CommonComponent
{
    /// <summary>
    /// One hand's part of a pointer input: its controller (or tracked hand) and where its pointer hit (none when it hit nothing).
    /// </summary>
    public class ControllerInfo
    {
        public IControllerManager controlManager;
        public HandTracking.IHandTrackingHandManager handManager;
        /// <summary>
        /// Nullable so that hitting nothing is null rather than a default RaycastHit.
        /// </summary>
        public RaycastHit? raycastHit;
    }
}
