/*
 * A scene-wide holder of one flag, EnableDefaultHint, read and set by other code through instance.
 * The flag carries no behaviour of its own here.
 */
using UnityEngine;

namespace VRMeeting
{
    /// <summary>
    /// The button hints shown on the controllers. The default hints are on while the user is in the meeting room.
    /// </summary>
    public class VRMeetingControllerHintManager : MonoBehaviour
    {
        #region Singleton
        private static VRMeetingControllerHintManager controllerHintManager;

        public static VRMeetingControllerHintManager instance
        {
            get
            {
                // Unity's overloaded bool test also treats a destroyed instance as missing, so a
                // new lookup runs in that case too.
                if (!controllerHintManager)
                {
                    controllerHintManager = FindObjectOfType(typeof(VRMeetingControllerHintManager)) as VRMeetingControllerHintManager;
                    if (!controllerHintManager)
                    {
                        // When the scene has none, one is created on its own GameObject that
                        // survives scene loads, so instance never returns null.
                        GameObject managerObj = new GameObject("VRMeetingControllerHintManager");
                        DontDestroyOnLoad(managerObj);
                        controllerHintManager = managerObj.AddComponent<VRMeetingControllerHintManager>();
                    }
                }
                return controllerHintManager;
            }
        }
        #endregion Singleton

        public bool EnableDefaultHint { get; set; }
    }
}
