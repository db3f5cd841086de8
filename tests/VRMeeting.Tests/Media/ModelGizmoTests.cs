/*
 * Tests the 3D gizmo of Ann's shared model by driving her right controller and the trigger input
 * frame by frame. Drag is shared with the unshare test: it aims the pointer at one handle, holds
 * the trigger, moves the hand and releases. It also checks that the laser pointer hides while the
 * handle is held. A zero offset turns the same steps into a click.
 */
using CommonComponent;
using UnityEngine;
using VRMeeting.Gizmo3D;
using VRMeeting.Tests.Windows;
using Xunit;

namespace VRMeeting.Tests.Media
{
    /// <summary>
    /// Ann points her right controller at her shared model (its gizmo shows), puts the pointer on a handle and drags it
    /// with the trigger held: the move handle takes the model along, the rotate handle turns it, the scale handle grows it
    /// (her laser pointer hides while she holds a handle: the handle raises the drag start and end).
    /// </summary>
    public class ModelGizmoTests
    {
        // Her right controller's pointer aims at the handle from a metre in front of it; she holds the trigger while she
        // moves the controller by the given offset.
        internal static void Drag<T>(ModelControl model, Transform hand, Vector3 by) where T : TransformControl
        {
            // It takes the first handle of type T under the gizmo, so each handle type is expected
            // to appear once.
            Transform handle = model.gizmoManager.GetComponentInChildren<T>().transform;
            // The hand is shifted by the gap between its laser pointer and a point one metre
            // before the handle along the hand's forward axis. The pointer then sits there and
            // aims straight at the handle. For example, with an identity rotation and the handle
            // at (0, 1.5, 2), the pointer ends at (0, 1.5, 1).
            hand.position += handle.position - hand.forward - hand.GetComponentInChildren<ILaserPointer>().transform.position;
            // The pointer needs frames to register the hover before the trigger goes down.
            // Otherwise the press would not land on the handle.
            UnityHost.Run(2);
            // Mouse button 0 stands for the right trigger here.
            Input.SetMouseButton(0, true);
            UnityHost.Run(2);
            // The menu laser pointer of the dragging hand hides while it holds the handle.
            Assert.False(hand.Find("LaserPointer").gameObject.activeSelf);
            // The hand moves by the given offset while the trigger is held, which is the drag
            // itself. A zero offset leaves the handle unmoved.
            hand.position += by;
            UnityHost.Run(2);
            // Releasing the trigger ends the drag, and the laser pointer must come back after it.
            Input.SetMouseButton(0, false);
            UnityHost.Run(2);
            Assert.True(hand.Find("LaserPointer").gameObject.activeSelf);
        }

        [Fact]
        public void DraggingTheMoveRotateAndScaleHandlesMovesTurnsAndGrowsTheModel()
        {
            using (var room = new WindowsRoom())
            {
                ModelControl model = RoomModel.ShareAnnsQuad(room);
                Vector3 start = model.transform.position;
                // Input is turned back on here; otherwise the controller moves below would have no
                // effect.
                IInputManager.DisableInput(false);
                Transform hand = VRSystem.instance.RightControllerManager.ControllerObj.transform;
                // From (0.5, 1.5, 0) with no rotation, the hand faces +z toward the model, so
                // hovering shows the gizmo.
                hand.SetPositionAndRotation(new Vector3(0.5f, 1.5f, 0), Quaternion.identity);
                UnityHost.Run(3);
                Assert.True(model.GizmoObject.activeSelf);

                // A half-metre drag of the move handle must carry the model more than 0.1 along x,
                // leaving a margin for how far it follows.
                Drag<PositionPoint>(model, hand, Vector3.right * 0.5f);
                Assert.True(model.transform.position.x > start.x + 0.1f);
                Quaternion turned = model.transform.rotation;
                // The rotate handle dragged 0.25 sideways must turn the model by more than 45
                // degrees from where the move left it.
                Drag<RotatePoint>(model, hand, Vector3.right * 0.25f);
                Assert.True(Quaternion.Angle(turned, model.transform.rotation) > 45f);
                // Dragging the scale handle up by half a metre must push the x scale past 1.1.
                Drag<ScalePoint>(model, hand, Vector3.up * 0.5f);
                Assert.True(model.transform.localScale.x > 1.1f);
                // A drag is no click: the model's context menu stays closed.
                Assert.Null(Object.FindObjectOfType<VRMeeting.Menu.ContextMenu.ModelContextMenuView>());
                RoomModel.LeaveDevice();
            }
        }
    }
}
