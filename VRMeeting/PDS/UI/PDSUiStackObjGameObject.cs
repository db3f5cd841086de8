/*
 * Exposes the component's own GameObject through a read-only property of the partial PDSUiStackObj
 * class.
 */
using UnityEngine;

namespace VRMeeting.PDS.UI
{
    public partial class PDSUiStackObj
    {
        // The window's own GameObject (what the status bars name the window by).
        public GameObject MyGameObject
        {
            get { return gameObject; }
        }
    }
}
