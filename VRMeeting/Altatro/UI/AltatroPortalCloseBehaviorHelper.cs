/*
 * Lets the user close a portal by grabbing its ring with one controller's trigger and pulling the
 * pointer toward the center, while the close animation is scrubbed to match. A press from
 * OnPortalRingPress records how far from the pivot the pointer ray hit the ring plane. It also
 * locks out the other hand, the listed colliders and the destination menu. Each frame, Update
 * turns the current hit distance into a progress value. Dropping below closeThreshold commits the
 * close: the animation plays forward, and a coroutine waits for it to end before firing the portal
 * hide and pod show events. Releasing the trigger earlier plays the animation backward and
 * restores the colliders.
 */
using CommonComponent;
using System.Collections;
using UnityEngine;
using UnityEngine.Animations;

namespace VRMeeting.Altatro.UI
{
    public class AltatroPortalCloseBehaviorHelper : MonoBehaviour
    {
        [SerializeField]
        private Portal.Menu.AltatroDestSelectionMenuView selectionMenuView;

        [SerializeField]
        private AltatroPortalTransitionHelper portalController;

        [SerializeField]
        private AltatroPortalRingHoverBehaviorHelper ringHoverHelper;

        /// <summary>
        /// The clip named by closeAnimationName must exist on this Animation; Awake reads its
        /// length, and every scrub, commit and reverse step indexes the animation state by that
        /// name.
        /// </summary>
        [SerializeField]
        private Animation closeAnimation;

        [SerializeField]
        private string closeAnimationName;

        [SerializeField]
        private Transform centerPivot;

        /// <summary>
        /// Used only as a fallback for radiusWhenPressed when that value is negative.
        /// </summary>
        [SerializeField]
        private float ringRadius;

        [SerializeField]
        private Transform closeHintArrowsRoot;

        /// <summary>
        /// Disabled for the whole grab so the drag cannot trigger them; only the trigger-release
        /// path in Update turns them back on.
        /// </summary>
        [SerializeField]
        private Collider[] collidersToDisableWhenStartClose;

        [SerializeField]
        private Collider centerPortalPreviewCollider;

        /// <summary>
        /// Progress is the current hit distance divided by the press distance, so the default 0.5
        /// means the pointer must be dragged to half the radius it was pressed at before the close
        /// commits.
        /// </summary>
        [SerializeField]
        private float closeThreshold = 0.5f;


        /// <summary>
        /// At most one of these is true, because a press from one hand is ignored while the other
        /// hand's flag is set.
        /// </summary>
        private bool isRightHandPressed;
        private bool isLeftHandPressed;

        private float closeAnimLength;
        private AnimationClip closeAnimClip;

        private Vector3 initPressedPoint;
        /// <summary>
        /// Overwritten every frame in Update from the pressing hand's pointer, so after the press
        /// they describe the live ray, not the press ray.
        /// </summary>
        private Vector3 pressedHandPosition;
        private Vector3 pressedHandDir;

        /// <summary>
        /// Distance from the pivot to where the press ray hit the ring plane; it is the denominator
        /// of progress. If the press ray misses the plane, it keeps its previous value.
        /// </summary>
        private float radiusWhenPressed = 1;

        /// <summary>
        /// Set when a close commits and cleared by the coroutine once the animation ends; while it
        /// is set, Update ignores any new grab, so the committed animation is not scrubbed.
        /// </summary>
        private bool isClosing = false;
        private Coroutine waitPortalCloseAnimThenCloseCoroutine = null;


        /// <summary>
        /// Read by the ring hover helper, which hides its grab icon while either flag is set.
        /// </summary>
        public bool IsRightHandPressed => isRightHandPressed;

        public bool IsLeftHandPressed => isLeftHandPressed;


        private void Awake()
        {
            // GetClip returns null when no clip has this name, so the length read below fails
            // unless the clip is present.
            closeAnimClip = closeAnimation.GetClip(closeAnimationName);

            closeAnimLength = closeAnimClip.length;
        }


