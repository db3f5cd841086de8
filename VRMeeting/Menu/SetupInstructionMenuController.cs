/*
 * Tracks the setup step and the result of the cloud access check, and lets each button raise its
 * event only when the step and status allow it. The owner moves the menu on with the SetToStep and
 * status setters. Until a step is set, step is 0 and no button raises anything.
 */
using System;

namespace VRMeeting.Menu
{
    /// <summary>
    /// The setup instruction menu: step 1 asks the user to allow the cloud storage access, step 2 checks it (checking,
    /// allowed, not allowed or network error, with check again and skip), step 3 says the setup is done.
    /// </summary>
    public class SetupInstructionMenuController : MenuController
    {
        public enum CloudAccessStatus
        {
            None,
            Checking,
            Accessed,
            NotAccessed,
            NetworkError,
        }

        public event Action CheckCallback;
        public event Action CheckAgainCallback;
        public event Action SkipCallback;

        private int step;
        private CloudAccessStatus status = CloudAccessStatus.None;

        protected override void SetMenuView(MenuView view)
        {
        }

        protected override void CreateMenuModel()
        {
        }

        public void SetToStep1()
        {
            step = 1;
        }

        public void SetToStep2()
        {
            step = 2;
        }

        public void SetToStep3()
        {
            step = 3;
        }

        public void SetCheckingStatus()
        {
            status = CloudAccessStatus.Checking;
        }

        public void SetAccessedCloudTrueStatus()
        {
            status = CloudAccessStatus.Accessed;
        }

        public void SetAccessedCloudFalseStatus()
        {
            status = CloudAccessStatus.NotAccessed;
        }

        public void SetAccessedCloudNetworkErrorStatus()
        {
            status = CloudAccessStatus.NetworkError;
        }

        // The check button of step 1.
        public void OnCheckBtnClick()
        {
            // Only step 1 raises CheckCallback; clicks in any other step are ignored.
            if (step == 1)
            {
                CheckCallback?.Invoke();
            }
        }

        // Check again, once the check failed.
        public void OnCheckAgainBtnClick()
        {
            // Blocked while a check is running, so a second check cannot start; None, Accessed,
            // NotAccessed and NetworkError all let it through.
            if (step == 2 && status != CloudAccessStatus.Checking)
            {
                CheckAgainCallback?.Invoke();
            }
        }

        public void OnSkipBtnClick()
        {
            // Skip works in step 2 whatever the status, even while a check is running.
            if (step == 2)
            {
                SkipCallback?.Invoke();
            }
        }
    }
}
