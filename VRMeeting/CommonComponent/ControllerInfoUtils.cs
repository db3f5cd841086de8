/*
 * Picks the dominant hand's controller from VRSystem and classifies it by its render model type.
 */
namespace CommonComponent
{
    /// <summary>
    /// What the user's controllers are.
    /// </summary>
    public static class ControllerInfoUtils
    {
        /// <summary>
        /// True when the dominant hand's controller has a joystick (Index, Oculus) rather than a touchpad: the
        /// teleport then starts on touching the stick and a stick pushed back or aside turns instead.
        /// </summary>
        public static bool IsJoystickTypeController()
        {
            if (VRSystem.instance == null)
            {
                return false;
            }
            // Right is the default. Left is used only if it exists and is marked as the dominant
            // hand.
            IControllerManager controller = VRSystem.instance.RightControllerManager;
            if (VRSystem.instance.LeftControllerManager != null && VRSystem.instance.LeftControllerManager.isDominantHand)
            {
                controller = VRSystem.instance.LeftControllerManager;
            }
            if (controller == null)
            {
                // Having no VRSystem or no controller counts as a touchpad controller.
                return false;
            }
            // Example: a left-dominant user with an Index controller on the left gets true,
            // whatever the right controller is.
            switch (controller.GetRenderModelType())
            {
                case VRControllerRenderModelType.Index:
                case VRControllerRenderModelType.Oculus:
                case VRControllerRenderModelType.OculusQuest:
                    return true;
                default:
                    return false;
            }
        }
    }
}
