using CommonComponent;
using UnityEngine;
using VRMeeting.Users;

namespace VRMeeting.Start
{
    /// <summary>
    /// The user login scene: in Unity the app loads it after the common resources (VRMeetingLoadCommonResourceState
    /// loads the lobby and common prefab sets and makes the self user the sign-in fills in), and it holds the legal info
    /// manager and the user login manager. The boot states here go from SettingState straight to CheckSSOState, so this
    /// script on the app root does the same: it asks for the lobby set (the common set loads at start), makes the self user if there is none,
    /// and once the init, common and lobby sets are loaded it makes the object with the two managers (kept with the app
    /// root: the lobby signs out through the login manager).
    /// </summary>
    public class UserLoginScene : MonoBehaviour
    {
        private GameObject sceneObject;

        private void Start()
        {
            VRMeetingPrefabManager.instance.LoadLobbyPrefab();
        }

        private void Update()
        {
            VRMeetingPrefabManager prefabs = VRMeetingPrefabManager.instance;
            if (sceneObject != null || prefabs.InitPrefab == null || !prefabs.IsCommonPrefabLoaded || !prefabs.IsLobbyPrefabLoaded)
            {
                return;
            }
            if (VRMeetingDataManager.instance.UsersData.Me == null)
            {
                VRMeetingDataManager.instance.UsersData.AddUser(string.Empty, string.Empty, UserStatus.Available, UserRelationship.Myself,
                    VRSystem.instance.CurrentHeadSetDevice, UserDeviceTrackingMethod.HandController, LanneVo.AvatarPoseState.Editing, null);
            }
            sceneObject = new GameObject("[UserLoginScene]");
            sceneObject.transform.SetParent(transform, false);
            sceneObject.AddComponent<VRMeetingLegalInfoManager>();
            sceneObject.AddComponent<VRMeetingUserLoginManager>();
            Debug.Log("[UserLoginScene] Legal info and user login managers ready");
        }
    }
}
