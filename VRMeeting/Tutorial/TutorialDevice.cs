using UnityEngine;

namespace VRMeeting.Tutorial
{
    /// <summary>
    /// The survival guide (the in-room tutorial) device. Which guide the online room state creates depends on
    /// where the user is: the personal space, an own personal office or a meeting room.
    /// </summary>
    public class TutorialDevice : MonoBehaviour
    {
        /// <summary>True while the room entered is the user's personal space.</summary>
        public static bool IsPersonalSpace { get; set; }

        /// <summary>True when the user chose to skip the survival guide.</summary>
        public static bool WannaSkipSurvivalGuide { get; set; }
    }
}
