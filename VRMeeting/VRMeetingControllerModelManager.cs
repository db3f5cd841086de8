/*
 * Answers questions about the controllers that VRSystem reports: which render model each hand
 * holds, which hand is dominant, and the laser pointer start offsets, one per model and hand. It
 * also reaches the ControllerModel component on a controller object, adding one when missing.
 * Other code uses this to turn tool modes on and off for one or both hands. Every method reads
 * VRSystem.instance without checking it, so VRSystem must exist before any of them is called.
 */
using CommonComponent;
using UnityEngine;

namespace VRMeeting
{
    /// <summary>
    /// The controller models of the headsets the app runs on: where each model's laser pointer starts (an offset from the
    /// controller), and which models point with the dominant hand only.
    /// </summary>
    public class VRMeetingControllerModelManager : MonoBehaviour
    {
        /// <summary>
        /// Where a model's two controllers are mirror images, the left and right entries differ
        /// only in the sign of x; otherwise both hands share one value.
        /// </summary>
        public static readonly Vector3 ViveLeftControllerLaserPointerOffset = new Vector3(0f, -0.009f, 0.04f);
        public static readonly Vector3 ViveRightControllerLaserPointerOffset = new Vector3(0f, -0.009f, 0.04f);
        public static readonly Vector3 JoystickLeftControllerLaserPointerOffset = new Vector3(0.005f, -0.02f, 0.03f);
        public static readonly Vector3 JoystickRightControllerLaserPointerOffset = new Vector3(-0.005f, -0.02f, 0.03f);
        public static readonly Vector3 FocusPlusLeftControllerLaserPointerOffset = new Vector3(0f, 0.01f, 0.06f);
        public static readonly Vector3 FocusPlusRightControllerLaserPointerOffset = new Vector3(0f, 0.01f, 0.06f);
        public static readonly Vector3 QuestLeftControllerLaserPointerOffset = new Vector3(0.01f, -0.015f, 0.035f);
        public static readonly Vector3 QuestRightControllerLaserPointerOffset = new Vector3(-0.01f, -0.015f, 0.035f);
        public static readonly Vector3 FocusFinchLeftControllerLaserPointerOffset = new Vector3(0f, 0f, 0.05f);
        public static readonly Vector3 FocusFinchRightControllerLaserPointerOffset = new Vector3(0f, 0f, 0.05f);
        public static readonly Vector3 PacLeftControllerLaserPointerOffset = new Vector3(0f, 0f, 0.08f);
        public static readonly Vector3 PacRightControllerLaserPointerOffset = new Vector3(0f, 0f, 0.08f);

        private static VRMeetingControllerModelManager controllerModelManager;

        public static VRMeetingControllerModelManager instance
        {
            get
            {
                // No object is created: instance is null when the scene has none.
                if (!controllerModelManager)
                {
                    controllerModelManager = FindObjectOfType(typeof(VRMeetingControllerModelManager)) as VRMeetingControllerModelManager;
                }
                return controllerModelManager;
            }
        }

        /// <summary>
        /// Whether the hand's laser pointer shows on the dominant hand only: the single-controller models (the 3DoF
        /// Focus controller, Finch, a phone as controller) point with one hand.
        /// </summary>
        public bool IsOnlyEnableWhenDominant(bool isRight)
        {
            // This method takes isRight, while the model methods below take isLeft.
            IControllerManager controller = isRight ? VRSystem.instance.RightControllerManager : VRSystem.instance.LeftControllerManager;
            // A hand with no controller manager reports false, so its pointer is not limited to
            // the dominant hand.
            if (controller == null)
            {
                return false;
            }
            switch (controller.GetRenderModelType())
            {
                case VRControllerRenderModelType.Focus:
                case VRControllerRenderModelType.FocusFinch:
                case VRControllerRenderModelType.Phone:
                    return true;
                default:
                    return false;
            }
        }

        public ControllerModel GetUserControllerModel(bool isLeft)
        {
            IControllerManager controller = isLeft ? VRSystem.instance.LeftControllerManager : VRSystem.instance.RightControllerManager;
            if (controller == null || controller.ControllerObj == null)
            {
                return null;
            }
            // Inactive children are searched too, so a hidden model is found instead of
            // duplicated.
            ControllerModel model = controller.ControllerObj.GetComponentInChildren<ControllerModel>(true);
            if (model == null)
            {
                // Added on the controller object itself, so later calls find it and add no second
                // one.
                model = controller.ControllerObj.AddComponent<ControllerModel>();
            }
            return model;
        }

        /// <summary>Shows (or takes away) a tool's model on both controllers of the user.</summary>
        public void SwitchModelMode(ControllerModel.Mode mode, bool on)
        {
            // Left first, then right. A hand without a controller or model is skipped, and the
            // other hand still changes.
            foreach (bool isLeft in new[] { true, false })
            {
                ControllerModel model = GetUserControllerModel(isLeft);
                if (model != null)
                {
                    model.SetMode(mode, on);
                }
            }
        }

        /// <summary>Shows (or takes away) a tool's model on one controller of the user, the right or the left one.</summary>
        public void SwitchModelModeStatus(bool isRight, ControllerModel.Mode mode, bool on)
        {
            // Negated because GetUserControllerModel takes isLeft: isRight true becomes isLeft
            // false, which selects the right controller.
            ControllerModel model = GetUserControllerModel(!isRight);
            if (model != null)
            {
                model.SetMode(mode, on);
            }
        }

        /// <summary>The model of the controller in the user's dominant hand.</summary>
        public VRControllerRenderModelType GetDominantHandControllerRenderType()
        {
            IControllerManager left = VRSystem.instance.LeftControllerManager;
            // The left controller is chosen only when it exists and is marked dominant; otherwise
            // the right one is used, dominant or not.
            IControllerManager controller = (left != null && left.isDominantHand) ? left : VRSystem.instance.RightControllerManager;
            // None when the chosen right controller manager is missing.
            return controller == null ? VRControllerRenderModelType.None : controller.GetRenderModelType();
        }
    }
}
