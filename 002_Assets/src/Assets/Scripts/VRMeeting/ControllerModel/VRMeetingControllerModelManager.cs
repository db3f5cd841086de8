using CommonComponent;
using UnityEngine;

namespace VRMeeting
{
    /// <summary>
    /// The models of the user's controllers: the ControllerModel under each controller of the camera rig.
    /// </summary>
    public class VRMeetingControllerModelManager : MonoBehaviour
    {
        private static VRMeetingControllerModelManager controllerModelManager;

        public static VRMeetingControllerModelManager instance
        {
            get
            {
                if (controllerModelManager == null)
                {
                    controllerModelManager = FindObjectOfType(typeof(VRMeetingControllerModelManager)) as VRMeetingControllerModelManager;
                }
                return controllerModelManager;
            }
        }

        public ControllerModel GetUserControllerModel(bool isLeft)
        {
            IControllerManager controller = isLeft ? VRSystem.instance.LeftControllerManager : VRSystem.instance.RightControllerManager;
            if (controller == null || controller.ControllerObj == null)
            {
                return null;
            }
            ControllerModel model = controller.ControllerObj.GetComponentInChildren<ControllerModel>(true);
            if (model == null)
            {
                model = controller.ControllerObj.AddComponent<ControllerModel>();
            }
            return model;
        }
    }
}
