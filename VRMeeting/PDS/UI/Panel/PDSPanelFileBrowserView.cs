/*
 * Blocker and loading circle always switch together; each is skipped when unassigned, so a scene
 * may leave either empty.
 */
using UnityEngine;

namespace VRMeeting.PDS.UI.Panel
{
    // The look of the file browser panel: the blocker (with its loading circle) covering the lists while the file
    // list is asked from the web service and the files are laid out.
    public class PDSPanelFileBrowserView : MonoBehaviour
    {
        [SerializeField] private GameObject blocker;
        [SerializeField] private GameObject loadingCircle;

        public void SetBlockerActive(bool inActive)
        {
            if (null != blocker)
                blocker.SetActive(inActive);

            if (null != loadingCircle)
                loadingCircle.SetActive(inActive);
        }
    }
}
