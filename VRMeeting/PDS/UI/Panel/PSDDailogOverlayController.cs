/*
 * A single-use confirm: the callback is cleared and the dialog object destroyed before the
 * callback runs, so a second click cannot invoke it again.
 */
using System;
using UnityEngine;

namespace VRMeeting.PDS.UI.Panel
{
    /// <summary>
    /// The confirm button of a dialog laid over a window: it closes the dialog and calls the callback it was given.
    /// </summary>
    public class PSDDailogOverlayController : MonoBehaviour
    {
        private Action callback;

        public void SetCallback(Action inCallback)
        {
            callback = inCallback;
        }

        public void OnConfirmBtnClick()
        {
            Action cb = callback;
            callback = null;
            Destroy(gameObject);
            cb?.Invoke();
        }
    }
}
