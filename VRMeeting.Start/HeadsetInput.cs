/*
 * Replaces the desktop input of a VR system that has a headset with one that adds a simulated
 * touchpad finger per hand. It keeps the mouse buttons from its base class and reports a full
 * trigger pull while the trigger button is pressed. Touch records each finger's place and the
 * frame its touch state changed. The touch queries read those two arrays, so a touch or lift reads
 * as down or up in that frame and the next.
 */
using CommonComponent;
using UnityEngine;

namespace VRMeeting.Start
{
    /// <summary>
    /// Stands in for the input of the headset's controllers (the VR SDK's buttons and touchpads): the buttons are the
    /// PC's mouse as without a headset; a touchpad reports a finger on it and where (x and y from -1 to 1), which the
    /// PC has no device for, so a test puts the finger on the pad and lifts it; the trigger's pull is full while it is held.
    /// </summary>
    public class HeadsetInput : MacOSInputManager
    {
        /// <summary>
        /// Indexed by (int)Hand, so the hand values must be 0 and 1; null means no finger is on
        /// that pad.
        /// </summary>
        private readonly Vector2?[] fingers = new Vector2?[2];
        /// <summary>
        /// Starting at int.MinValue means no change has happened: frameCount minus it wraps to a
        /// large negative number, never 0 or 1.
        /// </summary>
        private readonly int[] touchChangedFrames = { int.MinValue, int.MinValue };

        /// <summary>With a headset attached, its controllers' input replaces the desktop input the device layer made.</summary>
        public static void Attach(VRSystem vrSystem)
        {
            if (!vrSystem.HasVRDevice)
            {
                return;
            }
            IInputManager desktopInput = vrSystem.Input;
            // The new input is added and wired before the old one is destroyed, and Destroy only
            // takes effect at the end of the frame.
            HeadsetInput input = vrSystem.gameObject.AddComponent<HeadsetInput>();
            input.SetPlatformControllerManagers(vrSystem.LeftControllerManager, vrSystem.RightControllerManager);
            VRMeetingStart.Wire(vrSystem, "inputManager", input);
            Object.Destroy(desktopInput);
        }

        /// <summary>A finger on the hand's touchpad at the place, or (null) lifted off it.</summary>
        public void Touch(Hand hand, Vector2? place)
        {
            // Only a touch or a lift records the frame; moving a finger already on the pad does
            // not. Example: a touch at frame 100 reads as down in frames 100 and 101.
            if (fingers[(int)hand].HasValue != place.HasValue)
            {
                touchChangedFrames[(int)hand] = Time.frameCount;
            }
            fingers[(int)hand] = place;
        }

        // As a button: a touch or lift is "down"/"up" in the frame it happens in and the next.
        private bool TouchJustChanged(Hand hand)
        {
            int frames = Time.frameCount - touchChangedFrames[(int)hand];
            return frames == 0 || frames == 1;
        }

        private bool IsPadTouched(ButtonId buttonId, Hand hand)
        {
            return !IsDisableInput && buttonId == ButtonId.TOUCH_PAD && fingers[(int)hand].HasValue;
        }

        public override bool GetTouchDown(ButtonId buttonId, Hand handId)
        {
            return IsPadTouched(buttonId, handId) ? TouchJustChanged(handId) : base.GetTouchDown(buttonId, handId);
        }

        public override bool GetTouch(ButtonId buttonId, Hand handId)
        {
            return IsPadTouched(buttonId, handId) || base.GetTouch(buttonId, handId);
        }

        public override bool GetTouchUp(ButtonId buttonId, Hand handId)
        {
            if (!IsDisableInput && buttonId == ButtonId.TOUCH_PAD && !fingers[(int)handId].HasValue && TouchJustChanged(handId))
            {
                return true;
            }
            return base.GetTouchUp(buttonId, handId);
        }

        public override Vector2 GetTouchPadAxisWithoutPressCheck(Hand handId)
        {
            return fingers[(int)handId] ?? Vector2.zero;
        }

        // The trigger held (the mouse button, which has no half pull) is the trigger pulled all the way.
        public override float GetTriggerValue(Hand handId)
        {
            return GetPress(ButtonId.TRIGGER, handId) ? 1f : 0f;
        }
    }
}
