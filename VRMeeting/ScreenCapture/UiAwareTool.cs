// using HTC.UnityPlugin.Utility;
// using HTC.UnityPlugin.Vive;
using UnityEngine;
// using VRMeeting.Avatar;
using CommonComponent;
using CommonComponent.HandTracking;

namespace VRMeeting.ScreenCapture
{
    public class UiAwareTool : MonoBehaviour
    {
        /// <summary>
        /// Result of the most recent IsPointingAtUi raycast, serialized so it can be watched in the
        /// Inspector.
        /// </summary>
        [SerializeField] private bool pointAtUi;

        /// <summary>
        /// LayerMask.GetMask turns these names into the raycast's mask; a name with no defined
        /// layer adds no bit.
        /// </summary>
        private string[] uiLayerNames = new string[] { "SyncMenuSystemUi" };

        /// <summary>
        /// Fallback ray in this object's local space, used when the hand is not tracked and the
        /// controller is not 3DOF. The direction is about 2.09 long (sqrt of 0.001 + 3.386 + 1),
        /// but Ray normalizes it, so only its heading matters to the raycast.
        /// </summary>
        private Vector3 pointingOriginLocalPositionController = new Vector3(0.003f, -0.16f, -0.135f);
        private Vector3 pointingDirectionController = new Vector3(-0.035f, 1.84f, 1.0f);
        private Vector3 pointingOriginLocalPosition;
        private Vector3 pointingDirection;
        /// <summary>
        /// Static, so every instance shares it: whichever instance ran IsPointingAtUi last decides
        /// its value.
        /// </summary>
        public static bool PointingAtScreenCaptureOptionMenu;

        /// <summary>
        /// Picks one ray source per call, in this order: the detected hand's ray object, then a
        /// 3DOF controller's own forward, otherwise the fixed offset in this transform's space. It
        /// casts the ray up to 1000 units and leaves it in finalWorldPosition and
        /// finalWorldDirection for the gizmo.
        /// </summary>
        protected bool IsPointingAtUi(Hand currentHand)
        {
            Ray finalWorldRay = new Ray(Vector3.zero, Vector3.zero);

            if(currentHand == Hand.LEFT ? HandTrackingSystem.instance.LeftHandManager.IsHandDetected : HandTrackingSystem.instance.RightHandManager.IsHandDetected)
            {
                finalWorldDirection = (currentHand == Hand.LEFT 
                                        ? HandTrackingSystem.instance.LeftHandManager.HandRayObj.transform.forward
                                        : HandTrackingSystem.instance.RightHandManager.HandRayObj.transform.forward);

                finalWorldPosition = (currentHand == Hand.LEFT 
                                        ? HandTrackingSystem.instance.LeftHandManager.HandRayObj.transform.position
                                        : HandTrackingSystem.instance.RightHandManager.HandRayObj.transform.position);

                finalWorldRay = new Ray(finalWorldPosition, finalWorldDirection);
            }
            else if ((currentHand == Hand.LEFT ? VRSystem.instance.LeftControllerManager.TrackingType() : VRSystem.instance.RightControllerManager.TrackingType()) == TrackingType.TYPE_3DOF_QUATERNION)
            {
                finalWorldDirection = (currentHand == Hand.LEFT
                                        ? VRSystem.instance.LeftControllerManager.ControllerObj.transform.forward
                                        : VRSystem.instance.RightControllerManager.ControllerObj.transform.forward);

                finalWorldPosition = (currentHand == Hand.LEFT
                                        ? VRSystem.instance.LeftControllerManager.ControllerObj.transform.position
                                        : VRSystem.instance.RightControllerManager.ControllerObj.transform.position);

                finalWorldRay = new Ray(finalWorldPosition, finalWorldDirection);
            }
            else
            {
                // Copied on every call, so the working fields hold the controller constants before
                // they are transformed.
                pointingOriginLocalPosition = pointingOriginLocalPositionController;
                pointingDirection = pointingDirectionController;

                // TransformDirection ignores scale while TransformPoint applies it, so the origin
                // follows this object's scale but the direction only follows its rotation.
                finalWorldDirection = transform.TransformDirection(pointingDirection);
                finalWorldPosition = transform.TransformPoint(pointingOriginLocalPosition);

                finalWorldRay = new Ray(finalWorldPosition, finalWorldDirection);
            }


            RaycastHit hitInfo;
            pointAtUi = Physics.Raycast(finalWorldRay, out hitInfo, 1000f, LayerMask.GetMask(uiLayerNames));

            // Cleared before each check, so a miss or a hit on any other collider leaves it false.
            PointingAtScreenCaptureOptionMenu = false;
            // On a miss, Raycast leaves hitInfo at its default, whose transform is null.
            if(hitInfo.transform != null)
            {
                if(hitInfo.transform.gameObject.name == "ScreenCaptureOptionMenuCollider")
                {
                    PointingAtScreenCaptureOptionMenu = true;
                }
            }

            return pointAtUi;
        }

        /// <summary>
        /// Last ray built by IsPointingAtUi; it stays zero until the first call.
        /// </summary>
        private Vector3 finalWorldPosition;
        private Vector3 finalWorldDirection;

        /// <summary>
        /// Editor gizmo. For a 3DOF right controller it draws a one-unit line along that
        /// controller's forward. Otherwise it draws the cached ray, as long as its direction
        /// vector: about 2.09 units for the fallback ray, one unit for a hand ray, since a
        /// transform's forward is unit length.
        /// </summary>
        protected void OnDrawGizmos()
        {
            Gizmos.color = Color.red;
            if (VRSystem.instance.RightControllerManager.TrackingType() == TrackingType.TYPE_3DOF_QUATERNION)
            {
                Gizmos.DrawLine(VRSystem.instance.RightControllerManager.ControllerObj.transform.position,
                VRSystem.instance.RightControllerManager.ControllerObj.transform.position + VRSystem.instance.RightControllerManager.ControllerObj.transform.forward);
            }
            else
            {
                Gizmos.DrawLine(finalWorldPosition, finalWorldPosition + finalWorldDirection);
            }
        }
    }
}
