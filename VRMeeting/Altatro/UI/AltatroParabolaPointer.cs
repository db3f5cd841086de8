/*
 * Each frame, casts a ray forward from each controller against the UI layer and treats a hit on
 * this object's own collider as pointing at the portal. When a hand's pointing state changes, it
 * raises that hand's point event and plays the portal's hover or normal animation. While a hand
 * points, a curved line is drawn from the controller to the hit point, and releasing that hand's
 * trigger calls the portal's disconnect-and-go. Line objects are built lazily per hand. Between
 * the teleport search start and stop events, both lines are hidden and pointing is cleared.
 */
using System.Collections.Generic;
using VRMeeting.Altatro.Events;
using CommonComponent;
using UnityEngine;
using UnityEngine.UI;
using VRMeeting.Events;
using VRMeeting.Events.TeleportEvents;

namespace VRMeeting.Altatro.UI
{
    /// <summary>
    /// Altatro parabola pointer.
    /// </summary>
    public class AltatroParabolaPointer : MonoBehaviour
    {
        /// <summary>
        /// Its animations follow the combined hover state of both hands, and its
        /// DisconnectAndGotoPortalScene is called on trigger release while pointing.
        /// </summary>
        [SerializeField] private AltatroPortalTransitionHelper portal = default;

        /// <summary>
        /// Created on the first pointing frame of each hand. A null GameObject means that hand's
        /// line still has to be built, and DrawParabolaLine returns early until it is.
        /// </summary>
        private GameObject parabolaGoForRight = default;
        private GameObject parabolaGoForLeft = default;
        private LineRenderer parabolaLineForRight = default;
        private LineRenderer parabolaLineForLeft = default;
        /// <summary>
        /// Reused sample buffers. Each redraw clears and refills them instead of allocating new
        /// lists.
        /// </summary>
        private List<Vector3> linePointsForRight = new List<Vector3>();
        private List<Vector3> linePointsForLeft = new List<Vector3>();
        /// <summary>
        /// Built once in Awake from the UI/Unlit/Text shader and assigned to both hands'
        /// LineRenderers.
        /// </summary>
        private Material sharedMaterial = default;
        /// <summary>
        /// Awake ORs one bit per name into layerMask; if UI were layer 5, the mask would be 1
        /// &lt;&lt; 5 = 32.
        /// </summary>
        private string[] targetRaycastLayerNames = new string[] { "UI" };
        private int layerMask = default;
        /// <summary>
        /// True only on Focus or Hubble headsets whose first found controller tracks in 3DoF. In
        /// that case only the dominant hand is allowed a line.
        /// </summary>
        private bool isHueFocus3Dof = default;
        /// <summary>
        /// Last committed pointing state of each hand. Update compares it with this frame's raycast
        /// so events fire only on a change.
        /// </summary>
        private bool isRightHandPoint = default;
        private bool isLeftHandPoint = default;
        private bool isPressedUp = default;
        /// <summary>
        /// Set by the teleport search events. While it is true, Update skips raycasting and only
        /// hides lines.
        /// </summary>
        private bool isShowingTeleportParabola = false;
        /// <summary>
        /// Hits this close or closer along the ray are ignored; a hit 0.3 units away counts as not
        /// pointing.
        /// </summary>
        private readonly float minDistance = 0.4f;

        #region MonoBehaviour
        private void Awake()
        {
            // The right controller decides the tracking type, and the left is used only when no
            // right manager exists. At least one manager must be present, since firstHandCtrl is
            // used without a check.
            IControllerManager firstHandCtrl = VRSystem.instance.RightControllerManager;
            if(null == firstHandCtrl)
            {
                firstHandCtrl = VRSystem.instance.LeftControllerManager;
            }
            if(VRHeadSetDevice.Focus == VRSystem.instance.CurrentHeadSetDevice || VRHeadSetDevice.Hubble == VRSystem.instance.CurrentHeadSetDevice)
            {
                if(firstHandCtrl.TrackingType() == ControllerTrackingType.Tracking3Dof)
                {
                    isHueFocus3Dof = true;
                }
            }

            if(null == sharedMaterial)
            {
                sharedMaterial = new Material(Shader.Find("UI/Unlit/Text"));
            }

            // Every name in targetRaycastLayerNames adds its layer bit, so adding a name here
            // widens what the ray can hit.
            for(int i = 0; i < targetRaycastLayerNames.Length; i++)
            {
                string tempLayerName = targetRaycastLayerNames[i];
                layerMask = layerMask | (1 << LayerMask.NameToLayer(tempLayerName));
            }
        }

