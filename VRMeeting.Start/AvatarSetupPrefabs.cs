/*
 * Gives the common prefab set's avatar setup way menu its controller and wires the custom and
 * preset avatar buttons to it. It then gives both facial tracker result dialogs of the init prefab
 * set a confirm message controller and that dialog's buttons.
 */
using UnityEngine;
using VRMeeting.CommonPrefabs;
using VRMeeting.InitPrefabs;
using VRMeeting.Menu;

namespace VRMeeting.Start
{
    /// <summary>
    /// The avatar setup menus of the common prefab set, each holding its menu controller, and the facial tracker's
    /// result dialogs of the init prefab set.
    /// </summary>
    public static class AvatarSetupPrefabs
    {
        public static void Equip()
        {
            // Resources.Load returns null when no asset lies at this path, so the next line would
            // throw; both settings assets must exist under a Resources folder.
            CommonPrefabSettings common = Resources.Load<CommonPrefabSettings>("PrefabSettings/CommonPrefabSettings");
            GameObject setupWay = common.TBDPrefabsCategory.avatarSetupWayMenuPrefab;
            AvatarSetupWayMenuController way = setupWay.AddComponent<AvatarSetupWayMenuController>();
            // Its custom avatar and preset avatar buttons.
            VRMeetingStart.WireClicks(AvatarServices.Buttons(setupWay, "customAvatarBtn", "presetAvatarBtn"), ("customAvatarBtn", way.OnCustomAvatarBtnClick), ("presetAvatarBtn", way.OnPresetAvatarBtnClick));
            InitPrefabSettings init = Resources.Load<InitPrefabSettings>("PrefabSettings/InitPrefabSettings");
            // The facial tracker's result dialogs, with the common dialog's confirm and cancel buttons.
            foreach (GameObject dialog in new[] { init.MenuPrefabsCategory.sranipalConfirmMessageMenuPrefab, init.MenuPrefabsCategory.sranipalConfirmOrCancelMessageMenuPrefab })
            {
                VRMeetingStart.DialogButtons(dialog, dialog.AddComponent<SRanipalConfirmMessageMenuController>());
            }
        }
    }
}
