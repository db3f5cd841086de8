/*
 * Keyboard test driver for a screen capture controller: Space toggles it on and off, and Z asks it
 * to capture.
 */
using UnityEngine;

namespace VRMeeting.ScreenCapture.Example
{
    public class ScreenCaptureExample : MonoBehaviour
    {
        [SerializeField]
        private VRMeeting.Menu.ScreenCaptureController screenCaptureController;

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Space))
            {
                // IsEnable is read on every press, so Space alternates between Disable and Enable.
                if (screenCaptureController.IsEnable)
                {
                    screenCaptureController.Disable(true);
                }
                else
                {
                    screenCaptureController.Enable();
                }
            }
            if (Input.GetKeyDown(KeyCode.Z))
            {
                screenCaptureController.Capture();
            }
        }
    }
}
