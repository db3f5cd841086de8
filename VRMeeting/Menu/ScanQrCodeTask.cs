/*
 * Ends a QR scan by turning off the headset's front camera and removing this component.
 */
using UnityEngine;

namespace VRMeeting.Menu
{
    /// <summary>
    /// The task scanning the headset's front camera for a room QR code, started by the login menu (which turns the
    /// camera on); stopping it turns the front camera off and ends the task.
    /// </summary>
    public class ScanQrCodeTask : MonoBehaviour
    {
        public void StopScaningQrCode()
        {
            CommonComponent.VRSystem.instance.HmdManager.DisableFrontCamera();
            // Destroys only this component; its GameObject stays.
            Destroy(this);
        }
    }
}