        /// <summary>
        /// Starts a grab for the given hand. A repeat press by the same hand, or a press by the
        /// other hand during a grab, is ignored, so the start event and the collider lockout happen
        /// once per grab. Both branches run the same steps against their own controller's pointer.
        /// </summary>
        public void OnPortalRingPress(Hand inHand, InputInfo inInfo)
        {
            Debug.Log("[AltatroPortalCloseBehaviorHelper][OnPortalRingPress] hand : " + inHand.ToString());

            // Right Hand Press
            if (Hand.RIGHT == inHand)
            {
                if (isLeftHandPressed)
                {
                    Debug.Log("[AltatroPortalCloseBehaviorHelper][OnPortalRingPress] left hand already pressed, do nothing");

                    return;
                }

                if (!isRightHandPressed)
                {
                    isRightHandPressed = true;

                    EventBus.TriggerEvent(new Altatro.Events.AltatroPortalStartGrabRingEvent());

                    pressedHandPosition = VRSystem.instance.RightControllerManager.Pointer.pointer.transform.position;
                    pressedHandDir = VRSystem.instance.RightControllerManager.Pointer.pointer.transform.forward;

                    Vector3 pivotProjectPoint = Vector3.zero;

                    // Casts the pointer ray onto the plane through the pivot with normal -forward.
                    // For example, a hit 0.8 units from the pivot sets radiusWhenPressed to 0.8,
                    // and later frames are measured against it.
                    if (ringHoverHelper.IsRayIntersectWithPlane(pressedHandPosition, pressedHandDir, centerPivot.transform.position, -centerPivot.forward, out pivotProjectPoint))
                    {
                        radiusWhenPressed = (centerPivot.transform.position - pivotProjectPoint).magnitude;

                        Debug.Log("[AltatroPortalCloseBehaviorHelper][OnPortalRingPress] radiusWhenPressed : " + radiusWhenPressed.ToString());
                    }
                    else
                    {
                        Debug.LogError("[AltatroPortalCloseBehaviorHelper][OnPortalRingPress] Impossible situation, press on the ring but controller not point on the plane");
                    }

                    // Turns off the listed colliders, the destination ring collider and every
                    // destination button; only the release branch in Update re-enables all three.
                    SetCollidersEnable(false);

                    selectionMenuView.SetDestMenuRingColliderActive(false);

                    selectionMenuView.SetAllDestBtnsEnable(false);
                }
            }
            // Left Hand Press
            else if (Hand.LEFT == inHand)
            {
                if (isRightHandPressed)
                {
                    Debug.Log("[AltatroPortalCloseBehaviorHelper][OnPortalRingPress] right hand already pressed, do nothing");

                    return;
                }

                if (!isLeftHandPressed)
                {
                    isLeftHandPressed = true;

                    EventBus.TriggerEvent(new Altatro.Events.AltatroPortalStartGrabRingEvent());

                    pressedHandPosition = VRSystem.instance.LeftControllerManager.Pointer.pointer.transform.position;
                    pressedHandDir = VRSystem.instance.LeftControllerManager.Pointer.pointer.transform.forward;

                    Vector3 pivotProjectPoint = Vector3.zero;

                    if (ringHoverHelper.IsRayIntersectWithPlane(pressedHandPosition, pressedHandDir, centerPivot.transform.position, -centerPivot.forward, out pivotProjectPoint))
                    {
                        radiusWhenPressed = (centerPivot.transform.position - pivotProjectPoint).magnitude;

                        Debug.Log("[AltatroPortalCloseBehaviorHelper][OnPortalRingPress] radiusWhenPressed : " + radiusWhenPressed.ToString());
                    }
                    else
                    {
                        Debug.LogError("[AltatroPortalCloseBehaviorHelper][OnPortalRingPress] Impossible situation, press on the ring but controller not point on the plane");
                    }

                    SetCollidersEnable(false);

                    selectionMenuView.SetDestMenuRingColliderActive(false);

                    selectionMenuView.SetAllDestBtnsEnable(false);
                }
            }
        }


