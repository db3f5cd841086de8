using UnityEngine;
using VRMeeting.CommonPrefabs;
using VRMeeting.Menu;

namespace VRMeeting.Start
{
    /// <summary>
    /// The avatar setup menus of the common prefab set, each holding its menu controller.
    /// </summary>
    public static class AvatarSetupPrefabs
    {
        public static void Equip()
        {
            CommonPrefabSettings common = Resources.Load<CommonPrefabSettings>("PrefabSettings/CommonPrefabSettings");
            common.TBDPrefabsCategory.avatarSetupWayMenuPrefab.AddComponent<AvatarSetupWayMenuController>();
        }
    }
}
