/*
 * Tests 3D drawing sync between Ann and Bob on a fresh CollabRoom per test. One process plays both
 * users: before acting for a user, the test signs that user in and makes a drawing device for
 * them, so each device belongs to whoever was signed in when it was made. The pen and eraser are
 * switched on through events, and Stroke draws by moving the right controller while mouse button 0
 * is down. Ann's lines are found near a point on the stroke's path, and Bob's copy is looked up by
 * the same line id, so both sides are compared line for line.
 */
using System;
using CommonComponent;
using Draw3D;
using UnityEngine;
using VRMeeting.Events.AvatarEvents;
using VRMeeting.Events.Draw3D;
using VRMeeting.Events.HostControl;
using Xunit;

namespace VRMeeting.Tests.Collab
{
    /// <summary>
    /// xUnit makes a new instance for every fact and disposes it afterwards, so each test gets its
    /// own room and program.
    /// </summary>
    public class Draw3DTests : IDisposable
    {
        private readonly CollabRoom room = new CollabRoom();

        public void Dispose()
        {
            room.Dispose();
        }

        // As VRMeetingOnlineRoomState.CreateDrawing3DDevice does when the room is entered.
        private static PDSDrawLinesHelper EnterRoomWithDrawingDevice()
        {
            // Each call makes a separate device and returns its line helper, so Ann and Bob each
            // have their own set of lines to compare.
            return UnityEngine.Object.Instantiate(VRMeetingPrefabManager.instance.DevicePrefabsCategory.draw3DDevicePrefab).GetComponent<PDSDrawLinesHelper>();
        }

        // The right controller held at from with the trigger (mouse button) down, moved 10 frames along step, let go.
        private static void Stroke(Vector3 from, Vector3 step)
        {
            // The right controller's transform is moved directly; its position while the button is
            // down is the pen's path.
            Transform hand = VRSystem.instance.RightControllerManager.ControllerObj.transform;
            hand.position = from;
            Input.SetMouseButton(0, true);
            // The frame runs before each move. With from.x = 0 and step.x = 0.03, frames see x =
            // 0, 0.03 … 0.27 with the button down. The move to 0.30 comes just before release, so
            // that point is not drawn.
            for (int i = 0; i < 10; ++i)
            {
                UnityHost.Run(1);
                hand.position += step;
            }
            // Two frames after the release let the device finish the line and send it.
            Input.SetMouseButton(0, false);
            UnityHost.Run(2);
        }

        [Fact]
        public void AnnsStrokeReachesBobJoiningLaterAndHerEraserRemovesItForHim()
        {
            // Ann is signed in before her device is made so the device and its line are hers.
            CollabRoom.SignIn("ann");
            PDSDrawLinesHelper annLines = EnterRoomWithDrawingDevice();
            // Recorded before the stroke so the service's save confirmation cannot be missed.
            room.Record<MySetCompletedEvent>();
            // The pen is enabled on the right hand, the same controller that Stroke moves.
            EventBus.TriggerEvent(new PDSDraw3DDeviceEnableEvent(true, Hand.RIGHT));
            // The pen's colour (the device's colour event; no menu in the tree raises it).
            EventBus.TriggerEvent(new PDSSelectDrawingColorEvent(Color.red));
            // Draws along +x at height 1 m, half a metre forward; the checks below look for the
            // line near x = 0.1 on this path.
            Stroke(new Vector3(0, 1, 0.5f), new Vector3(0.03f, 0, 0));
            // The web service kept the finished line.
            Assert.Contains("\"points\"", room.WaitFor<MySetCompletedEvent>().inData.data);

            // Bob's program enters the room after the stroke: his avatar made, his device asks the web service.
            CollabRoom.SignIn("bob");
            PDSDrawLinesHelper bobLines = EnterRoomWithDrawingDevice();
            // Raising the avatar event is what starts Bob's device asking the web service; without
            // it bobLines stays empty.
            EventBus.TriggerEvent(new CreateAvatarEvent(null, null, true, false));
            // Ann's line is found near a point on the stroke, giving the line id that ties her
            // copy to Bob's.
            Draw3DLine annLine = annLines.GetLineNear(new Vector3(0.1f, 1, 0.55f), 0.01f);
            Assert.True(UnityHost.RunUntil(() => bobLines.GetLine(annLine.lineId) != null, 600));
            // The points must match exactly, so Bob's copy is the saved line and not one redrawn
            // from other data.
            Assert.Equal(annLine.points, bobLines.GetLine(annLine.lineId).points);
            // Red comes from the colour event raised before the stroke, so the colour is stored
            // with the line.
            Assert.Equal(Color.red, bobLines.GetLine(annLine.lineId).color);
            // A line Bob's program draws shows for Ann as it is drawn.
            room.Bob.SendDraw3DMessage(annLines.Serialize(annLine).Replace(annLine.lineId, "bob-line"));
            Assert.True(UnityHost.RunUntil(() => annLines.GetLine("bob-line") != null, 100));
            // Bob's program takes it back (its undo's delete message): it goes for Ann.
            room.Bob.SendMessage(new MessageInfo(NetworkTargets.OTHERS, (int)VRMeeting.Multiplayer.VRMEETING_MESSAGE_TYPE.DRAW3D_DELETE_DATA,
                SerializationHelper<VRMeeting.Multiplayer.VRMeetingMultiplayerDraw3DDeleteDataMessage>.SerializeToBytes(new VRMeeting.Multiplayer.VRMeetingMultiplayerDraw3DDeleteDataMessage("bob", room.Bob.GetSendMessageSerialNum(), "bob-line"))));
            // The wait ends once Ann's helper no longer has the line.
            Assert.True(UnityHost.RunUntil(() => annLines.GetLine("bob-line") == null, 100));

            // Ann's eraser touches the line: it goes for Bob too.
            CollabRoom.SignIn("ann");
            EventBus.TriggerEvent(new PDSDraw3DEraserEnableEvent(true));
            // A zero step holds the eraser at x = 0.15 for all ten frames, a point inside the
            // earlier stroke's span of 0 to 0.27.
            Stroke(new Vector3(0.15f, 1, 0.5f), Vector3.zero);
            // Bob's copy may take up to 600 frames to go, because the delete has to reach his side
            // first.
            Assert.True(UnityHost.RunUntil(() => bobLines.GetLine(annLine.lineId) == null, 600));
            // Ann's own copy is already gone by the time Bob's is.
            Assert.Null(annLines.GetLine(annLine.lineId));
        }

