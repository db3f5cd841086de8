/*
 * Checks the status bar of a published picture window: its scale menu, its tutorial button, a drag
 * by the right controller, and the moves and scales received from room.Bob. Scale and end-of-drag
 * events are recorded and awaited, so each step checks both the local window transform and what is
 * sent out. Private bar objects are read with the Field helper. Controller input is simulated by
 * placing the controller transform and setting the trigger through Input, with UnityHost.Run steps
 * in between so each change is handled.
 */
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.Multiplayer;
using VRMeeting.PDS.UI;
using VRMeeting.PDS.UI.ContentWindow;
using Xunit;

namespace VRMeeting.Tests.Windows
{
    public class MoveScaleTests
    {
        [Fact]
        public void MovingAndScalingAPublishedWindowReachesBob()
        {
            using (var room = new WindowsRoom())
            {
                // All three event types are recorded before the window is opened, so every event
                // the test awaits later is captured.
                room.Record<VRMeetingMultiplayerPublishNewContentWindowEvent>();
                room.Record<VRMeetingMultiplayerScaleContentWindowEvent>();
                room.Record<VRMeetingMultiplayerEndDragContentWindowEvent>();
                PDSContentWindowPicMenuController window = room.OpenPictureWindow("cat.png");
                // Ann's window's bar opens with its controls: not the bar of a user asking for control, the scale menu
                // closed and no dragging cursor.
                Assert.False(Field(window.StatusBar.StatusBarView, "barForRequester").activeSelf);
                Assert.False(Field(window.StatusBar.StatusBarView, "scaleMenu").activeSelf);
                Assert.False(Field(window.StatusBar, "customCursorForDragging").activeSelf);
                Login.SignInTests.Press(window.StatusBar, "publishBtn");
                room.WaitFor<VRMeetingMultiplayerPublishNewContentWindowEvent>();

                // The bar's scale buttons open and close its scale menu.
                window.StatusBar.transform.Find("openScaleMenuBtn").GetComponent<VRMeeting.Menu.InteractionMenu.InteractButton>().OnPressDown(Hand.RIGHT, null);
                // The menu is open only between the two button presses, which shows that the
                // buttons toggle it.
                Assert.True(Field(window.StatusBar.StatusBarView, "scaleMenu").activeSelf);
                window.StatusBar.transform.Find("closeScaleMenuBtn").GetComponent<VRMeeting.Menu.InteractionMenu.InteractButton>().OnPressDown(Hand.RIGHT, null);
                Assert.False(Field(window.StatusBar.StatusBarView, "scaleMenu").activeSelf);
                // Its tutorial card button shows the first-time tutorial cards again.
                VRMeetingDataManager.instance.PersonalSavedData.CurrentData.progress.progressInMeetingSafeZone = true;
                window.StatusBar.transform.Find("openTutorialCardBtnGo").GetComponent<VRMeeting.Menu.InteractionMenu.InteractButton>().OnPressDown(Hand.RIGHT, null);
                // The tutorial button clears the progressInMeetingSafeZone flag that was set just
                // before it.
                Assert.False(VRMeetingDataManager.instance.PersonalSavedData.CurrentData.progress.progressInMeetingSafeZone);
                // The scale menu's ratio buttons scale it and close the menu.
                foreach (var (ratio, scale) in new[] { ("8XBtn", 8f), ("05XBtn", 0.5f) })
                {
                    // Each pass reopens the menu first, because pressing a ratio closes it.
                    window.StatusBar.transform.Find("openScaleMenuBtn").GetComponent<VRMeeting.Menu.InteractionMenu.InteractButton>().OnPressDown(Hand.RIGHT, null);
                    window.StatusBar.transform.Find("scaleMenu/" + ratio).GetComponent<VRMeeting.Menu.InteractionMenu.InteractButton>().OnPressDown(Hand.RIGHT, null);
                    Assert.False(Field(window.StatusBar.StatusBarView, "scaleMenu").activeSelf);
                    Assert.False(window.StatusBar.transform.Find("scaleMenu/" + ratio).gameObject.activeSelf);   // shown as the selected ratio
                    // Waits for the scale event whose scaleX matches this ratio, so 8 and then 0.5
                    // are each sent.
                    room.WaitFor<VRMeetingMultiplayerScaleContentWindowEvent>(e => e.scaleX == scale);
                }
                // After 8 and then 0.5 the scale is 0.5, not the product 4. Each ratio therefore
                // sets the scale outright.
                Assert.Equal(0.5f, window.transform.localScale.x);

                // Ann points the right controller at the bar's drag handle (below the window), holds the trigger, moves
                // the controller 1 m to the right and lets go.
                Transform controller = VRSystem.instance.RightControllerManager.ControllerObj.transform;
                Transform bar = window.StatusBar.transform;
                Vector3 start = window.transform.position;
                IInputManager.DisableInput(false);
                // Aims the controller along the bar's forward axis.
                controller.rotation = Quaternion.LookRotation(bar.forward);
                // Moves the controller so its laser pointer origin lands at H minus bar.forward,
                // where H is the handle point at local y -0.7 on the bar. With P the pointer's
                // current position, the controller shifts by H - bar.forward - P. The ray then
                // hits H one unit ahead.
                controller.position += bar.TransformPoint(new Vector3(0f, -0.7f, 0f)) - bar.forward - controller.GetComponentInChildren<ILaserPointer>().transform.position;
                UnityHost.Run(2);
                Input.SetMouseButton(0, true);
                UnityHost.Run(2);
                // Moves the controller 1 m along world x while the trigger is held.
                controller.position += Vector3.right;
                UnityHost.Run(2);
                // The dragging cursor (the pointer's own is hidden) shows where her pointer hits the handle.
                GameObject cursor = Field(window.StatusBar, "customCursorForDragging");
                Assert.True(cursor.activeSelf);
                // The cursor's height matches the handle point to 3 decimal places.
                Assert.Equal(bar.TransformPoint(new Vector3(0f, -0.7f, 0f)).y, cursor.transform.position.y, 3);
                // While she drags it, a swipe across the left touchpad does not turn her; once she lets go, it does.
                Transform head = VRSystem.instance.HmdManager.CameraHeadObj.transform;
                // The facing direction before the swipe, flattened onto the ground plane so head
                // pitch does not affect the angle.
                Vector3 facing = Vector3.ProjectOnPlane(head.forward, Vector3.up);
                SwipeLeftTouchpad();
                // The angle stays within 1 degree of zero, so the swipe did not turn the user
                // during the drag.
                Assert.Equal(0f, Vector3.SignedAngle(facing, Vector3.ProjectOnPlane(head.forward, Vector3.up), Vector3.up), 1);
                Input.SetMouseButton(0, false);
                UnityHost.Run(2);
                var moved = room.WaitFor<VRMeetingMultiplayerEndDragContentWindowEvent>();
                // The reported position is the start plus the 1 m move, and it matches where the
                // local window ended up.
                Assert.Equal(start.x + 1f, moved.posX, 3);
                Assert.Equal(window.transform.position.x, moved.posX, 3);
                SwipeLeftTouchpad();
                // After release, the same swipe turns the head 45 degrees about the up axis.
                Assert.Equal(45f, Vector3.SignedAngle(facing, Vector3.ProjectOnPlane(head.forward, Vector3.up), Vector3.up), 1);

                // Bob (a co-owner) scales it to 2x: Ann's window follows.
                room.Bob.SendScaleContentWindowMessage(moved.guid, 2f, 2f, 2f);
                // Waits for the remote scale of 2 to be applied to the local window.
                Assert.True(UnityHost.RunUntil(() => window.transform.localScale.x == 2f, 300));
                // He drags it: while he drags, Ann's copy follows his and she can't drag it; where he lets go, it stays,
                // hers to drag again.
                room.Bob.SendStartDragContentWindowMessage(moved.guid, 0, Hand.RIGHT);
                room.Bob.SendDraggingContentWindowMessage(moved.guid, 1f, 1.5f, 2f, 0f, 30f, 0f);
                // The local window follows the position carried in the dragging message.
                Assert.True(UnityHost.RunUntil(() => window.transform.position == new Vector3(1f, 1.5f, 2f), 300));
                // Local dragging is switched off while the remote drag is in progress.
                Assert.False(window.GetComponentInChildren<FaceHmdDraggable>(true).AllowDrag);
                room.Bob.SendEndDragContentWindowMessage(moved.guid, 0, Hand.RIGHT, 2f, 1.5f, 2f, 0f, 45f, 0f);
                Assert.True(UnityHost.RunUntil(() => window.transform.position == new Vector3(2f, 1.5f, 2f), 300));
                // The 45 degree y rotation from the end message is applied as well as its
                // position.
                Assert.Equal(45f, window.transform.eulerAngles.y, 3);
                // Once the remote drag ends, local dragging is allowed again.
                Assert.True(window.GetComponentInChildren<FaceHmdDraggable>(true).AllowDrag);
            }
        }

        /// <summary>
        /// Simulates a left-to-right swipe on the left touchpad. It touches at x -0.6, 0 and 0.6 (y
        /// 0.1), running two host steps after each touch, and then lifts the finger by passing
        /// null. The cast throws if VRSystem.instance.Input is not a HeadsetInput.
        /// </summary>
        private static void SwipeLeftTouchpad()
        {
            VRMeeting.Start.HeadsetInput pad = (VRMeeting.Start.HeadsetInput)VRSystem.instance.Input;
            foreach (float x in new[] { -0.6f, 0f, 0.6f })
            {
                pad.Touch(Hand.LEFT, new Vector2(x, 0.1f));
                UnityHost.Run(2);
            }
            pad.Touch(Hand.LEFT, null);
            UnityHost.Run(2);
        }

        /// <summary>
        /// Reads a private instance field as a GameObject. GetField with NonPublic does not return
        /// private fields declared on a base class, so the loop walks up BaseType until some type
        /// declares the field. It returns null if none does, and the cast throws if the field holds
        /// something other than a GameObject.
        /// </summary>
        private static GameObject Field(object owner, string name)
        {
            for (System.Type t = owner.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
                if (f != null) return (GameObject)f.GetValue(owner);
            }
            return null;
        }
    }
}