        /// <summary>
        /// Subscribes here and unsubscribes in OnDisable, so a disabled pointer stops reacting to
        /// teleport searches.
        /// </summary>
        private void OnEnable()
        {
            EventBus.StartListeningEvent<StartSearchingTeleportingPointEvent>(OnStartSearchingTeleportingPointEvent);
            EventBus.StartListeningEvent<StopSearchingTeleportingPointEvent>(OnStopSearchingTeleportingPointEvent);
        }

        private void OnDisable()
        {
            EventBus.StopListeningEvent<StartSearchingTeleportingPointEvent>(OnStartSearchingTeleportingPointEvent);
            EventBus.StopListeningEvent<StopSearchingTeleportingPointEvent>(OnStopSearchingTeleportingPointEvent);
        }

        /// <summary>
        /// Destroys both line objects and raises false for both hands, so listeners are not left
        /// with a pointing state after the pointer is gone.
        /// </summary>
        private void OnDestroy()
        {
            if (null != parabolaGoForRight)
            {
                Destroy(parabolaGoForRight);
            }
            if (null != parabolaGoForLeft)
            {
                Destroy(parabolaGoForLeft);
            }

            EventBus.TriggerEvent(new AltatroRightHandPointToPortalPreviewEvent(false));
            EventBus.TriggerEvent(new AltatroLeftHandPointToPortalPreviewEvent(false));
        }

