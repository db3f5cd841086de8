using TMPro;
using UnityEngine;
using VRMeeting.SyncMenu.Sharing360VideoShortCut;
using static VRMeeting.Start.SyncMenuFunctionsPrefab;

namespace VRMeeting.Start
{
    /// <summary>
    /// The sync menu's short cut to someone else's shared 360 video (its namespace's menu): the menu shows the short
    /// cut, with its join button, while another's 360 video is shared (the rejoin hint of the movie window's declined
    /// 360 dialog points there).
    /// </summary>
    internal static class Sharing360VideoShortCutPrefab
    {
        public static void Fill(VRMeetingPrefabManager.DevicePrefabs devicePrefabs)
        {
            Transform view = SyncMenuFunctionsPrefab.View(devicePrefabs);

            GameObject shortCutPrefab = UnityHost.NewPrefab("Sharing360VideoShortCut");
            SyncMenuSharing360VideoView shortCutView = shortCutPrefab.AddComponent<SyncMenuSharing360VideoView>();
            VRMeetingStart.Wire(shortCutView, "title", Child(shortCutPrefab.transform, "title").AddComponent<TextMeshProUGUI>());
            GameObject joinBtn = Child(shortCutPrefab.transform, "JoinBtn");
            VRMeetingStart.Wire(shortCutView, "joinBtnText", Child(joinBtn.transform, "joinBtnText").AddComponent<TextMeshProUGUI>());
            SyncMenuSharing360VideoHandler handler = shortCutPrefab.AddComponent<SyncMenuSharing360VideoHandler>();
            VRMeetingStart.Wire(handler, "joinBtn", VRMeetingStart.Button(joinBtn));
            VRMeetingStart.WireClicks(shortCutPrefab.transform, ("JoinBtn", handler.OnJoinBtnClicked));

            GameObject shortCut = Child(view, "Sharing360VideoShortCut");
            PDSSharing360VideoShortCut function = shortCut.AddComponent<PDSSharing360VideoShortCut>();
            VRMeetingStart.Wire(function, "sharing360VideoShortCutPrefab", shortCutPrefab);
            VRMeetingStart.Wire(function, "sharing360VideoSpawnTransform", Child(shortCut.transform, "Spawn").transform);
        }
    }
}