        /// <summary>
        /// Works only while a grab is active and no close is in flight.
        /// </summary>
        private void Update()
        {
            if (!isRightHandPressed && !isLeftHandPressed)
            {
                return;
            }

            if (isClosing)
            {
                return;
            }

            // Re-reads the pressing hand's pointer every frame so progress follows the live ray.
            if (isRightHandPressed)
            {
                pressedHandPosition = VRSystem.instance.RightControllerManager.Pointer.pointer.transform.position;
                pressedHandDir = VRSystem.instance.RightControllerManager.Pointer.pointer.transform.forward;
            }
            else if (isLeftHandPressed)
            {
                pressedHandPosition = VRSystem.instance.LeftControllerManager.Pointer.pointer.transform.position;
                pressedHandDir = VRSystem.instance.LeftControllerManager.Pointer.pointer.transform.forward;
            }

            Vector3 animationPointOnTheRing = Vector3.zero;
            // Starts at 1 (fully open) so a ray that misses the plane neither scrubs nor commits;
            // on a miss the ring point stays at zero and the arrows are still rotated toward it.
            float animationProcess = 1;

            if (ringHoverHelper.IsRayIntersectWithPlane(pressedHandPosition, pressedHandDir, centerPivot.transform.position, -centerPivot.forward, out animationPointOnTheRing))
            {
                float radius = (animationPointOnTheRing - centerPivot.transform.position).magnitude;

                // if start close animation a instant after enter this scene this variable may not get property result
                // for normal usage need to be avoid this situatiion
                if (radiusWhenPressed < 0)
                {
                    radiusWhenPressed = ringRadius;
                }

                // Progress shrinks as the hit point moves toward the pivot: pressed at 0.8 and now
                // at 0.3 gives 0.375. It is clamped to 0..1, so dragging outward past the press
                // radius stays at 1.
                animationProcess = radius / radiusWhenPressed;
                if (animationProcess > 1)
                {
                    animationProcess = 1;
                }

                if (animationProcess < 0)
                {
                    animationProcess = 0;
                }

                // Speed 0 freezes the state so its time can be set directly. Time is length * (1 -
                // progress), so progress 1 shows the first frame and 0.375 on a 2 s clip shows
                // 1.25 s.
                closeAnimation[closeAnimationName].speed = 0;
                closeAnimation[closeAnimationName].time = closeAnimLength * (1 - animationProcess);
                closeAnimation.Play(closeAnimationName);
            }

            // keep rotate arrows no matter animationProcess = 1
            if (isRightHandPressed)
            {
                RotateArrows(animationPointOnTheRing, centerPivot.position);

                // With the default threshold, 0.375 commits. The press flag is cleared here, but
                // on this path the colliders stay disabled and no release event is fired.
                if (animationProcess < closeThreshold)
                {
                    isClosing = true;

                    isRightHandPressed = false;

                    // continue play animation
                    closeAnimation[closeAnimationName].speed = 1;
                    // Resumes forward playback from the current scrub point so the close continues
                    // without a jump.
                    closeAnimation[closeAnimationName].time = closeAnimLength * (1 - animationProcess);
                    closeAnimation.Play(closeAnimationName);

                    // Stops any earlier wait so only one coroutine fires the hide events.
                    if (null != waitPortalCloseAnimThenCloseCoroutine)
                    {
                        StopCoroutine(waitPortalCloseAnimThenCloseCoroutine);

                        waitPortalCloseAnimThenCloseCoroutine = null;
                    }

                    waitPortalCloseAnimThenCloseCoroutine = StartCoroutine(WaitPortalCloseAnimThenClose());

                    return;
                }
                else
                {
                    // Releasing the trigger above the threshold cancels the grab.
                    if (VRSystem.instance.Input.GetPressUp(ButtonId.TRIGGER, Hand.RIGHT))
                    {
                        isRightHandPressed = false;

                        EventBus.TriggerEvent(new Altatro.Events.AltatroPortalReleaseGrabRingEvent());

                        // reverse animation play
                        closeAnimation[closeAnimationName].speed = -1;
                        // Negative speed plays from the current point back to the start, reopening
                        // the portal from wherever it was left.
                        closeAnimation[closeAnimationName].time = closeAnimLength * (1 - animationProcess);
                        closeAnimation.Play(closeAnimationName);

                        // reset collider state
                        SetCollidersEnable(true);

                        selectionMenuView.SetDestMenuRingColliderActive(true);

                        selectionMenuView.SetAllDestBtnsEnable(true);

                        return;
                    }
                }
            }
            else if (isLeftHandPressed)
            {
                RotateArrows(animationPointOnTheRing, centerPivot.position);

                if (animationProcess < closeThreshold)
                {
                    isClosing = true;

                    isLeftHandPressed = false;

                    // continue play animation
                    closeAnimation[closeAnimationName].speed = 1;
                    closeAnimation[closeAnimationName].time = closeAnimLength * (1 - animationProcess);
                    closeAnimation.Play(closeAnimationName);

                    if (null != waitPortalCloseAnimThenCloseCoroutine)
                    {
                        StopCoroutine(waitPortalCloseAnimThenCloseCoroutine);

                        waitPortalCloseAnimThenCloseCoroutine = null;
                    }

                    waitPortalCloseAnimThenCloseCoroutine = StartCoroutine(WaitPortalCloseAnimThenClose());

                    return;
                }
                else
                {
                    // Mirrors the right-hand release, using the left trigger.
                    if (VRSystem.instance.Input.GetPressUp(ButtonId.TRIGGER, Hand.LEFT))
                    {
                        isLeftHandPressed = false;

                        EventBus.TriggerEvent(new Altatro.Events.AltatroPortalReleaseGrabRingEvent());

                        // reverse animation play
                        closeAnimation[closeAnimationName].speed = -1;
                        closeAnimation[closeAnimationName].time = closeAnimLength * (1 - animationProcess);
                        closeAnimation.Play(closeAnimationName);

                        // reset collider state
                        SetCollidersEnable(true);

                        selectionMenuView.SetDestMenuRingColliderActive(true);

                        selectionMenuView.SetAllDestBtnsEnable(true);
                    }
                }
            }
        }


