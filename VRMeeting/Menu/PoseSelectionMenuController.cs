/*
 * Forwards each pose button click to the handlers subscribed to the matching event; the controller
 * keeps no view or model, and a click with no subscriber does nothing.
 */
using System;

namespace VRMeeting.Menu
{
    /// <summary>
    /// The menu asking whether the user stands or sits in the meeting; its two buttons tell the opener which pose
    /// was chosen.
    /// </summary>
    public class PoseSelectionMenuController : MenuController
    {
        public event Action OnStandingPoseClickCallback;
        public event Action OnSittingPoseClickCallback;

        protected override void SetMenuView(MenuView view)
        {
        }

        protected override void CreateMenuModel()
        {
        }

        // The standing pose button.
        public void OnStandingPoseBtnClick()
        {
            // The opener decides what a chosen pose does; this controller neither closes itself
            // nor stores the choice.
            OnStandingPoseClickCallback?.Invoke();
        }

        // The sitting pose button.
        public void OnSittingPoseBtnClick()
        {
            OnSittingPoseClickCallback?.Invoke();
        }
    }
}