        [Fact]
        public void WhileTheHostLocksDrawingAnnsStrokeLeavesNoLineOnceFreedItDraws()
        {
            // Ann is signed in first so the host control device made next belongs to her.
            CollabRoom.SignIn("ann");
            // As VRMeetingOnlineRoomState does when the room is entered.
            UnityEngine.Object.Instantiate(VRMeetingPrefabManager.instance.DevicePrefabsCategory.hostControlDevicePrefab);
            PDSDrawLinesHelper annLines = EnterRoomWithDrawingDevice();
            // Recorded before Bob sends, so the lock and the later unlock are both caught.
            room.Record<HostControlBeRequestedToLock3dDrawingEvent>();
            EventBus.TriggerEvent(new PDSDraw3DDeviceEnableEvent(true, Hand.RIGHT));

            // Bob, the host, locks 3D drawing for the room: Ann's pen draws nothing.
            room.Bob.SendHostControlLock3dDrawRoomMessage(true);
            // Waiting for the lock event ensures the lock has reached Ann before she draws.
            Assert.True(room.WaitFor<HostControlBeRequestedToLock3dDrawingEvent>().isLock);
            Stroke(new Vector3(0, 1, 0.5f), new Vector3(0.03f, 0, 0));
            // No LineRenderer under Ann's helper means the stroke left nothing behind, not even a
            // line that was drawn and then removed.
            Assert.Empty(annLines.GetComponentsInChildren<LineRenderer>());

            // The same message with false frees drawing; WaitFor has already emptied the list, so
            // the next wait sees only this event.
            room.Bob.SendHostControlLock3dDrawRoomMessage(false);
            Assert.False(room.WaitFor<HostControlBeRequestedToLock3dDrawingEvent>().isLock);
            Stroke(new Vector3(0, 1, 0.5f), new Vector3(0.03f, 0, 0));
            // The same stroke path now leaves a line near x = 0.1.
            Assert.NotNull(annLines.GetLineNear(new Vector3(0.1f, 1, 0.55f), 0.01f));
        }

        [Fact]
        public void ClearingTakesEveryLineAwayAlsoForWhoeverJoinsAfter()
        {
            // Ann signs in first so the device, the line and the clear are all hers.
            CollabRoom.SignIn("ann");
            PDSDrawLinesHelper annLines = EnterRoomWithDrawingDevice();
            room.Record<MyClearCompletedEvent>();
            EventBus.TriggerEvent(new PDSDraw3DDeviceEnableEvent(true, Hand.RIGHT));
            Stroke(new Vector3(0, 1, 0.5f), new Vector3(0.03f, 0, 0));
            // Waits at most 10 frames for the line, so the clear below acts on a line that is
            // already present.
            Assert.True(UnityHost.RunUntil(() => annLines.GetLineNear(new Vector3(0.1f, 1, 0.55f), 0.01f) != null, 10));

            // The options menu's clear button.
            EventBus.TriggerEvent(new ClearDrawingLineEvent());
            // Waits until the service confirms the clear, so Bob's later request sees the cleared
            // state.
            room.WaitFor<MyClearCompletedEvent>();
            // Ann's own line is gone locally as well, not only on the service.
            Assert.Null(annLines.GetLineNear(new Vector3(0.1f, 1, 0.55f), 0.01f));

            CollabRoom.SignIn("bob");
            PDSDrawLinesHelper bobLines = EnterRoomWithDrawingDevice();
            // Recorded before the avatar event so the answer to Bob's state request is caught.
            room.Record<GetDraw3DStateResultEvent>();
            EventBus.TriggerEvent(new CreateAvatarEvent(null, null, true, false));
            // The stored drawing data comes back as an empty string after the clear.
            Assert.Equal("", room.WaitFor<GetDraw3DStateResultEvent>().inData.data);
            // Bob's device made no lines from that answer.
            Assert.Empty(bobLines.GetComponentsInChildren<LineRenderer>());
        }
    }
}
