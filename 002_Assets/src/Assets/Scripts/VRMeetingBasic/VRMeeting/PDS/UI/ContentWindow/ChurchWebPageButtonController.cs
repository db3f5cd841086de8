using UnityEngine;

namespace VRMeeting.PDS.UI.ContentWindow
{
    /// <summary>
    /// A button of the room that opens a web page window at a fixed point; it keeps the window it opened
    /// </summary>
    public class ChurchWebPageButtonController : MonoBehaviour
    {
        private GameObject openedWindow;

        public void RecordNewWindow(GameObject inWindow)
        {
            openedWindow = inWindow;
        }
    }
}
