/*
 * Adds a close notification to the common menu closing, and the opener's callback fires only once
 * the base close has completed.
 */
using System;

namespace VRMeeting.Menu
{
    /// <summary>
    /// The menu asking the user to take the posture (stand or sit) to calibrate again; tells its opener when it closes.
    /// </summary>
    public class PostureMenuController : MenuController
    {
        public Action OnMenuClosedCallback { get; set; }

        protected override void SetMenuView(MenuView view)
        {
        }

        protected override void CreateMenuModel()
        {
        }

        public override void Close(Action closeCompleteCallback = null)
        {
            base.Close(() => {
                // The caller's own callback runs first, then the opener's notification.
                closeCompleteCallback?.Invoke();
                OnMenuClosedCallback?.Invoke();
            });
        }
    }
}
