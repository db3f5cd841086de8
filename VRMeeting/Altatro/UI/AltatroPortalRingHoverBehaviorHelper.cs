/*
 * Shows feedback while a controller pointer hovers the portal ring: the ring glow lights up and a
 * grab icon sits on the ring circle where the pointer ray crosses the ring plane. Hover enter and
 * exit events set per-hand flags, and the first hand to arrive keeps the hover until it leaves.
 * Each frame, Update reads that hand's pointer and projects the hit onto the ring. While the close
 * helper reports an active grab, the icon is hidden instead. The public plane raycast is also used
 * by the close helper for its grab measurements.
 */
using UnityEngine;
using CommonComponent;

namespace VRMeeting.Altatro.UI
{
    public class AltatroPortalRingHoverBehaviorHelper : MonoBehaviour
    {
        [SerializeField]
        private AltatroPortalCloseBehaviorHelper closeBehaviorHelper;
        
        [SerializeField]
        private GameObject ringGo;

        /// <summary>
        /// Radius in ring-local units; it is multiplied by ringGo's x scale to get the world
        /// distance used for the icon.
        /// </summary>
        [SerializeField]
        private float ringRadius;

        [SerializeField]
        private Transform centerPivot;

        [SerializeField]
        private GameObject grabIconGoRoot;

        /// <summary>
        /// Each one is turned every hovered frame to a level rotation whose yaw matches this
        /// object's.
        /// </summary>
        [SerializeField]
        private Transform[] grabHandIconGos;

        /// <summary>
        /// The float _AdditionalGlow on its material is set to 1 on hover enter and to 0 on exit.
        /// </summary>
        [SerializeField]
        private Renderer ringGlowRenderer;

        [SerializeField]
        private Collider portalRingCollider;


        /// <summary>
        /// At most one of these is true; the first hand to enter keeps the hover.
        /// </summary>
        private bool isRightHandHovered;
        private bool isLeftHandHovered;

        private Vector3 hoveredHandPosition;
        private Vector3 hoveredHandDir;


        /// <summary>
        /// When a second hand enters while the other already hovers, it is ignored and its flag is
        /// forced false. Its later exit then leaves the glow and icon alone.
        /// </summary>
        public void OnPortalRingHoverEnter(Hand inHand, InputInfo inInfo)
        {
            // Right Hand Enter
            if (Hand.RIGHT == inHand)
            {
                // Circumstance : hover left hand-> hover/press right hand-> back to hover left hand
                // currently hover left hand, when hover left hand enter, isLeftHandHovered alway be false
                // OnRingHoverExit won't be called until hover exit is trigger again
                if (isLeftHandHovered)
                {
                    isRightHandHovered = false;

                    return;
                }

                isRightHandHovered = true;

                SetRingGlow(1.0f);
            }
            // Left Hand Enter
            else if (Hand.LEFT == inHand)
            {
                // Circumstance : hover right hand-> hover/press right hand-> back to hover left hand
                // currently hover left hand, when hover left hand enter, isLeftHandHovered alway be false
                // OnRingHoverExit won't be called until hover exit is trigger again
                if (isRightHandHovered)
                {
                    isLeftHandHovered = false;

                    return;
                }

                isLeftHandHovered = true;

                SetRingGlow(1.0f);
            }
        }


        public void OnPortalRingHoverStay(Hand inHand, InputInfo inInfo)
        {
        }


        /// <summary>
        /// Only the hand that owns the hover hides the icon and clears the glow; an exit from the
        /// ignored hand only resets its own flag.
        /// </summary>
        public void OnPortalRingHoverExit(Hand inHand, InputInfo inInfo)
        {
            // Right Hand Exit
            if (Hand.RIGHT == inHand)
            {
                if (isRightHandHovered)
                {
                    ShowGrabIcon(false);

                    SetRingGlow(0.0f);
                }

                isRightHandHovered = false;
            }
            // Left Hand Exit
            else if (Hand.LEFT == inHand)
            {
                if (isLeftHandHovered)
                {
                    ShowGrabIcon(false);

                    SetRingGlow(0.0f);
                }

                isLeftHandHovered = false;
            }
        }


