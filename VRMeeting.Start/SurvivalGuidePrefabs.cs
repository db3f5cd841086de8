using System.Reflection;
using TMPro;
using UnityEngine;
using static VRMeeting.Start.WindowsPrefabs;

namespace VRMeeting.Start
{
    /// <summary>
    /// The personal office tutorial device prefab (VRMeetingOnlineRoomState instantiates it when the owner enters the
    /// office): its step panels (each with the skip and next buttons the device finds under "Dailog/bg/BtRoot"), the
    /// tools and windows panels it puts beside the sync menu's wedges, its hint with its text, and the sync menu
    /// highlight prefab (one highlight per wedge: the right one first). Blank placeholders, hidden until shown.
    /// </summary>
    internal static class SurvivalGuidePrefabs
    {
        private static readonly string[] steps =
        {
            "TutorialPersonalOffice", "TutorialSyncButton", "TutorialSyncMenu", "TutorialCloseSyncMenu",
            "TutorialTeleportTurn", "TutorialTurnLeftRight", "TutorialTeleport",
        };

        public static void Fill(VRMeetingPrefabManager.DevicePrefabs devicePrefabs)
        {
            GameObject prefab = devicePrefabs.tutorialDeviceSurvivalGuideForPersonalOfficePrefab;
            PersonalOfficeSurvivalGuideDevice device = prefab.AddComponent<PersonalOfficeSurvivalGuideDevice>();
            foreach (string step in steps)
            {
                GameObject panel = Child(prefab, step);
                GameObject buttons = Child(Child(Child(panel, "Dailog"), "bg"), "BtRoot");
                VRMeetingStart.Button(Child(Child(buttons, "BtLeft"), "SkipBt"));
                VRMeetingStart.Button(Child(Child(buttons, "BtRight"), "NextBt"));
                Wire(device, step, panel);
            }
            Wire(device, "TutorialTools", Child(prefab, "TutorialTools"));
            Wire(device, "TutorialWindows", Child(prefab, "TutorialWindows"));
            GameObject hint = Child(prefab, "Hint");
            Child(Child(hint, "hint"), "Text (TMP)").AddComponent<TextMeshProUGUI>();
            Wire(device, "Hint", hint);
            foreach (Transform part in prefab.transform)
            {
                part.gameObject.SetActive(false);
            }

            GameObject highlight = UnityHost.NewPrefab("SyncMenuHighlight");
            Child(highlight, "RightWedgeHighlight");
            Child(highlight, "LeftWedgeHighlight");
            Wire(device, "syncMenuHighlightPrefab", highlight);
        }

        private static void Wire(PersonalOfficeSurvivalGuideDevice device, string field, GameObject part)
        {
            FieldInfo info = typeof(PersonalOfficeSurvivalGuideDevice).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic);
            // The blank object the engine made for the unwired field goes (the prefab never wakes to drop it).
            UnityEngine.Object.DestroyImmediate((GameObject)info.GetValue(device));
            info.SetValue(device, part);
        }
    }
}
