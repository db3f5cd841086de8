/*
 * Checks that unsharing from a model's context menu removes it for everyone. Ann's right
 * controller hovers the shared quad so its gizmo shows. Drag with a zero offset clicks the move
 * handle without moving it, and the test presses unload in the context menu that opens. It then
 * waits for the close event carrying the model's id and for Ann's copy to go.
 */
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
    /// In the room, Ann clicks a handle of her shared model's gizmo with her laser pointer; its context menu's unshare
    /// button closes the model for everyone: Bob is told to close it and Ann's copy goes.
    /// </summary>
    public class ModelUnshareTests
    {
        [Fact]
        public void UnsharingFromTheContextMenuClosesTheModelForEveryone()
        {
            using (var room = new WindowsRoom())
            {
                ModelControl model = RoomModel.ShareAnnsQuad(room);
                // The close event is recorded before the click, so WaitFor finds the event Ann's
                // unload raises.
                room.Record<VRMeetingMultiplayerClose3DModelEvent>();

                // Ann points her right controller at the model (its gizmo shows) and clicks its move handle: the trigger
                // pressed on the handle and let go without dragging it opens the model's context menu.
                IInputManager.DisableInput(false);
                Transform hand = VRSystem.instance.RightControllerManager.ControllerObj.transform;
                // The hand faces +z at (0.5, 1.5, 0), toward the model, so hovering shows the
                // gizmo.
                hand.SetPositionAndRotation(new Vector3(0.5f, 1.5f, 0), Quaternion.identity);
                UnityHost.Run(3);
                Vector3 at = model.transform.position;
                // A zero offset makes the drag a plain click, which is what opens the context
                // menu.
                ModelGizmoTests.Drag<PositionPoint>(model, hand, Vector3.zero);
                // The model must not move: a move would make this a drag, not a click.
                Assert.Equal(at, model.transform.position);
                Assert.NotNull(Object.FindObjectOfType<ModelContextMenuView>());
                Object.FindObjectOfType<ModelContextMenuView>().UnloadBtn.GetComponent<InteractButton>().OnPressDown(Hand.RIGHT, null);

                // The close event sent by Ann must carry this model's id, so every player closes
                // the same model.
                Assert.Equal(model.ObjectId, room.WaitFor<VRMeetingMultiplayerClose3DModelEvent>(e => e.senderPlayerId == "ann").id);
                // Ann's copy is gone only when the static list of model controls is empty.
                Assert.True(UnityHost.RunUntil(() => ModelControl.modelControls.Count == 0, 300));
                RoomModel.LeaveDevice();
            }
        }
    }
}