        /// <summary>
        /// IsPlaying turns false once forward play reaches the end of the clip; the extra frame
        /// after that gives the final pose a frame before the portal is hidden. isClosing is
        /// cleared before the events are fired.
        /// </summary>
        IEnumerator WaitPortalCloseAnimThenClose()
        {
            Debug.Log("[AltatroPortalCloseBehaviorHelper][WaitPortalCloseAnimThenClose][Enter] Time : " + Time.realtimeSinceStartup.ToString());

            while (closeAnimation.IsPlaying(closeAnimationName))
            {
                yield return null;
            }

            yield return null;

            isClosing = false;

            // The portal to hide is identified by the instance id of portalController's
            // GameObject.
            EventBus.TriggerEvent(new Altatro.Events.AltatroPortalShowEvent(
                false,
                // enable false, parameters become meaningless
                Vector3.zero,
                Vector3.zero,
                Vector3.zero,
                null,
                portalController.gameObject.GetInstanceID()));

            Debug.Log("[AltatroPortalCloseBehaviorHelper][WaitPortalCloseAnimThenClose][Leave] Wait close animation complete, time : " + Time.realtimeSinceStartup.ToString());

            // Fired after the hide event, showing the pod that portalController reports as its
            // parent.
            EventBus.TriggerEvent(new Altatro.Events.AltatroPodShowEvent(true, portalController.ParentPodPositioner, 0));
        }


        /// <summary>
        /// The angle from the pivot's up axis runs from 0 to 180, and the sign of the dot with the
        /// right axis picks the side, so the z roll covers the full circle. A point straight up
        /// gives 90, right gives 0, left gives 180, and down gives -90 or 270, which is the same
        /// roll.
        /// </summary>
        private void RotateArrows(Vector3 inPointOnTheRing, Vector3 inCenterPoint)
        {
            Vector3 dirFromPivotToPoint = inPointOnTheRing - inCenterPoint;

            float angle = Vector3.Angle(centerPivot.up, dirFromPivotToPoint);

            float dotRight = Vector3.Dot(centerPivot.right, dirFromPivotToPoint);

            if (null != closeHintArrowsRoot)
            {
                if (dotRight >= 0)
                {
                    closeHintArrowsRoot.localRotation = Quaternion.Euler(0, 0, 90 - angle);
                }
                else
                {
                    closeHintArrowsRoot.localRotation = Quaternion.Euler(0, 0, 90 + angle);
                }
            }
        }


        /// <summary>
        /// A null array or a null entry is skipped, so unassigned slots in the inspector do
        /// nothing.
        /// </summary>
        private void SetCollidersEnable(bool inEnable)
        {
            if (null != collidersToDisableWhenStartClose)
            {
                for (int index = 0; index < collidersToDisableWhenStartClose.Length; index++)
                {
                    if (null != collidersToDisableWhenStartClose[index])
                    {
                        collidersToDisableWhenStartClose[index].enabled = inEnable;
                    }
                }
            }
        }


        /// <summary>
        /// Toggles the collider's whole GameObject rather than the component, so anything else on
        /// that object is shown or hidden with it.
        /// </summary>
        public void SetCenterPortalPreviewColliderActive(bool inActive)
        {
            if (null != centerPortalPreviewCollider)
            {
                centerPortalPreviewCollider.gameObject.SetActive(inActive);
            }
        }
    }
}
