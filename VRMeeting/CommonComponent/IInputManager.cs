/*
 * Base for the platform input. Subclasses answer button, touch, touch pad and trigger queries per
 * hand and poll their devices every frame. A single static switch can disable input for every
 * instance at once. Init must run first, because it hands over the two controller managers and
 * turns the switch back on.
 */
using UnityEngine;

namespace CommonComponent
{
    /// <summary>
    /// Buttons, touch pad and trigger of both hands on the current platform (VRSystem.instance.Input).
    /// </summary>
    public abstract class IInputManager : MonoBehaviour
    {
        /// <summary>
        /// Static, so it is shared by every input manager and survives replacing one.
        /// </summary>
        private static bool isDisableInput;

        /// <summary>True while all controller input is switched off (e.g. a desktop menu has the focus).</summary>
        protected static bool IsDisableInput
        {
            get { return isDisableInput; }
        }

        /// <summary>
        /// Public and static, so any caller can set it; the last call wins.
        /// </summary>
        public static void DisableInput(bool disable)
        {
            isDisableInput = disable;
        }

        protected abstract bool IsLeftControllerReady();

        protected abstract bool IsRightControllerReady();

        protected abstract void SetPlatformControllerManagers(IControllerManager leftControllerManager, IControllerManager rightControllerManager);

        public abstract bool GetPressDown(ButtonId buttonId, Hand handId);

        public abstract bool GetPress(ButtonId buttonId, Hand handId);

        public abstract bool GetPressUp(ButtonId buttonId, Hand handId);

        public abstract bool GetTouchDown(ButtonId buttonId, Hand handId);

        public abstract bool GetTouch(ButtonId buttonId, Hand handId);

        public abstract bool GetTouchUp(ButtonId buttonId, Hand handId);

        public abstract TouchPadDirection GetTouchPadDirection(Hand handId);

        public abstract Vector2 GetTouchPadAxisWithoutPressCheck(Hand handId);

        public abstract Vector2 GetTouchPadAxis(Hand handId);

        public abstract float GetTriggerValue(Hand handId);

        protected abstract void UpdateVRDevices();

        internal void Init(IControllerManager leftControllerManager, IControllerManager rightControllerManager)
        {
            // A new VR system starts with the input on (a menu switched it off for the one before)
            isDisableInput = false;
            SetPlatformControllerManagers(leftControllerManager, rightControllerManager);
        }

        internal bool AreControllersReady()
        {
            // Both hands must be ready; one missing controller makes this false.
            return IsLeftControllerReady() && IsRightControllerReady();
        }

        protected virtual void Update()
        {
            UpdateVRDevices();
        }
    }
}
