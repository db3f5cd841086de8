/*
 * Passes the pressing hand to OpenCloseSyncMenuCommandCallback on press-down. The callback is a
 * public field, so any owner can replace it.
 */
using System;
using CommonComponent;

namespace VRMeeting.Commands
{
    /// <summary>
    /// The app menu button: hands the pressing hand to whoever opens and closes the sync menu.
    /// </summary>
    public class OpenCloseSyncMenuCommand : Command
    {
        public Action<Hand> OpenCloseSyncMenuCommandCallback;

        public override void PressDown(Hand handId)
        {
            OpenCloseSyncMenuCommandCallback?.Invoke(handId);
        }
    }
}
