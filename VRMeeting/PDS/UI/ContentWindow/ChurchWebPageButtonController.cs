/*
 * A room component whose only member, RecordNewWindow, receives the GameObject of a newly created
 * window.
 */
using UnityEngine;

namespace VRMeeting.PDS.UI.ContentWindow
{
    /// <summary>
    /// A button of the room that opens a web page window at a fixed point
    /// </summary>
    public class ChurchWebPageButtonController : MonoBehaviour
    {
        public void RecordNewWindow(GameObject inWindow)
        {
        }
    }
}
