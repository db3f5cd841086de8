/*
 * Presses the model debug menu's on-screen buttons in a Windows room and records the bus events
 * they send. The event listeners are added inside the room and removed in a finally block, because
 * the bus outlives the room and the listeners must come off even when an assert fails. The events
 * are checked only after the room is disposed. Exactly one scale event, doubling the model named
 * Model, and exactly one immediate close event are expected.
 */
using System.Collections.Generic;
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.ModelInteraction;
using VRMeeting.Events.UI;
using VRMeeting.Gizmo3D;
using VRMeeting.Menu;
using VRMeeting.PDS.UI.Panel;
using VRMeeting.Tests.Windows;
using Xunit;

namespace VRMeeting.Tests.Shell
{
    public class ModelDebugMenuTests
    {
        [Fact]
        public void TheModelDebugMenusButtonsOpenTheGenieMenuAndTheFileBrowserAndScaleAndCloseTheModel()
        {
            // The lists collect events while the room runs; the delegates are kept in variables so
            // the same instances can be unsubscribed.
            var scaled = new List<ScaleModelEvent>();
            var closed = new List<CloseModelCommandEvent>();
            Callback<ScaleModelEvent> onScale = scaled.Add;
            Callback<CloseModelCommandEvent> onClose = closed.Add;
            using (new WindowsRoom())
            {
                EventBus.StartListeningEvent(onScale);
                EventBus.StartListeningEvent(onClose);
                try
                {
                    // The harness sits on the main menu device; the genie menu holds the file browser button; a model is open.
                    var harness = new GameObject("MainMenuDevice");
                    harness.AddComponent<MainMenuDevice>();
                    harness.AddComponent<ModelDebugMenu>();
                    // The genie menu is a child found under the harness object, and the file
                    // browser button is added to it.
                    GameObject genieMenu = harness.transform.Find("genieMenu").gameObject;
                    genieMenu.AddComponent<FileBrowserGenieButtonController>();
                    // The model as the room's model device makes it (its control prefab), the device in the room.
                    Media.RoomModel.EnterDevice();
                    GameObject model = Object.Instantiate(Object.FindObjectOfType<ModelControlHelper>().modelControlPrefab);
                    model.name = "Model";
                    // The genie menu starts hidden so that the Open Menu press can be seen to show
                    // it.
                    genieMenu.SetActive(false);
                    UnityHost.Run(2);

                    GUI.PressButton("Open Menu");
                    UnityHost.Run(1);
                    Assert.True(genieMenu.activeSelf);
                    GUI.PressButton("Open File Browser");
                    // The file browser panel may take up to 60 frames to appear.
                    Assert.True(UnityHost.RunUntil(() => Object.FindObjectOfType<PDSPanelFileBrowserController>() != null, 60));
                    GUI.PressButton("Scale 2x");
                    GUI.PressButton("Close Model");
                    UnityHost.Run(1);
                    // The model device is left inside the try block, before the listeners come
                    // off.
                    Media.RoomModel.LeaveDevice();
                }
                finally
                {
                    EventBus.StopListeningEvent(onScale);
                    EventBus.StopListeningEvent(onClose);
                }
            }

            ScaleModelEvent scale = Assert.Single(scaled);
            Assert.Equal("Model", scale.targetObject.name);
            Assert.Equal(2f, scale.scale);
            // Only the close event's immediate-request flag is checked.
            Assert.True(Assert.Single(closed).immediatelyRequest);
        }
    }
}
