/*
 * Fronts the room's active big screen device for the rest of the app. It learns the device from
 * the RegisterBigScreenDeviceEvent it hears while enabled, and answers screen count, screen
 * object, slot transform and sharing state by delegating to that device. Until a device has
 * registered, every query falls back to 0, null or false. The static instance finds the scene's
 * manager on first use and caches it.
 */
using UnityEngine;
using CommonComponent;
using VRMeeting.Events.Note;
using VRMeeting.Events.NORVATECBigScreen;
using VRMeeting.Events.ScreenCapture;
// using VRMeeting.Events.Sound;
using VRMeeting.Events.SpeechToText;
// using VRMeeting.Events.Template;
using VRMeeting.Events.UI;
// using VRMeeting.Exceptions;
// using VRMeeting.GoogleMeasureProtocol;
using VRMeeting.Menu;
using VRMeeting.Multiplayer;
using VRMeeting.SpeechToText;
using VRMeeting.Users;
// using VRMeeting.WhoAreYou;

namespace VRMeeting.NORVATECBigScreen
{
    /// <summary> This class manages the access to the big screens of the room. </summary>
    public class VRMeetingNORVATECBigScreenManager : MonoBehaviour
    {
        private static VRMeetingNORVATECBigScreenManager bigScreenManager;
        public static VRMeetingNORVATECBigScreenManager instance
        {
            get
            {
                // Unity's overloaded bool test also treats a destroyed manager as missing, so a
                // destroyed one is searched for again.
                if (!bigScreenManager)
                {
                    bigScreenManager = FindObjectOfType(typeof(VRMeetingNORVATECBigScreenManager)) as VRMeetingNORVATECBigScreenManager;

                    // With no manager in the scene, the error is logged and null is returned, so
                    // callers of instance must check for null.
                    if (!bigScreenManager)
                    {
                        Debug.LogError("There need to be one active VRMeetingNORVATECBigScreenManager script on a GameObject in your scene.");
                    }
                }

                return bigScreenManager;
            }
        }

        /// <summary> The currently activated NORVATECBigScreenDevice device. </summary>
        private NORVATECBigScreenDevice currentActiveBigScreenDevice;

        void OnEnable()
        {
            EventBus.StartListeningEvent<RegisterBigScreenDeviceEvent>(OnRegisterBigScreenDevice);
        }

        void OnDisable()
        {
            EventBus.StopListeningEvent<RegisterBigScreenDeviceEvent>(OnRegisterBigScreenDevice);
        }

        private void OnRegisterBigScreenDevice(RegisterBigScreenDeviceEvent theEvent)
        {
            // The latest device to register replaces any earlier one; announcements sent while
            // this manager is disabled are not heard at all.
            currentActiveBigScreenDevice = theEvent.activeBigScreenDevice;
        }

        // Get the total number of big screen in the room.
        public int GetBigScreenNumber()
        {
            // The device is a MonoBehaviour, so Unity's overloaded comparison also treats a
            // destroyed device as absent and returns 0.
            if (currentActiveBigScreenDevice != null)
            {
                return currentActiveBigScreenDevice.GetBigScreenNumber();
            }
            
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
        public bool IsBigScreenSharing (int screenIndex)
        {
            GameObject bigScreenObj = GetBigScreenObject(screenIndex);
            if (bigScreenObj == null)
            {
                return false;
            }
            // The object found always carries a NORVATECBigScreenController, because the device
            // maps only the game objects of those controllers.
            return bigScreenObj.GetComponent<NORVATECBigScreenController>().IsBigScreenSharing();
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