        private void Update()
        {
            // During a teleport search, each visible line is hidden once: its flag is cleared, a
            // false event is raised and the portal returns to normal. Later frames find the lines
            // inactive and do nothing more.
            if(isShowingTeleportParabola)
            {
                if (null != parabolaLineForRight && parabolaLineForRight.gameObject.activeSelf)
                {
                    //隐藏射线
                    parabolaLineForRight.gameObject.SetActive(false);
                    isRightHandPoint = false;
                    EventBus.TriggerEvent(new AltatroRightHandPointToPortalPreviewEvent(false));
                    if (null != portal)
                    {
                        portal.PlayNormalAnim();
                    }
                }

                if (null != parabolaLineForLeft && parabolaLineForLeft.gameObject.activeSelf)
                {
                    //隐藏射线
                    parabolaLineForLeft.gameObject.SetActive(false);
                    isLeftHandPoint = false;
                    EventBus.TriggerEvent(new AltatroLeftHandPointToPortalPreviewEvent(false));
                    if (null != portal)
                    {
                        portal.PlayNormalAnim();
                    }
                }
                return;
            }

            // Defaults mean no hit at distance 0, so a hand without a controller object never
            // points.
            bool tempRightPoint = false;
            bool tempLeftPoint = false;
            Vector3 rightPointPos = Vector3.zero;
            Vector3 leftPointPos = Vector3.zero;
            float rightDistance = 0;
            float leftDistance = 0;

            if(null != VRSystem.instance.RightControllerManager && null != VRSystem.instance.RightControllerManager.ControllerObj)
            {
                tempRightPoint = IsPointToPreview(
                                    VRSystem.instance.RightControllerManager.ControllerObj.transform.position,
                                    VRSystem.instance.RightControllerManager.ControllerObj.transform.forward,
                                    out rightPointPos,
                                    out rightDistance);
            }
            if (null != VRSystem.instance.LeftControllerManager && null != VRSystem.instance.LeftControllerManager.ControllerObj)
            {
                tempLeftPoint = IsPointToPreview(
                                    VRSystem.instance.LeftControllerManager.ControllerObj.transform.position,
                                    VRSystem.instance.LeftControllerManager.ControllerObj.transform.forward,
                                    out leftPointPos,
                                    out leftDistance);
            }

            // Applies the near-hit filter. A distance of 0 from a missed ray also passes this
            // test, but tempPoint is already false then.
            if(rightDistance >= 0 && rightDistance <= minDistance)
            {
                tempRightPoint = false;
            }
            if (leftDistance >= 0 && leftDistance <= minDistance)
            {
                tempLeftPoint = false;
            }

            // Only transitions raise events: true to false plays the normal animation and false to
            // true plays the hover animation. An unchanged state raises nothing, so listeners get
            // exactly one event per change.
            if (isRightHandPoint != tempRightPoint)
            {
                if (isRightHandPoint)
                {
                    EventBus.TriggerEvent(new AltatroRightHandPointToPortalPreviewEvent(false));
                    if (null != portal)
                    {
                        portal.PlayNormalAnim();
                    }
                }
                else
                {
                    EventBus.TriggerEvent(new AltatroRightHandPointToPortalPreviewEvent(true));
                    if (null != portal)
                    {
                        portal.PlayHoverAnim();
                    }
                }
                isRightHandPoint = tempRightPoint;
            }

            if (isLeftHandPoint != tempLeftPoint)
            {
                if (isLeftHandPoint)
                {
                    EventBus.TriggerEvent(new AltatroLeftHandPointToPortalPreviewEvent(false));
                    if (null != portal)
                    {
                        portal.PlayNormalAnim();
                    }
                }
                else
                {
                    EventBus.TriggerEvent(new AltatroLeftHandPointToPortalPreviewEvent(true));
                    if (null != portal)
                    {
                        portal.PlayHoverAnim();
                    }
                }
                isLeftHandPoint = tempLeftPoint;
            }

            // While pointing, the right line is created if allowed and redrawn from the controller
            // to the current hit point every frame.
            if (isRightHandPoint)
            {
                InitializeParabolaLineForRight();
                DrawParabolaLine(VRSystem.instance.RightControllerManager.ControllerObj.transform.position, rightPointPos, true);
                // GetPressUp reports the trigger's release, so letting go while aiming at the
                // portal leaves for the portal scene.
                if(VRSystem.instance.Input.GetPressUp(ButtonId.TRIGGER, Hand.RIGHT))
                {
                    if(isPressedUp)
                    {
                        return;
                    }
                    portal.DisconnectAndGotoPortalScene();
                }
            }
            else
            {
                // Not pointing hides the line rather than destroying it, so the same LineRenderer
                // is reused next time.
                if(null != parabolaLineForRight)
                {
                    parabolaLineForRight.gameObject.SetActive(false);
                }
            }
            if (isLeftHandPoint)
            {
                InitializeParabolaLineForLeft();
                DrawParabolaLine(VRSystem.instance.LeftControllerManager.ControllerObj.transform.position, leftPointPos, false);
                if (VRSystem.instance.Input.GetPressUp(ButtonId.TRIGGER, Hand.LEFT))
                {
                    if(isPressedUp)
                    {
                        return;
                    }
                    portal.DisconnectAndGotoPortalScene();
                }
            }
            else
            {
                if(null != parabolaLineForLeft)
                {
                    parabolaLineForLeft.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Casts one ray of at most 25 units against layerMask and returns true only when the
        /// stored hit's collider sits on this very GameObject, not on a child, passing back the hit
        /// point and ray distance. Any other hit, or none, returns false with a zero point and
        /// distance.
        /// </summary>
        private bool IsPointToPreview(Vector3 inStartPoint, Vector3 inDir, out Vector3 outHitPoint, out float outDistance)
        {
            // The buffer has one slot, so only one hit is kept; if that slot holds another
            // UI-layer collider, the call returns false.
            RaycastHit[] hitTemp = new RaycastHit[1];
            int hitNum = Physics.RaycastNonAlloc(new Ray(inStartPoint, inDir), hitTemp, maxDistance: 25, layerMask: layerMask);
            outHitPoint = Vector3.zero;
            outDistance = 0;
            if (hitNum > 0)
            {
                if(hitTemp[0].collider.gameObject.GetInstanceID() == gameObject.GetInstanceID())
                {
                    outHitPoint = hitTemp[0].point;
                    outDistance = hitTemp[0].distance;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Raises the button press down event.
        /// </summary>
        /// <param name="hand">Hand.</param>
        /// <param name="info">Info.</param>
        public void OnButtonPressDown(Hand hand, InputInfo info)
        {
        }

        /// <summary>
        /// Raises the button press up event.
        /// </summary>
        /// <param name="hand">Hand.</param>
        /// <param name="info">Info.</param>
        public void OnButtonPressUp(Hand hand, InputInfo info)
        {
        }

        public void OnButtonPressUpNoMatterHovering(Hand inHand)
        {
        }

        /// <summary>
        /// Raises the every single hand hover enter event.
        /// </summary>
        /// <param name="hand">Hand.</param>
        /// <param name="info">Info.</param>
        public void OnEverySingleHandHoverEnter(Hand hand, InputInfo info)
        {
        }

        /// <summary>
        /// Raises the every single hand hover stay event.
        /// </summary>
        /// <param name="hand">Hand.</param>
        /// <param name="info">Info.</param>
        public void OnEverySingleHandHoverStay(Hand hand, InputInfo info)
        {
        }

        /// <summary>
        /// Rebuilds one hand's curve. The arc height is a quarter of the straight distance clamped
        /// to the range 0.05 to 0.5, so points 1.2 units apart get 0.3 and points 4 units apart get
        /// 0.5. If that hand's LineRenderer does not exist yet, it returns without drawing;
        /// otherwise it reactivates the line if hidden.
        /// </summary>
        private void DrawParabolaLine(Vector3 inStartPoint, Vector3 inEndPoint, bool inIsRight)
        {
            if (true == inIsRight)
            {
                if (null == parabolaLineForRight)
                {
                    return;
                }
                if (false == parabolaLineForRight.gameObject.activeSelf)
                {
                    parabolaLineForRight.gameObject.SetActive(true);
                }
            }
            else
            {
                if (null == parabolaLineForLeft)
                {
                    return;
                }
                if (false == parabolaLineForLeft.gameObject.activeSelf)
                {
                    parabolaLineForLeft.gameObject.SetActive(true);
                }
            }

            if (true == inIsRight)
            {
                linePointsForRight.Clear();
            }
            else
            {
                linePointsForLeft.Clear();
            }

            // Forty intervals give 41 samples at t = 0, 1/40, … 1, so the curve starts at the
            // controller and ends exactly on the hit point.
            int pointNum = 40; //中间插值点的数量
            float height = Vector3.Magnitude(inEndPoint - inStartPoint) * 0.25f;
            if(height < 0.05f)
            {
                height = 0.05f;
            }
            if(height > 0.5f)
            {
                height = 0.5f;
            }
            for (float i = 0; i < pointNum + 1; i++)
            {
                Vector3 tempPoint = SampleParabolaPoint(inStartPoint, inEndPoint, height, i / pointNum);

                if (true == inIsRight)
                {
                    linePointsForRight.Add(tempPoint);
                }
                else
                {
                    linePointsForLeft.Add(tempPoint);
                }
            }

            // positionCount is set to the sample count before SetPositions, so no leftover points
            // from an earlier, longer curve remain.
            if (true == inIsRight)
            {
                parabolaLineForRight.positionCount = linePointsForRight.Count;
                parabolaLineForRight.SetPositions(linePointsForRight.ToArray());
            }
            else
            {
                parabolaLineForLeft.positionCount = linePointsForLeft.Count;
                parabolaLineForLeft.SetPositions(linePointsForLeft.ToArray());
            }
        }

        /// <summary>
        /// Raises the every single hand hover exit event.
        /// </summary>
        /// <param name="hand">Hand.</param>
        /// <param name="info">Info.</param>
        public void OnEverySingleHandHoverExit(Hand hand, InputInfo info)
        {
        }

        /// <summary>
        /// Makes sure the right line exists when allowed. Off 3DoF it is always allowed. On 3DoF it
        /// is allowed only when the right controller is the dominant hand, in which case any left
        /// line is destroyed with a false left event. When not allowed, an existing right line is
        /// destroyed with a false right event. An existing line returns early, so the settings
        /// below apply only once, at creation.
        /// </summary>
        private void InitializeParabolaLineForRight()
        {
            bool canDraw = false;
            if (isHueFocus3Dof)
            {
                IControllerManager tempRightManager = VRSystem.instance.RightControllerManager;
                if (null != tempRightManager && true == tempRightManager.isDominantHand)
                {
                    Debug.Log("[AltatroParabolaPointer][InitializeParabolaLineForRight] It's 3 DOF and right hand controller is dominant hand, destroy left hand parabola line and create for right hand");
                    canDraw = true;
                    if (null != parabolaGoForLeft)
                    {
                        Destroy(parabolaGoForLeft);
                        EventBus.TriggerEvent(new AltatroLeftHandPointToPortalPreviewEvent(false));
                    }
                }
            }
            else
            {
                canDraw = true;
            }

            if (canDraw)
            {
                if (null != parabolaGoForRight)
                {
                    return;
                }
                parabolaGoForRight = new GameObject("ParabolaArcRight");
                parabolaLineForRight = parabolaGoForRight.AddComponent<LineRenderer>();
                parabolaLineForRight.sharedMaterial = sharedMaterial;
                // Turns off shadows and dynamic occlusion culling for the thin line, and starts it
                // cyan.
                parabolaLineForRight.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                parabolaLineForRight.receiveShadows = false;
                parabolaLineForRight.allowOcclusionWhenDynamic = false;
                parabolaLineForRight.widthMultiplier = 0.01f;
                UpdateColorForRight(Color.cyan);
            }
            else
            {
                if (null != parabolaGoForRight)
                {
                    Destroy(parabolaGoForRight);
                    EventBus.TriggerEvent(new AltatroRightHandPointToPortalPreviewEvent(false));
                }
            }
        }

        /// <summary>
        /// Same rules as the right-hand version, with the hands swapped.
        /// </summary>
        private void InitializeParabolaLineForLeft()
        {
            bool canDraw = false;
            if (isHueFocus3Dof)
            {
                IControllerManager tempLeftManager = VRSystem.instance.LeftControllerManager;
                if (null != tempLeftManager && true == tempLeftManager.isDominantHand)
                {
                    Debug.Log("[AltatroParabolaPointer][InitializeParabolaLineForLeft] It's 3 DOF and left hand controller is dominant hand, destroy right hand parabola line and create for left hand");
                    
                    canDraw = true;
                    if (null != parabolaGoForRight)
                    {
                        Destroy(parabolaGoForRight);
                        EventBus.TriggerEvent(new AltatroRightHandPointToPortalPreviewEvent(false));
                    }
                }
            }
            else
            {
                canDraw = true;
            }

            if (canDraw)
            {
                if (null != parabolaGoForLeft)
                {
                    return;
                }
                parabolaGoForLeft = new GameObject("ParabolaArcLeft");
                parabolaLineForLeft = parabolaGoForLeft.AddComponent<LineRenderer>();
                parabolaLineForLeft.sharedMaterial = sharedMaterial;
                parabolaLineForLeft.shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.Off;
                parabolaLineForLeft.receiveShadows = false;
                parabolaLineForLeft.allowOcclusionWhenDynamic = false;
                parabolaLineForLeft.widthMultiplier = 0.01f;
                UpdateColorForLeft(Color.cyan);
            }
            else
            {
                if (null != parabolaGoForLeft)
                {
                    Destroy(parabolaGoForLeft);
                    EventBus.TriggerEvent(new AltatroLeftHandPointToPortalPreviewEvent(false));
                }
            }
        }

        /// <summary>
        /// Gives start and end the same colour for a flat tint. Does nothing until the line exists.
        /// </summary>
        private void UpdateColorForRight(Color newColor)
        {
            if (null != parabolaLineForRight)
            {
                parabolaLineForRight.startColor = newColor;
                parabolaLineForRight.endColor = newColor;
            }
        }

        private void UpdateColorForLeft(Color newColor)
        {
            if (null != parabolaLineForLeft)
            {
                parabolaLineForLeft.startColor = newColor;
                parabolaLineForLeft.endColor = newColor;
            }
        }

        /// <summary>
        /// Returns the point at fraction inTime along the straight segment from start to end,
        /// lifted by sin(π·t)·inHeight, which is zero at both ends and peaks at t = 0.5.
        /// </summary>
        private Vector3 SampleParabolaPoint(Vector3 inStartPoint, Vector3 inEndPoint, float inHeight, float inTime)
        {
            // For a nearly level segment (less than 0.1 units of rise), the lift is straight up
            // along world Y. Start (0,1,0), end (2,1,0), height 0.5 and t 0.5 give (1,1.5,0).
            if (Mathf.Abs(inStartPoint.y - inEndPoint.y) < 0.1f)
            {
                Vector3 c = inEndPoint - inStartPoint;
                Vector3 result = inStartPoint + inTime * c;
                result.y += Mathf.Sin(inTime * Mathf.PI) * inHeight;
                return result;
            }
            else
            {
                //以下是用向量叉乘法求高度
                Vector3 c = inEndPoint - inStartPoint;
                // heightDir is the horizontal part of c, so c × heightDir is normal to the
                // vertical plane holding c, and crossing that normal back with c gives a direction
                // in that plane perpendicular to c. For c = (1,1,0) the cross products give
                // (1,-1,0), which points downward, so the rising case flips it to (-1,1,0). A
                // falling c already yields the upward side. A purely vertical c makes h zero and
                // the curve a straight line.
                Vector3 heightDir = inEndPoint - new Vector3(inStartPoint.x, inEndPoint.y, inStartPoint.z);

                //高度方向 h = ( (c x heightDir) x c).normalized
                Vector3 h = Vector3.Cross(Vector3.Cross(c, heightDir), c);
                if (inEndPoint.y > inStartPoint.y)
                {
                    h = -h;
                }

                Vector3 result = inStartPoint + inTime * c + Mathf.Sin(inTime * Mathf.PI) * inHeight * h.normalized ;

                return result;
            }
        }

        /// <summary>
        /// The pointer stays suspended between the teleport search start and stop events.
        /// </summary>
        private void OnStartSearchingTeleportingPointEvent(StartSearchingTeleportingPointEvent inEvent)
        {
            isShowingTeleportParabola = true;
        }

        private void OnStopSearchingTeleportingPointEvent(StopSearchingTeleportingPointEvent inEvent)
        {
            isShowingTeleportParabola = false;
        }
        #endregion
    }
}
