/*
 * Flips the genie menu's active state on each call, so one button both opens and closes it.
 */
using UnityEngine;

namespace VRMeeting.Menu
{
    /// <summary>
    /// The main menu device of the older menu design: opens its genie menu (the buttons of the tools) and closes it again.
    /// </summary>
    public class MainMenuDevice : MonoBehaviour
    {
        [SerializeField] private GameObject genieMenu = null;

        public void OpenCloseGenieMenu()
        {
            genieMenu.SetActive(!genieMenu.activeSelf);
        }
    }
}
