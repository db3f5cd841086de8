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
            using (var room = new WindowsRoom())
            {
                ModelControl model = RoomModel.ShareAnnsQuad(room);
                room.Record<VRMeetingMultiplayerClose3DModelEvent>();

                model.gizmoManager.GetComponentInChildren<ModelContextMenuAvailable>(true).OnPointerClick(null);
                UnityHost.Run(2);
                Object.FindObjectOfType<ModelContextMenuView>().UnloadBtn.GetComponent<InteractButton>().OnPressDown(Hand.RIGHT, null);

                Assert.Equal(model.ObjectId, room.WaitFor<VRMeetingMultiplayerClose3DModelEvent>(e => e.senderPlayerId == "ann").id);
                Assert.True(UnityHost.RunUntil(() => ModelControl.modelControls.Count == 0, 300));
            }
        }
    }
}
