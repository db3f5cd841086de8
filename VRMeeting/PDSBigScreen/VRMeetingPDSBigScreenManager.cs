/*
 * Keeps the room's big screen device, set by a registration event, and answers screen questions
 * through it. A lazily found scene singleton serves as the access point. Until a device registers,
 * or if none ever does, every query returns zero, null or false.
 */
using UnityEngine;
using CommonComponent;
using VRMeeting.Events.PDSBigScreen;

namespace VRMeeting.PDSBigScreen
{
    /// <summary> This class manages the access to the big screens of the room. </summary>
    public class VRMeetingPDSBigScreenManager : MonoBehaviour
    {
        private static VRMeetingPDSBigScreenManager bigScreenManager;
        public static VRMeetingPDSBigScreenManager instance
        {
            get
            {
                // Unity's bool test also treats a destroyed manager as missing, so a new lookup
                // runs after it is destroyed.
                if (!bigScreenManager)
                {
                    // FindObjectOfType only finds active objects, so an inactive manager logs this
                    // error and returns null.
                    bigScreenManager = FindObjectOfType(typeof(VRMeetingPDSBigScreenManager)) as VRMeetingPDSBigScreenManager;

                    if (!bigScreenManager)
                    {
                        Debug.LogError("There need to be one active VRMeetingPDSBigScreenManager script on a GameObject in your scene.");
                    }
                }

                return bigScreenManager;
            }
        }

        /// <summary> The big screen device of the room the player is in. </summary>
        private PDSBigScreenDevice currentActiveBigScreenDevice;

        void OnEnable()
        {
            // Listening only while enabled, paired with the removal in OnDisable, so a disabled
            // manager misses registrations and no handler is left behind.
            EventBus.StartListeningEvent<RegisterBigScreenDeviceEvent>(OnRegisterBigScreenDevice);
        }

        void OnDisable()
        {
            EventBus.StopListeningEvent<RegisterBigScreenDeviceEvent>(OnRegisterBigScreenDevice);
        }

        private void OnRegisterBigScreenDevice(RegisterBigScreenDeviceEvent theEvent)
        {
            // The last device registered replaces any earlier one.
            currentActiveBigScreenDevice = theEvent.activeBigScreenDevice;
        }

        // Get the total number of big screen in the room.
        public int GetBigScreenNumber()
        {
            if (currentActiveBigScreenDevice != null)
            {
                return currentActiveBigScreenDevice.GetBigScreenNumber();
            }

            // No registered device means no screens.
            return 0;
        }

        public GameObject GetBigScreenObject(int screenIndex)
        {
            if (currentActiveBigScreenDevice != null)
            {
                return currentActiveBigScreenDevice.GetBigScreenObject(screenIndex);
            }
            return null;
        }

        public bool IsBigScreenSharing(int screenIndex)
        {
            // An index the device cannot resolve gives null here, which counts as not sharing.
            GameObject bigScreenObj = GetBigScreenObject(screenIndex);
            if (bigScreenObj == null)
            {
                return false;
            }
            return bigScreenObj.GetComponent<PDSBigScreenController>().IsBigScreenSharing();
        }

        public Transform GetBigScreenSlotTransform(int screenIndex)
        {
            if (currentActiveBigScreenDevice != null)
            {
                return currentActiveBigScreenDevice.GetBigScreenTransform(screenIndex);
            }

            return null;
        }
    }
}
