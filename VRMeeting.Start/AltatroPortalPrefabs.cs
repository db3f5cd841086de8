using UnityEngine;
using VRMeeting.Altatro.UI;

namespace VRMeeting.Start
{
    /// <summary>
    /// What the Altatro portal device prefab holds (VRMeetingOnlineRoomState instantiates it for a room): the device with
    /// its pod prefab (the pod's close animation) and its portal prefab (the portal and its preview the teleport
    /// parabola aims at, on the UI layer).
    /// </summary>
    internal static class AltatroPortalPrefabs
    {
        public static void Fill(VRMeetingPrefabManager.DevicePrefabs devicePrefabs)
        {
            GameObject pod = UnityHost.NewPrefab("AltatroPod");
            AltatroPodController podController = pod.AddComponent<AltatroPodController>();
            Animation podAnimation = pod.AddComponent<Animation>();
            podAnimation.AddClip(new AnimationClip { length = 0.5f }, "PodClose");
            VRMeetingStart.Wire(podController, "podCloseAndIdleAnimation", podAnimation);
            VRMeetingStart.Wire(podController, "closeAnimName", "PodClose");

            GameObject portal = UnityHost.NewPrefab("AltatroPortal");
            AltatroPortalTransitionHelper portalController = portal.AddComponent<AltatroPortalTransitionHelper>();
            GameObject preview = new GameObject("PortalPreview");
            preview.transform.SetParent(portal.transform, false);
            preview.layer = LayerMask.NameToLayer("UI");
            preview.AddComponent<BoxCollider>();
            VRMeetingStart.Wire(preview.AddComponent<AltatroParabolaPointer>(), "portal", portalController);

            AltatroPortalDevice device = devicePrefabs.altatroPortalDevicePrefab.AddComponent<AltatroPortalDevice>();
            VRMeetingStart.Wire(device, "podPrefab", podController);
            VRMeetingStart.Wire(device, "portalPrefab", portalController);
        }
    }
}
