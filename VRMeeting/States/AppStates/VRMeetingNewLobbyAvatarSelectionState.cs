/*
 * Runs the avatar selection step of the new lobby. In VR mode it shows a mirror with its mesh
 * renderers hidden and a creator menu. The menu's confirm callback closes the menu and, once
 * closing finishes, requests the landing state. In non-VR mode it opens nothing and waits for
 * ViewerModeAvatarSelectionUiCloseEvent instead. While the state is active, ForceLODLevel is held
 * at 0; on exit it is set back to -1, and the self avatar and mirror are destroyed.
 */
using CommonComponent;
using VRMeeting.Events;
using VRMeeting.Events.AppEvents;
using VRMeeting.Events.TelemetryEvents;
using VRMeeting.Events.ViewerMode;
using VRMeeting.Menu;
using VRMeeting.NewLobby;
using UnityEngine;
using UnityEngine.UI;
using Wolf3D.ViveSync;

namespace VRMeeting.States.AppStates
{
	public class VRMeetingNewLobbyAvatarSelectionState : IState
	{
		bool isInSetupState;

		GameObject mirror;

		NewLobbyAvatarCreatorMenuController avatarCreatorMenuController;


		public override void EnterState()
		{
			isInSetupState = true;

			Wolf3DAvatarUtils.ForceLODLevel = 0;

			if (VRSystem.instance.IsNonVRMode)
			{
				EventBus.StartListeningEvent<ViewerModeAvatarSelectionUiCloseEvent>(OnViewerModeAvatarSelectionUiCloseEvent);
				return;
			}

			OpenMirror();
			OpenAvatarSelectionMenu();
		}

		public override void ExitState()
		{
			// Listener removal uses the same non-VR check as EnterState, so subscribing and
			// unsubscribing stay paired.
			Wolf3DAvatarUtils.ForceLODLevel = -1;

			if (VRSystem.instance.IsNonVRMode)
			{
				EventBus.StopListeningEvent<ViewerModeAvatarSelectionUiCloseEvent>(OnViewerModeAvatarSelectionUiCloseEvent);
			}

			isInSetupState = false;
			VRMeetingAvatarManager.instance.DestroySelfAvatar();
			CloseMirror();
		}

		public override void UpdateState()
		{
		}

		private void OpenMirror()
		{
			GameObject mirrorPrefab = VRMeetingPrefabManager.instance.MenuPrefabsCategory.avatarMirrorPrefab;
			mirror = MonoBehaviour.Instantiate(mirrorPrefab, new Vector3((0f), (0f), -2.827f), Quaternion.Euler(new Vector3(0, 180f, 0)));
			// Every mesh renderer under the mirror is turned off while the object stays active,
			// and the mirror component, when found, is set to follow the user on X.
			MeshRenderer[] mirrorComponents = mirror.GetComponentsInChildren<MeshRenderer>();
			foreach (MeshRenderer item in mirrorComponents)
			{
				item.enabled = false;
			}
			VRMeetingMirror theMirror = mirror.GetComponentInChildren<VRMeetingMirror>();
			if (theMirror != null)
				theMirror.SetShouldFollowUserX = true;
		}

		private void CloseMirror()
		{
			if (mirror != null)
				MonoBehaviour.Destroy(mirror);
		}

		private void OnConfirmClicked()
		{
			CloseAvatarSelectionMenu();
		}

		private void OpenAvatarSelectionMenu()
		{
			EventBus.TriggerEvent(new UIPageInEvent("NewLobby_AvatarSelection"));

			// The controller is kept across entries of this state, so later entries reopen the
			// existing menu instead of making another.
			if (avatarCreatorMenuController == null)
			{
				GameObject avatarSelectionMenu = GameObject.Instantiate(VRMeetingPrefabManager.instance.NewLobbyMenuPrefabsCategory.avatarSelectPrefab);
				RectTransform avatarSelectionMenuRectTransform = avatarSelectionMenu.GetComponent<RectTransform>();
				avatarSelectionMenuRectTransform.SetPositionAndRotation(new Vector3((0.0042f), (1.374f), (-2.56f)), Quaternion.Euler((0f), (180f), (0f)));
				// Rebuilds the layout immediately so sizes are computed before the menu becomes
				// active.
				LayoutRebuilder.ForceRebuildLayoutImmediate(avatarSelectionMenuRectTransform);
				avatarSelectionMenu.SetActive(true);
				avatarCreatorMenuController = avatarSelectionMenu.GetComponent<NewLobbyAvatarCreatorMenuController>();
			}
			else
			{
				avatarCreatorMenuController.Open();
			}
			avatarCreatorMenuController.InitAvatarData(OnConfirmClicked);
			avatarCreatorMenuController.GenerateAvatar();
		}

		private void CloseAvatarSelectionMenu()
		{
			EventBus.TriggerEvent(new UIPageOutEvent("NewLobby_AvatarSelection"));

			// The landing state is requested through Close's callback, so the switch waits for the
			// controller to finish closing; without a controller it happens at once.
			if (avatarCreatorMenuController != null)
				avatarCreatorMenuController.Close(GotoNewLobbyLandingState);
			else
				GotoNewLobbyLandingState();
		}

		private void OnViewerModeAvatarSelectionUiCloseEvent(ViewerModeAvatarSelectionUiCloseEvent theEvent)
		{
			GotoNewLobbyLandingState();
		}

		private void GotoNewLobbyLandingState()
		{
			EventBus.TriggerEvent(new StateToChangeEvent(VRMeetingStateEnum.NewLobbyLandingState));
		}
	}
}
