/*
 * Shows or hides the 360 video hint and passes its leave button click to whoever set the callback;
 * with no callback set, the click does nothing.
 */
using System;
using UnityEngine;

namespace VRMeeting.NoneVR.UICanvas
{
    /// <summary>
    /// The hint the 2D viewer shows while a 360 video surrounds the user, with a button to leave the video.
    /// </summary>
    public class Viewer360HintController : MonoBehaviour
    {
        /// <summary>Called when the user clicks the hint's leave button.</summary>
        public Action callback;

        [SerializeField]
        private GameObject uiRoot;

        public void SetUiVisible(bool value)
        {
            // Falls back to this object when no UI root is assigned, and calls SetActive only when
            // the state changes.
            GameObject root = uiRoot != null ? uiRoot : gameObject;
            if (root.activeSelf != value)
            {
                root.SetActive(value);
            }
        }

        public void OnLeaveButtonClick()
        {
            if (callback != null)
            {
                callback();
            }
        }
    }
}
