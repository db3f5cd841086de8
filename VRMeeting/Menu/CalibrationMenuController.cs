/*
 * Walks a small state machine, Standing, then Sitting, then Done, raising the callbacks the opener
 * set. Open always restarts at Standing. IsCalibrateSittingPose is read when standing is confirmed
 * and decides whether the sitting step happens at all. Once at Done, confirm, skip and cancel do
 * nothing until the menu is opened again.
 */
using System;

namespace VRMeeting.Menu
{
    /// <summary>
    /// The height calibration menu: the user stands up straight and confirms (the standing height is measured),
    /// then, when sitting poses are on, sits down and confirms (the sitting height is measured) or skips it (the
    /// default sitting height is taken). Cancel leaves the calibration as it was.
    /// </summary>
    public class CalibrationMenuController : MenuController
    {
        private enum Step
        {
            Standing,
            Sitting,
            Done,
        }

        private Step step = Step.Standing;

        public bool IsCalibrateSittingPose { get; set; }

        public Action OnStandingPoseConfirmedCallback { get; set; }
        public Action OnSittingPoseConfirmedCallback { get; set; }
        public Action OnMeasuringStandingHeightCallback { get; set; }
        public Action OnMeasuringSittingHeightCallback { get; set; }
        public Action OnSkipMeasuringSittingHeightCallback { get; set; }
        public Action OnCalibrationCanceledCallback { get; set; }

        protected override void SetMenuView(MenuView view)
        {
        }

        protected override void CreateMenuModel()
        {
        }

        public override void Open(Action openCompleteCallback = null)
        {
            step = Step.Standing;
            base.Open(openCompleteCallback);
        }

        // The confirm button: measures the height of the pose the user is asked to take.
        public void OnConfirmBtnClick()
        {
            if (step == Step.Standing)
            {
                // In both steps the measuring callback is raised before the confirmed one. With
                // sitting off the state goes straight to Done, so after one confirm a later skip
                // or cancel is ignored.
                step = IsCalibrateSittingPose ? Step.Sitting : Step.Done;
                OnMeasuringStandingHeightCallback?.Invoke();
                OnStandingPoseConfirmedCallback?.Invoke();
            }
            else if (step == Step.Sitting)
            {
                step = Step.Done;
                OnMeasuringSittingHeightCallback?.Invoke();
                OnSittingPoseConfirmedCallback?.Invoke();
            }
        }

        // The skip button of the sitting step.
        public void OnSkipBtnClick()
        {
            // Skip only applies during the sitting step. Pressed while standing, it is ignored.
            if (step != Step.Sitting)
            {
                return;
            }
            step = Step.Done;
            OnSkipMeasuringSittingHeightCallback?.Invoke();
        }

        // The cancel button.
        public void OnCancelBtnClick()
        {
            // Cancel after Done is ignored, so the cancel callback never follows a finished
            // calibration.
            if (step == Step.Done)
            {
                return;
            }
            step = Step.Done;
            OnCalibrationCanceledCallback?.Invoke();
        }
    }
}
