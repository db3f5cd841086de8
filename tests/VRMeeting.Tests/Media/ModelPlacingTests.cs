/*
 * Covers opening a model file from Ann's file browser and placing it in the room. The test enters
 * the model device and adds a one-quad OBJ to Ann's files. It opens the file's preview and presses
 * open, then steers the placing pointer with her right controller. A trigger click places the
 * model, and the test checks the loaded model's owner and horizontal position against the
 * pointer's target.
 */
using System.Text;
using CommonComponent;
using UnityEngine;
using VRMeeting.Gizmo3D;
using VRMeeting.PDS.UI.Panel;
using VRMeeting.Start;
using VRMeeting.Tests.Windows;
using Xunit;

namespace VRMeeting.Tests.Media
{
    /// <summary>
    /// Ann opens her model file from the file browser: the placing pointer follows her right controller, the trigger
    /// places the model there; her model device saves it to the room and it is downloaded and loaded.
    /// </summary>
    public class ModelPlacingTests
    {
        [Fact]
        public void OpeningAModelFilePlacesItWhereThePointerShows()
        {
            using (var room = new WindowsRoom())
            {
                // The model device is entered first, so the placed model has a device to save it
                // and load it.
                RoomModel.EnterDevice();
                // This is a minimal OBJ text: four vertices and one face using 1-based indices 1
                // to 4, so the loaded model is a single quad.
                MeetingServices.Server.AddUserFile("ann", "quad.obj", Encoding.ASCII.GetBytes("o Quad\nv 0 0 0\nv 1 0 0\nv 1 1 0\nv 0 1 0\nf 1 2 3 4\n"));
                PDSPanelFileBrowserController browser = room.OpenFileBrowser();
                room.PressFile("quad.obj");
                // Ann presses the preview's open button with her right controller (the button calls OnOpenBtnClick).
                var preview = browser.GetComponentInChildren<PDSFileDisplayerForModel>(true);
                // The button is found even when inactive, and pressing it with the right hand
                // opens the placing menu.
                preview.GetComponentInChildren<VRMeeting.Menu.InteractionMenu.InteractButton>(true).OnPressDown(Hand.RIGHT, null);
                UnityHost.Run(2);
                ModelPlacingMenuView placing = Object.FindObjectOfType<ModelPlacingMenuView>();
                Assert.NotNull(placing);

                // The input switch is process-wide: an earlier run's 2D menu may have left it off.
                IInputManager.DisableInput(false);
                Transform hand = CommonComponent.VRSystem.instance.RightControllerManager.ControllerObj.transform;
                // At 1.2 height and pitched 20 degrees, the hand's forward becomes (0, -sin 20,
                // cos 20), about (0, -0.34, 0.94). The pointer ray therefore slopes down to a spot
                // ahead of Ann.
                hand.position = new Vector3(0, 1.2f, 0);
                hand.rotation = Quaternion.Euler(20, 0, 0);
                // The target is only read once the pointer reports it can place, so it is a valid
                // spot.
                Assert.True(UnityHost.RunUntil(() => placing.Pointer.CanPlace, 60));
                Vector3 target = placing.Pointer.TargetPosition;
                // A press and release one frame apart is the trigger click that places the model.
                Input.SetMouseButton(0, true);
                UnityHost.Run(1);
                Input.SetMouseButton(0, false);

                // Downloading and loading the saved model takes a while, so the wait is long.
                Assert.True(UnityHost.RunUntil(() => ModelControl.modelControls.Count == 1, 600), "no model");
                Assert.Equal("ann", ModelControl.modelControls[0].modelControlOwner);
                // Only x and z are compared, to two decimal places, against the target read before
                // the click.
                Assert.Equal(target.x, ModelControl.modelControls[0].transform.position.x, 2);
                Assert.Equal(target.z, ModelControl.modelControls[0].transform.position.z, 2);
                // The placing pointer gone, her right hand's laser pointer is back (the file browser still has focus).
                Assert.True(CommonComponent.VRSystem.instance.RightControllerManager.Pointer.gameObject.activeSelf);
                RoomModel.LeaveDevice();
            }
        }
    }
}
