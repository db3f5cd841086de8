/*
 * Runs the height calibration step of the new lobby. It opens a calibration menu, stores the
 * measured standing and sitting heights in personal saved data, and saves that data to the server
 * on exit. The menu drives each step through callbacks, and the sitting steps apply only when
 * LanneVoManager enables sitting pose. Finishing, skipping and cancelling all close the menu and
 * move on: to the landing state for second-time users, otherwise to the avatar availability check.
 * A ForceToCalibrationStateEvent received while active restarts the menu from the beginning.
 */
using CommonComponent;
using LanneVo;
using VRMeeting.Events.AppEvents;
using VRMeeting.Events.AppFlow;
using VRMeeting.Events.TelemetryEvents;
using VRMeeting.Menu;
using UnityEngine;

namespace VRMeeting.States.AppStates
{
	public class VRMeetingNewLobbyCalibrationState : IState
	{
		private CalibrationMenuController calibrationMenuController;

		public override void EnterState()
		{
			EventBus.StartListeningEvent<ForceToCalibrationStateEvent>(ForceToCalibrationState);

			OpenCalibrationMenu();
		}

		public override void UpdateState()
		{
		}

		public override void ExitState()
		{
			// Saving on exit sends whatever heights were recorded by any path, including a cancel
			// after measuring, in one call.
			VRMeetingDataManager.instance.PersonalSavedData.SaveDataToServer();
			EventBus.StopListeningEvent<ForceToCalibrationStateEvent>(ForceToCalibrationState);
		}

		private void OpenCalibrationMenu()
		{
			GameObject calibrationMenu = GameObject.Instantiate(VRMeetingPrefabManager.instance.MenuPrefabsCategory.calibrationMenuPrefab, new Vector3(0.0042f, (1.374f), -2.56f), Quaternion.Euler(new Vector3(0f, 180, 0f)));
			calibrationMenuController = calibrationMenu.GetComponent<CalibrationMenuController>();
			// Tells the menu whether to include the sitting step, matching the check in
			// OnCalibrateStandingPoseConfirmed.
			calibrationMenuController.IsCalibrateSittingPose = LanneVoManager.instance.IsEnableSittingPose;
			calibrationMenuController.OnStandingPoseConfirmedCallback = OnCalibrateStandingPoseConfirmed;
			calibrationMenuController.OnSittingPoseConfirmedCallback = OnCalibrateSittingPoseConfirmed;
			calibrationMenuController.OnMeasuringStandingHeightCallback = OnMeasuringStandingHeight;
			calibrationMenuController.OnMeasuringSittingHeightCallback = OnMeasuringSittingHeight;
			calibrationMenuController.OnSkipMeasuringSittingHeightCallback = OnSkipMeasuringSittingHeight;
			calibrationMenuController.OnCalibrationCanceledCallback = OnCalibrationCanceled;
			calibrationMenuController.Open();
			EventBus.TriggerEvent(new UIPageInEvent("FTUE_Calibration"));
		}

		private void ForceToCalibrationState(ForceToCalibrationStateEvent eventArg)
		{
			// Any open menu is closed and destroyed before the new one is created, so a forced
			// restart begins from a fresh menu.
			if (calibrationMenuController != null)
			{
				CloseCalibrationMenu();
			}

			OpenCalibrationMenu();
		}

		void OnMeasuringStandingHeight()
		{
			EventBus.TriggerEvent(new TelemetryCalibrateEvent("Save stand data"));
			// 量取身高
			float measureHeight = VRMeetingAvatarManager.instance.RecordStandPoseHeight();
			// Stored only in memory here; it reaches the server when ExitState saves.
			VRMeetingDataManager.instance.PersonalSavedData.CurrentData.personalData.standingHeight = measureHeight;
		}

		void OnCalibrateStandingPoseConfirmed()
		{
			// With sitting pose enabled nothing happens here, and the menu stays open for the
			// sitting callbacks.
			if (!LanneVoManager.instance.IsEnableSittingPose)
			{
				CloseCalibrationMenu();
				GotoNextState();
			}
		}

		void OnMeasuringSittingHeight()
		{
			EventBus.TriggerEvent(new TelemetryCalibrateEvent("Save sit data"));
			// 量取身高
			float measureHeight = VRMeetingAvatarManager.instance.RecordSitPoseHeight();
			VRMeetingDataManager.instance.PersonalSavedData.CurrentData.personalData.sittingHeight = measureHeight;
		}

		void OnCalibrateSittingPoseConfirmed()
		{
			CloseCalibrationMenu();
			GotoNextState();
		}

		void OnSkipMeasuringSittingHeight()
		{
			EventBus.TriggerEvent(new TelemetryCalibrateEvent("Skip"));

			// A default sitting height takes the place of a measurement, so the saved data still
			// gets a sitting height after a skip.
			var sitPoseResult = VRMeetingAvatarManager.instance.SetDefaultSitPoseHeight();
			VRMeetingDataManager.instance.PersonalSavedData.CurrentData.personalData.sittingHeight = sitPoseResult;

			CloseCalibrationMenu();
			GotoNextState();
		}

		void OnCalibrationCanceled()
		{
			EventBus.TriggerEvent(new TelemetryCalibrateEvent("Cancel"));

			// Cancelling still leaves the state, and any height already measured stays in the
			// saved data.
			CloseCalibrationMenu();
			GotoNextState();
		}

		private void CloseCalibrationMenu()
		{
			calibrationMenuController.Close();
			MonoBehaviour.Destroy(calibrationMenuController.gameObject);

			EventBus.TriggerEvent(new UIPageOutEvent("FTUE_Calibration"));
		}

		/// <summary>
		/// Virtual so a derived state can pick a different next state after calibration.
		/// </summary>
		protected virtual void GotoNextState()
		{
			if (AppFlowUtils.IsSecondTimeUser())
			{
				GotoNewLobbyLandingState();
			}
			else
			{
				GotoNewLobbyCheckAvatarAvailableState();
			}
		}

		private void GotoNewLobbyLandingState()
		{
			EventBus.TriggerEvent(new StateToChangeEvent(VRMeetingStateEnum.NewLobbyLandingState));
		}

		public void GotoWaitLoginState()
		{
			EventBus.TriggerEvent(new StateToChangeEvent(VRMeetingStateEnum.WaitLoginState));
		}

		public void GotoNewLobbyCheckAvatarAvailableState()
		{
			EventBus.TriggerEvent(new StateToChangeEvent(VRMeetingStateEnum.NewLobbyCheckAvatarAvailableState));
		}
	}
}