        private void Update()
        {
            // after button press started, set icon to invalid
            if (null != closeBehaviorHelper)
            {
                // if is pressed currently
                if (closeBehaviorHelper.IsRightHandPressed || closeBehaviorHelper.IsLeftHandPressed)
                {
                    ShowGrabIcon(false);

                    return;
                }
            }

            // if enter button collider
            if (!isRightHandHovered && !isLeftHandHovered)
            {
                return;
            }

            // if hovering other controller, use new ray
            if (isRightHandHovered)
            {
                hoveredHandPosition = VRSystem.instance.RightControllerManager.Pointer.pointer.transform.position;
                hoveredHandDir = VRSystem.instance.RightControllerManager.Pointer.pointer.transform.forward;
            }
            else if (isLeftHandHovered)
            {
                hoveredHandPosition = VRSystem.instance.LeftControllerManager.Pointer.pointer.transform.position;
                hoveredHandDir = VRSystem.instance.LeftControllerManager.Pointer.pointer.transform.forward;
            }

            if (isRightHandHovered || isLeftHandHovered)
            {
                Vector3 rayPointOnRingPlane = Vector3.zero;

                if (IsRayIntersectWithPlane(hoveredHandPosition, hoveredHandDir, centerPivot.transform.position, -centerPivot.forward, out rayPointOnRingPlane))
                {
                    // display icon above float ring, move to point on the ring, rotate to center, button icon rotate orthogonal with handler
                    ShowGrabIcon(true);

                    // Snaps the hit onto the circle: the pivot plus the unit direction to the hit,
                    // times ringRadius, times ringGo's x scale. For example, ringRadius 0.5 and
                    // scale 2 place the icon 1 unit from the pivot, whatever distance the ray
                    // actually hit at. A hit exactly at the pivot normalizes to zero and puts the
                    // icon on the pivot.
                    Vector3 pointOnRing = centerPivot.position + (rayPointOnRingPlane - centerPivot.position).normalized * ringRadius * ringGo.transform.localScale.x;

                    MoveGrabIconTo(pointOnRing);

                    RotateGrabIconTowardToCenter();

                    RotateGrabHandIconUpward();
                }
            }
        }


        /// <summary>
        /// Builds a plane from the normal and the point, then casts the ray. Plane.Raycast returns
        /// false when the ray is parallel to the plane or the plane lies behind the origin, and the
        /// out point is then zero.
        /// </summary>
        public bool IsRayIntersectWithPlane(Vector3 inRayOrigin, Vector3 inRayDir, Vector3 inPlanePoint, Vector3 inPlaneNormal, out Vector3 outIntersectPoint)
        {
            Plane rayDetectPlane = new Plane(inPlaneNormal, inPlanePoint);
            Ray rayToDetect = new Ray(inRayOrigin, inRayDir);
            float rayIntersectWithPlaneDist = 0;

            if (rayDetectPlane.Raycast(rayToDetect, out rayIntersectWithPlaneDist))
            {
                outIntersectPoint = rayToDetect.GetPoint(rayIntersectWithPlaneDist);

                return true;
            }

            outIntersectPoint = Vector3.zero;

            return false;
        }


        private void ShowGrabIcon(bool inShow)
        {
            if (null != grabIconGoRoot)
            {
                // Skips SetActive when the state is unchanged, since this runs every frame.
                if (inShow != grabIconGoRoot.activeSelf)
                {
                    grabIconGoRoot.SetActive(inShow);
                }
            }
        }


        private void MoveGrabIconTo(Vector3 inPos)
        {
            if (null != grabIconGoRoot)
            {
                grabIconGoRoot.transform.position = inPos;
            }
        }


        private void RotateGrabIconTowardToCenter()
        {
            if (null != grabIconGoRoot)
            {
                // Points the icon root's forward axis at the pivot so it faces the ring center.
                grabIconGoRoot.transform.LookAt(centerPivot);
            }
        }


        /// <summary>
        /// Sets each icon's world rotation to pure yaw taken from this object's y angle, dropping
        /// pitch and roll. SetParent uses the default worldPositionStays, so after it is
        /// re-attached the icon keeps that world rotation under its old parent.
        /// </summary>
        private void RotateGrabHandIconUpward()
        {
            for (int index = 0; index < grabHandIconGos.Length; index++)
            {
                if (null != grabHandIconGos[index] && null != grabHandIconGos[index].transform.parent)
                {
                    // backup parent
                    Transform handParent = grabHandIconGos[index].transform.parent;

                    // detach parent
                    grabHandIconGos[index].transform.SetParent(null);

                    // rotate
                    grabHandIconGos[index].rotation = Quaternion.Euler(0, transform.rotation.eulerAngles.y, 0);

                    // re-attach parent
                    grabHandIconGos[index].transform.SetParent(handParent);
                }
            }
        }


        private void SetRingGlow(float inValue)
        {
            if (null != ringGlowRenderer)
            {
                // Renderer.material gives this renderer its own material instance, so the glow
                // change does not affect other renderers sharing the asset.
                ringGlowRenderer.material.SetFloat("_AdditionalGlow", inValue);
            }
        }


        /// <summary>
        /// Toggles the collider's whole GameObject, not just the collider component.
        /// </summary>
        public void SetPortalRingColliderActive(bool inActive)
        {
            if (null != portalRingCollider)
            {
                portalRingCollider.gameObject.SetActive(inActive);
            }
        }
    }
}
