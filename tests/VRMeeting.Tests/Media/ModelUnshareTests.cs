using System.Text;
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.Multiplayer;
using VRMeeting.Gizmo3D;
using VRMeeting.Menu.ContextMenu;
using VRMeeting.Menu.InteractionMenu;
using VRMeeting.Tests.Windows;
using Xunit;

namespace VRMeeting.Tests.Media
{
    /// <summary>
    /// In the room, Ann's shared model's context menu unshare button closes the model for everyone: Bob is told to
    /// close it and Ann's copy goes.
    /// </summary>
    public class ModelUnshareTests
    {
        [Fact]
        public void UnsharingFromTheContextMenuClosesTheModelForEveryone()
        {
            string url = "http://127.0.0.1:" + MeetingWebService.MeetingWebServer.FreePort() + "/";
            using (var server = LoopbackServer.Start(url, path => Encoding.ASCII.GetBytes("o Quad\nv 0 0 0\nv 1 0 0\nv 1 1 0\nv 0 1 0\nf 1 2 3 4\n")))
            using (var room = new WindowsRoom())
            {
                // As VRMeetingOnlineRoomState does when the room is entered.
                Object.Instantiate(VRMeetingPrefabManager.instance.DevicePrefabsCategory.modelViewingDevicePrefab);
                UnityHost.Run(2);
                EventBus.TriggerEvent(new VRMeetingMultiplayerPlay3DModelEvent("ann", "quad.obj", "models", "quad.obj", true, false,
                    new Vector3(0, 1, 2), Quaternion.identity, Vector3.one, null, null, url + "quad.obj", "", false, 44));
                Assert.True(UnityHost.RunUntil(() => ModelControl.modelControls.Count == 1, 600));
                room.Record<VRMeetingMultiplayerClose3DModelEvent>();

                ModelControl.modelControls[0].gizmoManager.GetComponentInChildren<ModelContextMenuAvailable>(true).OnPointerClick(null);
                UnityHost.Run(2);
                Object.FindObjectOfType<ModelContextMenuView>().UnloadBtn.GetComponent<InteractButton>().OnPressDown(Hand.RIGHT, null);

                Assert.Equal(44, room.WaitFor<VRMeetingMultiplayerClose3DModelEvent>(e => e.senderPlayerId == "ann").id);
                Assert.True(UnityHost.RunUntil(() => ModelControl.modelControls.Count == 0, 300));
            }
        }
    }
}
