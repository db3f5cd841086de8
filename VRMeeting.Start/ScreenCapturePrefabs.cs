/*
 * Builds the capture tool prefab and registers it in Resources under the path the screen capture
 * device reads. It also adds the network view controller to the network prefab held by the prefab
 * manager. The tool component is linked to its view, whose camera rotation is left at identity.
 */
using UnityEngine;
using VRMeeting.ScreenCapture;
using VRMeeting.ScreenCapture.NetworkView;

namespace VRMeeting.Start
{
    /// <summary>
    /// The snapshot camera's prefabs: the camera tool the room's screen capture device puts in a hand (from Resources)
    /// and the camera the others' screen capture network device shows in the hand of a user holding one.
    /// </summary>
    internal static class ScreenCapturePrefabs
    {
        internal static void Fill(VRMeetingPrefabManager prefabManager)
        {
            GameObject tool = UnityHost.NewPrefab("ScreenCaptureTool");
            ScreenCaptureToolView view = tool.AddComponent<ScreenCaptureToolView>();
            // The camera looks along the tool.
            VRMeetingStart.Wire(view, "cameraLocalQuaternion", Quaternion.identity);
            VRMeetingStart.Wire(tool.AddComponent<ScreenCaptureTool>(), "screenCaptureView", view);
            // The tool is only reachable by the path in ScreenCaptureDevice.ToolPrefabPath, so
            // this registration must happen before the device loads it.
            Resources.Register(ScreenCaptureDevice.ToolPrefabPath, tool);

            // The network prefab gets only its controller component, added in place.
            prefabManager.ToolPrefabsCategory.screenCaptureNetworkPrefab.AddComponent<ScreenCaptureNetworkViewController>();
        }
    }
}
