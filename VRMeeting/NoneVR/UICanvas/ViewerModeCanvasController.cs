/*
 * Abstract viewer-mode menu controller that shows or hides an optional serialized root object,
 * with an integer id only subclasses can set.
 */
using UnityEngine;

using VRMeeting.Menu;



namespace VRMeeting.NoneVR.UICanvas
{
    public abstract class ViewerModeCanvasController : MenuController
    {
        #region Members

        public int uiId { get; protected set; }

        [SerializeField]
        private GameObject uiRootObject = null;

        #endregion

        #region Implements

        public virtual void SetUiRootActive(bool value)
        {
            // Does nothing when no root is assigned or its own active flag already equals value.
            if (this.uiRootObject != null && this.uiRootObject.activeSelf != value)
            {
                this.uiRootObject.SetActive(value);
            }
        }

        #endregion
    }
}
