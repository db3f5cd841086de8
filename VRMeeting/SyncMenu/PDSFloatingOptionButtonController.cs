/*
 * Every frame, after the normal updates, moves this object to the position of the holding hand's
 * controller object and leaves its rotation alone.
 */
using CommonComponent;
using UnityEngine;

namespace VRMeeting.SyncMenu
{
    /// <summary>
    /// The option button floating at a controller while the sync menu is open: it follows the hand holding it.
    /// </summary>
    public class PDSFloatingOptionButtonController : MonoBehaviour
    {
        public Hand HoldingHand { get; set; }

        private void LateUpdate()
        {
            // Any hand value other than LEFT follows the right controller.
            IControllerManager controller = HoldingHand == Hand.LEFT ? VRSystem.instance.LeftControllerManager : VRSystem.instance.RightControllerManager;
            if (controller != null && controller.ControllerObj != null)
            {
                transform.position = controller.ControllerObj.transform.position;
            }
        }
    }
}
