/*
 * Stores a quad OBJ in the owner's storage under the current room's token and saves its model
 * state to the room's data through the web service. It then creates the model viewing device and
 * has Bob's client ask for a refresh, waiting until exactly one ModelControl appears. EnterDevice
 * and LeaveDevice create and destroy that device as entering and leaving the room would.
 */
using System.Text;
using UnityEngine;
using VRMeeting.Events.UI;
using VRMeeting.Gizmo3D;
using VRMeeting.Multiplayer;
using VRMeeting.Start;
using VRMeeting.Tests.Windows;
using Xunit;

namespace VRMeeting.Tests.Media
{
    /// <summary>
    /// Ann's quad model (or another owner's) shared in the room as her model device saves it (her file in her storage, the
    /// model's state in the room's data); Bob's client asks the room to refresh its models and Ann's model device (instantiated as the
    /// online room state does) loads it. The device goes before the room, as leaving the room takes it.
    /// </summary>
    internal static class RoomModel
    {
        public static ModelControl ShareAnnsQuad(WindowsRoom room, string owner = "ann")
        {
            string token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
            // The file is stored under the room token so the state below can refer to it by name.
            MeetingServices.Server.AddUserFile(owner, "quad.obj", Encoding.ASCII.GetBytes("o Quad\nv 0 0 0\nv 1 0 0\nv 1 1 0\nv 0 1 0\nf 1 2 3 4\n"), token);
            var blob = new FileOpUiEvents.FileBlobInfoData { blobServiceURL = new FileOpUiEvents.BlobInfo[0] };
            var state = new VRMeeting3DModelState(owner, "quad.obj", token, "quad.obj", true, blob, new Vector3(0, 1, 2));
            string saved = null;
            // saved is set by either callback, so the wait ends on a failure too; a failed save
            // then shows up as "no model".
            new VrMeetingWebServiceHelper().AddContentRoomMultipleModelDataRequest(new VRMeeting.Session.UpdateContentRoomData { token = token, data = state.ToJsonString() }, r => saved = r, e => saved = e);
            Assert.True(UnityHost.RunUntil(() => saved != null, 600));
            // The device must exist before the refresh message, or nothing loads the model.
            EnterDevice();
            room.Bob.SendAskToRefresh3DModelDataMessage();
            Assert.True(UnityHost.RunUntil(() => ModelControl.modelControls.Count == 1, 600), "no model");
            return ModelControl.modelControls[0];
        }

        // As VRMeetingOnlineRoomState does when the room is entered.
        public static void EnterDevice()
        {
            Object.Instantiate(VRMeetingPrefabManager.instance.DevicePrefabsCategory.modelViewingDevicePrefab);
            UnityHost.Run(2);
        }

        // As leaving the room does, while the room's clients are still there (the device unshares its models then).
        public static void LeaveDevice()
        {
            Object.Destroy(Object.FindObjectOfType<VRMeeting.Menu.ModelViewingDevice>().gameObject);
            // Object.Destroy takes effect at the end of the frame, so one frame is run.
            UnityHost.Run(1);
        }
    }
}
