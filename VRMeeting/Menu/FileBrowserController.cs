/*
 * Looks up the active file entries among the children on every call, in hierarchy order. It
 * simulates a press on the entry at fileIndex by calling press down, then press up. Out-of-range
 * indices do nothing.
 */
using UnityEngine;
using VRMeeting.PDS.UI.Panel;

namespace VRMeeting.Menu
{
    /// <summary>
    /// The file browser of the older menu design: opens a file of its list by its place in the list.
    /// </summary>
    public class FileBrowserController : MonoBehaviour
    {
        public void OpenFile(int fileIndex)
        {
            PDSPanelFileBrowserSingleFileController[] files = GetComponentsInChildren<PDSPanelFileBrowserSingleFileController>();
            if (fileIndex >= 0 && fileIndex < files.Length)
            {
                files[fileIndex].OnPressDown();
                files[fileIndex].OnPressUp();
            }
        }
    }
}
