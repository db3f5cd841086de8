/*
 * Shows or hides the description on the permission check screen, tolerating an unassigned object
 * and skipping calls that would change nothing.
 */
using UnityEngine;
using VRMeeting.Menu;

namespace VRMeeting.NoneVR.UICanvas
{
    public class PermissionCheckCanvasView : MenuView
    {
        [SerializeField]
        private GameObject descriptionObj;

        public void SetDescriptionTextVisible(bool value)
        {
            if (descriptionObj != null && descriptionObj.activeSelf != value)
            {
                descriptionObj.SetActive(value);
            }
        }
    }
}
