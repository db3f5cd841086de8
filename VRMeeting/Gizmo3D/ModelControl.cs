/*
 * Wraps one loaded 3D model. The model becomes a child of this object, which owns a separately
 * instantiated gizmo and keeps a measured object box and a larger cubic gizmo box in step with it.
 * Update refreshes the boxes, shows or hides the gizmo by hover and ownership, turns the model
 * when auto-rotate is on and, when the transform has changed, moves the gizmo and posts a scale
 * event; LateUpdate then settles visibility. Handle drags reach OnDragging through GizmoManager
 * events, which copy the gizmo pose onto this transform, and OnEndDrag sends the final pose out.
 * The rest handles ownership, co-owners and control requests.
 */
namespace VRMeeting.Gizmo3D
{
	using System.Collections.Generic;
	using UnityEngine;

	using CommonComponent;
	using VRMeeting.ModelInteraction;
    using VRMeeting.Events.UI;
    using VRMeeting.Events.Gizmo3D;
    using VRMeeting.Events.ModelInteraction;
    using VRMeeting.Multiplayer;

    public class ModelControl : MonoBehaviour
	{
		[SerializeField]
		private GameObject gizmoPrefab;

		/// <summary>
		/// In IntersectRay, Object selects the measured model box and Gizmo selects the enlarged
		/// handle box.
		/// </summary>
		public enum BoundsType
		{
			Object,
			Gizmo
		}

		/// <summary>
		/// Zero until Start copies it from the settings; Start then rebuilds the bounds with it.
		/// </summary>
		private float gizmosExtendPercent;
        /// <summary>
        /// The id that the multiplayer calls use to name this model.
        /// </summary>
        private long objectId;
        [SerializeField]
        private bool isAnimatedModel = false;

        [System.NonSerialized]
        public System.String modelName = System.String.Empty;
        // Compared with the user's profile id, used to determine whether to operate or not
        [System.NonSerialized]
        public System.String modelControlOwner = System.String.Empty;
        [System.NonSerialized]
        public FileType fileType = FileType.Unknown;

		private GameObject gizmoObject = null;
		[System.NonSerialized]
		public GizmoManager gizmoManager = null;
		/// <summary>
		/// When true, Update shows the gizmo only while a hand highlights the model, forcing it
		/// past SetGizmoActive's hidden check, and hides it otherwise. Auto-rotate also treats the
		/// model as unattended in this mode.
		/// </summary>
		[System.NonSerialized, HideInInspector]
		public bool isHideGizmo = false;

        /// <summary>
        /// Whether this model has been selected
        /// </summary>
        private bool isLeftHighlight = false;
        /// <summary>
        /// Each hand's highlight is tracked separately, so one hand leaving does not clear the
        /// other; IsHighlight ORs the two.
        /// </summary>
        private bool isRightHighlight = false;

        /// <summary>
        /// objectBounds is in this object's local space. gizmoBounds is in local space too, unless
        /// useWorldSpace is set, in which case it is in world space.
        /// </summary>
        private Bounds objectBounds = new Bounds();
		private Bounds gizmoBounds = new Bounds();
		private BoundingSphere gizmoBoundingSphere = new BoundingSphere();
		/// <summary>
		/// Local copy of gizmoManager.isUseWorldSpace; Update compares the two to detect a switch.
		/// </summary>
		private bool useWorldSpace = false;
		private bool autoRotate = false;

        /// <summary>
        /// Holds the co-owner id list and the id of the user currently requesting control. It must
        /// be set before a drag ends or any request or co-owner method runs.
        /// </summary>
        public ModelCoOwnerData modelCoOwnerData;

        // 是否为WebContent发送过来的对象
        public bool isPublishedByRoomCreator = false;

        public System.Int64 ObjectId
        {
            get { return this.objectId; }
            set { this.objectId = value;}
        }

        public bool IsAnimatedModel
        {
            get { return isAnimatedModel; }
            set { isAnimatedModel = value; }
        }

        /// <summary>
        /// Half the diagonal of the object box in local units, with scale ignored: extents (1, 2,
        /// 2) give 3.
        /// </summary>
        public float RadiusOfObjectBounds
        {
            get { return objectBounds.extents.magnitude; }
        }

        /// <summary>
        /// Half the box height, in local units.
        /// </summary>
        public float HeightOfObjectBounds
        {
            get { return objectBounds.extents.y; }
        }

        // Bounds size slider setting
        private float BoundsExtendSize
        {
            // Grows linearly with the gizmo's distance from the eye: a base of 0.05, a factor of
            // 0.1 and a distance of 3 m give 0.05 × 1.3 = 0.065. Before the gizmo exists, the base
            // value is returned.
            get
            {
                float newValue = Gizmo3DParamsSettings.Instance.gizmoSettings.boundsExtendSize;
                if (null != gizmoObject)
                {
                    float scaleFactor = 1 + (gizmoObject.transform.position - GetHMDCameraEyeTransform().position).magnitude * Gizmo3DParamsSettings.Instance.gizmoSettings.boundsExtendScaleFactor;
                    newValue *= scaleFactor;
                }
                return newValue;
            }
        }

        private float MinimumGizmosBoundsSize
        {
            get
            {
                // Uses the same distance scaling as the extend size but with minMaxScaleFactor, so
                // both the minimum and the maximum grow together with distance.
                float newValue = Gizmo3DParamsSettings.Instance.gizmoSettings.minimumBoundsSize;
                if (null != gizmoObject)
                {
                    float scaleFactor = 1 + (gizmoObject.transform.position - GetHMDCameraEyeTransform().position).magnitude * Gizmo3DParamsSettings.Instance.gizmoSettings.minMaxScaleFactor;
                    newValue *= scaleFactor;
                }
                return newValue;
            }
        }

        private float MaximumGizmosBoundsSize
        {
            get
            {
                float newValue = Gizmo3DParamsSettings.Instance.gizmoSettings.maximumBoundsSize;
                if (null != gizmoObject)
                {
                    float scaleFactor = 1 + (gizmoObject.transform.position - GetHMDCameraEyeTransform().position).magnitude * Gizmo3DParamsSettings.Instance.gizmoSettings.minMaxScaleFactor;
                    newValue *= scaleFactor;
                }
                return newValue;
            }
        }

        public GameObject GizmoObject
		{
			get { return gizmoObject; }
		}

		public delegate void ModelHoverEvent(Hand theHand);

		public event ModelHoverEvent OnModelHoverEnter;
		public event ModelHoverEvent OnModelHoverExit;

		public bool IsHighlight
		{
			get 
			{
                return isLeftHighlight || isRightHighlight;
			}
		}

		/// <summary>
		/// Maps world points into this object's local space; it is recomputed on every read.
		/// </summary>
		Matrix4x4 RootInvMatrix
		{
			get { return this.transform.localToWorldMatrix.inverse; }
		}

		public BoundingSphere GizmoBoundingSphere
		{
			get
			{
				// Uses the box without the distance-based extend, so the sphere fits the gizmo's
				// base size.
				Bounds boundsWithoutExtend = GetGizmoBoundsWithoutExtendSize();
				if(false == useWorldSpace)
				{
					gizmoBoundingSphere.position = this.transform.localToWorldMatrix.MultiplyPoint(boundsWithoutExtend.center);
					// Local mode moves the centre to world space and multiplies the radius by
					// lossyScale.x, which assumes uniform scale: extents (0.5, 0.5, 0.5) at scale
					// 2 give a radius of about 1.73.
					gizmoBoundingSphere.radius = (boundsWithoutExtend.extents * this.transform.lossyScale.x).magnitude;
				}
				else
				{
					gizmoBoundingSphere.position = boundsWithoutExtend.center;
					gizmoBoundingSphere.radius = boundsWithoutExtend.extents.magnitude;
				}

				return gizmoBoundingSphere;
			}
		}

		public bool IsAutoRotating
		{
			get { return autoRotate; }
		}

        /// <summary>
        /// Every enabled instance, maintained by OnEnable and OnDisable. Because it is static, it
        /// is shared by all instances in every scene.
        /// </summary>
        public static List<ModelControl> modelControls = new List<ModelControl>();
        private void Start()
		{
            // The percent must be read before UpdateBounds, which multiplies by it.
            gizmosExtendPercent = Gizmo3DParamsSettings.Instance.gizmoSettings.extendPercent;
            CreateGizmo();
            UpdateBounds(true);
        }

        private void OnEnable()
        {
			modelControls.Add(this);
        }

        private void OnDisable()
        {
			modelControls.Remove(this);
        }

		void OnDestroy()
		{
            // Trigger a menu leave focus event to stop the model from following the hand
            if (IsMyOwnModel())
            {
                // Only models owned by the local user send the leave-focus event.
                EventBus.TriggerEvent(new MenuLeaveFocusEvent(this.gameObject.name));
            }

			if (null != gizmoObject)
			{
				// The gizmo and the request windows are instantiated without a parent, so
				// destroying this object would not remove them on its own.
				Destroy(gizmoObject);
			}

            if (null != requestControlUi)
            {
                Destroy(requestControlUi.gameObject);
            }

            if (null != waitingRequestControllerUi)
            {
                Destroy(waitingRequestControllerUi.gameObject);
            }
        }

        public struct ResetInfo
        {
            public Vector3 position;
            public Quaternion rotation;
            public Vector3 scale;
        };
        ResetInfo resetInfo;
        public void RecordResetInfo()
        {
            // Saves world position and rotation but local scale, matching what ResetTransform
            // writes back.
            resetInfo.position = this.transform.position;
            resetInfo.rotation = this.transform.rotation;
            resetInfo.scale = this.transform.localScale;
        }

        //  Triggered when the model is initialized from json
        public void AttachModel(GameObject _model)
		{
			// CreateGizmo instantiates only once, so a later call from Start reuses this gizmo.
			CreateGizmo();

			if (null != gizmoManager)
			{
				// Only the x scale is taken, because models are scaled uniformly.
				gizmoManager.objectScale = _model.transform.localScale.x;
			}

			// Centre mode moves this pivot to the model's measured centre. This object takes the
			// model's pose and the model is parented, so its bounds are measured in that frame.
			// The model is then unparented, this object moves to the world point of the box
			// centre, and the model is re-parented in place. As a result, turning and scaling
			// happen around the visual centre.
			if (Gizmo3DParamsSettings.Instance.gizmoSettings.isCenterToObject)
			{
				this.transform.localPosition = _model.transform.position;
				this.transform.localRotation = _model.transform.rotation;
				this.transform.localScale = _model.transform.localScale;

				_model.transform.SetParent(this.transform);
				UpdateBounds(true);

				_model.transform.SetParent(null);
				this.transform.position = _model.transform.localToWorldMatrix.MultiplyPoint(this.objectBounds.center);

				_model.transform.SetParent(this.transform);
				UpdateBounds(true);
			}
			else
			{
				this.transform.position = _model.transform.position;
				this.transform.rotation = _model.transform.rotation;
				this.transform.localScale = _model.transform.localScale;

				_model.transform.SetParent(this.transform);
				UpdateBounds(true);
			}

            // Records the attached pose so that ResetTransform returns the model here.
            RecordResetInfo();

            if (IsMyOwnModel())
            {
                // Issue : Why must call MenuFocusEvent after creating model and synchronizing ?
                // Answer : By calling this event here, VR UI Controller can immediately focus on the newly created model, otherwise it will fails should call after acquiring object id
                EventBus.TriggerEvent(new MenuFocusEvent(this.gameObject.name));
            }
		}

		void CreateGizmo()
		{
            Debug.Log("[ModelControl][CreateGizmo][Enter]");

            // Both Start and AttachModel call this; the guard keeps one gizmo per model.
            if (null == gizmoObject)
			{
                Debug.Log("[ModelControl][CreateGizmo] Instantiate gizmoPrefab");

                gizmoObject = GameObject.Instantiate(gizmoPrefab);
                gizmoManager = gizmoObject.GetComponent<GizmoManager>();
                // The back-link lets the gizmo reach this control, and the three drag events route
                // handle drags into this object's transform.
                gizmoManager.modelControl = this;
				gizmoManager.OnStartDrag += OnStartDrag;
				gizmoManager.OnDragging += OnDragging;
				gizmoManager.OnEndDrag += OnEndDrag;
				
				TransformControl[] tcArray = gizmoManager.GetComponentsInChildren<TransformControl>();
				foreach (TransformControl tc in tcArray)
				{
					tc.OnStartMove += OnStartMove;
					tc.OnEndMove += OnEndMove;
					
					// Each handle gets a context-menu trigger that targets this wrapper object,
					// not the model child.
					ModelContextMenuAvailable modelContextMenu = tc.gameObject.AddComponent<ModelContextMenuAvailable>();
					modelContextMenu.ModelObject = this.gameObject;
				}

				// The gizmo starts hidden; LateUpdate decides when it appears.
				SetGizmoActive(false);
			}

            Debug.Log("[ModelControl][CreateGizmo][Leave]");
        }
		
		void Update()
		{
			if(null != gizmoObject)
			{
				// In hidden mode the gizmo is forced visible while the model is highlighted. Once
				// the highlight ends, the gizmo is hidden and the rest of this frame is skipped,
				// including auto-rotate and the transform sync.
				if(true == isHideGizmo)
				{
					if (IsHighlight)
					{
						if (false == gizmoObject.activeSelf)
						{
							SetGizmoActive(true, true);
						}
					}
					else if (gizmoObject.activeSelf)
					{
						SetGizmoActive(false);
						return;
					}
				}

				// Recalculate Bounds if Min Max is different
				if (0 != Gizmo3DParamsSettings.Instance.gizmoSettings.minMaxScaleFactor)
                {
					// false keeps the measured objectBounds and only re-derives the gizmo box,
					// because its minimum, maximum and extend sizes change with eye distance every
					// frame.
					UpdateBounds(false);
					UpdateGizmoScale();
                }

				// After a space-mode switch the boxes are rebuilt in the new space and a visible
				// gizmo is realigned, which ends this frame's work.
				if(useWorldSpace != gizmoManager.isUseWorldSpace)
				{
					useWorldSpace = gizmoManager.isUseWorldSpace;
					UpdateBounds(true);

					if(gizmoObject.activeSelf)
					{
						gizmoManager.SetPositionAndRotation(this.transform.position, this.transform.rotation);
                        UpdateGizmoScale();
                        return;
					}
				}
                else if (isAnimatedModel)
                {
                    // Animated models can move child meshes every frame, so their box is
                    // remeasured every frame.
                    UpdateBounds(true);
                }

                // flip = if user is inside the box, reverse the outer arrow of scale(outer plane vs center sphere)
                if (gizmoObject.activeSelf && !gizmoManager.IsDragging)
                {
                    // The headset test uses a scaled copy of the gizmo box, and the eye position
                    // is moved into local space when the box is local. While the eye is inside,
                    // the handles are flipped. The test is skipped during a drag, so the flip
                    // state holds for the whole drag.
                    Bounds checkBounds = gizmoBounds;
                    checkBounds.extents *= Gizmo3DParamsSettings.Instance.gizmoSettings.boundsScaleFactorForHMDCheck;

                    bool isHmdInsideBounds = false;
                    if(false == useWorldSpace)
					{
                        isHmdInsideBounds = checkBounds.Contains(RootInvMatrix.MultiplyPoint(GetHMDCameraEyeTransform().position));
                    }
					else
					{
                        isHmdInsideBounds = checkBounds.Contains(GetHMDCameraEyeTransform().position);
                    }
                    gizmoManager.SetHandlesFlip(isHmdInsideBounds);
                }
            }

            if (autoRotate)
			{
                // When Always visible, this operation will be performed later in update
                // PreReq : Already initialized the gizmo
				bool isControlHideOrHover = false;
                // The model turns only when nobody is using its gizmo: always when gizmos are
                // hidden, when not hovered if the gizmo is always visible, and otherwise while the
                // gizmo is inactive.
                if (isHideGizmo)
                {
                    isControlHideOrHover = true;
                }
                else
                {
                    isControlHideOrHover = Gizmo3DParamsSettings.Instance.gizmoSettings.isAlwaysVisible ? (false == gizmoManager.IsHoverd) : (false == gizmoManager.isActiveAndEnabled);
                }

                if (isControlHideOrHover)
                {
                    // Degrees per second about local Y: 30 at 60 frames per second turns 0.5° per
                    // frame.
                    float angle = Gizmo3DParamsSettings.Instance.modelControlSettings.autoRotateSpeed * Time.deltaTime;
					transform.Rotate(new Vector3(0f, angle, 0f), Space.Self);
					if (Gizmo3DParamsSettings.Instance.gizmoSettings.isAlwaysVisible)
					{
						gizmoManager.SetPositionAndRotation(this.transform.position, this.transform.rotation);
					}
                }
			}

			// Unity sets hasChanged on any transform edit, including the rotation above and drags.
			// Clearing it at the end means the boxes, gizmo pose and scale event are refreshed
			// once per change, or every frame while auto-rotating.
			if (transform.hasChanged)
			{
				UpdateBounds(true);
				gizmoManager.SetPositionAndRotation(this.transform.position, this.transform.rotation);
                UpdateGizmoScale();

                // CurrentRatio reports this object's x scale.
                EventBus.TriggerEvent(new ModelScaleChangedEvent(this.gameObject, CurrentRatio));

                this.transform.hasChanged = false;
            }
        }

		// Issue : Need to always refresh gizmoManager.isHoverd when hide
        // Use of Update would cause GhostHand's IsHandClosedOnHandle not correct(always true), workaround : execute in the last update(using LateUpdate)
        void LateUpdate()
		{
            // In always-visible mode the gizmo stays active, and IsHoverd is recomputed from the
            // highlight or a hand on a handle. Otherwise the gizmo is active while highlighted or
            // while a hand still holds a handle, so it stays up if the pointer slips off mid-drag.
            // SetGizmoActive without force never re-shows a gizmo while isHideGizmo is set.
            if (null != gizmoManager)
			{
				if (Gizmo3DParamsSettings.Instance.gizmoSettings.isAlwaysVisible)
				{
					SetGizmoActive(true);
					bool isHoverd = IsHighlight;
					if (false == isHoverd)
						isHoverd = gizmoManager.IsHandCloseHandle;

					gizmoManager.IsHoverd = isHoverd;
				}
				else
				{
					if (false == IsHighlight)
					{
						SetGizmoActive(gizmoManager.IsHandCloseHandle);
					}
					else
					{
						SetGizmoActive(true);
					}
				}
			}
        }

		void SetGizmoActive(bool _isActive, bool forceActive = false)
		{
			if( null != gizmoObject)
			{
				// The gizmo appears only for the owner or a co-owner; when refused, an active
				// gizmo is hidden.
				if (_isActive && CanUseGizmo())
				{
					if ((false == gizmoObject.activeSelf && false == isHideGizmo) || true == forceActive)
					{
						// Before activation the gizmo is aligned and sized, so it never shows for
						// a frame at a stale pose.
						gizmoManager.SetPositionAndRotation(this.transform.position, this.transform.rotation);
						UpdateGizmoScale();
						
						gizmoObject.SetActive(true);
					}
				}
				else if (gizmoObject.activeSelf)
				{
					gizmoObject.SetActive(false);
				}
			}
		}

        #region Bounds
        private void UpdateGizmoScale()
        {
            // World-space boxes are already in world units, so a scale of 1 is used.
            float currentScale = (false == useWorldSpace) ? this.transform.localScale.x : 1.0f;
            // The diameter is twice the unextended half-width, times scale and extend percent:
            // half-width 0.6, scale 2 and percent 1.1 give 0.6 × 2 × 2 × 1.1 = 2.64.
            float diameter = GetGizmoBoundsWithoutExtendSize().extents.x * 2 * currentScale * gizmosExtendPercent;
			gizmoObject.transform.localScale = new Vector3(diameter, diameter, diameter);
		}

        public void setHighLightHand(Hand _hand, bool _isHighlight)
        {
            // Enter and exit fire only when that hand's state changes, so repeated calls with the
            // same value are silent. Hands other than LEFT and RIGHT are ignored, and two hands on
            // one model fire two enters.
            if (Hand.RIGHT == _hand)
            {
                // If not highlight to highlight
                if (!isRightHighlight && _isHighlight)
                {
                    if(null != OnModelHoverEnter)
					{
                        OnModelHoverEnter(_hand);
                    }
                }
                // If highlight to not highlight
                else if (isRightHighlight && !_isHighlight)
                {
                    if(null != OnModelHoverExit)
					{
                        OnModelHoverExit(_hand);
                    }
                }
                isRightHighlight = _isHighlight;
            }
			else if(Hand.LEFT == _hand)
            {
                // If not highlight to highlight
                if (!isLeftHighlight && _isHighlight)
                {
                    if(null != OnModelHoverEnter)
					{
                        OnModelHoverEnter(_hand);
                    }
                }
                // If highlight to not highlight
                else if (isLeftHighlight && !_isHighlight)
                {
                    if(null != OnModelHoverExit)
					{
                        OnModelHoverExit(_hand);
                    }
                }
                isLeftHighlight = _isHighlight;
            }
        }

        public bool IntersectRay(Ray _ray, ModelControl.BoundsType _type, out float _dist)
        {
            // The object box, and the gizmo box in local mode, are in local space, so the ray is
            // moved there first; Unity normalises the assigned direction.
            if ((ModelControl.BoundsType.Object == _type) || (false == useWorldSpace))
            {
                _ray.origin = RootInvMatrix.MultiplyPoint(_ray.origin);
                _ray.direction = RootInvMatrix.MultiplyVector(_ray.direction);
            }

            bool isHit = false;
            if (ModelControl.BoundsType.Object == _type)
			{
                isHit = objectBounds.IntersectRay(_ray, out _dist);
            }
			else
			{
                isHit = gizmoBounds.IntersectRay(_ray, out _dist);
            }

            if (isHit && ((ModelControl.BoundsType.Object == _type) || (false == useWorldSpace)))
            {
                // The hit distance comes back in local units and is converted with lossyScale.x: a
                // local hit at 1.5 on a model scaled 2 is 3 m.
                _dist = _dist * (this.transform.lossyScale.x);
            }

            return isHit;
        }

        public bool Contains(Vector3 _point, float _additiveExtend = 0.0f)
        {
            Bounds b = gizmoBounds;
            // The extra margin is given in world units and divided by the scale in local mode: 0.1
            // m at scale 2 adds 0.05 in local units.
            if (0f != _additiveExtend)
            {
				if(false == useWorldSpace)
				{
					_additiveExtend = _additiveExtend / this.transform.lossyScale.x;
				}
                b.extents += new Vector3(_additiveExtend, _additiveExtend, _additiveExtend);
			}

            if (false == useWorldSpace)
            {
				Vector3 localPoint = RootInvMatrix.MultiplyPoint(_point);
				return b.Contains(localPoint);
			}
            else
            {
                return b.Contains(_point);
            }
		}

        public float CurrentRatio => gameObject.transform.localScale.x;

		private void UpdateBounds(bool _reculateObjectBounds = true)
		{
			if (_reculateObjectBounds)
            {
                // Starting from an inverted infinite box makes the first Encapsulate set both
                // corners.
                objectBounds.SetMinMax(Vector3.positiveInfinity, Vector3.negativeInfinity);

                MeshFilter[] meshFilters = this.GetComponentsInChildren<MeshFilter>();

                if (0 != meshFilters.Length)
                {
                    foreach (MeshFilter mf in meshFilters)
                    {
                        // Each mesh's own box is turned into its 8 corners, which are mapped into
                        // this object's local space, so a rotated child still yields an
                        // axis-aligned box here.
                        Bounds b = mf.sharedMesh.bounds;
                        Matrix4x4 localToRootMatrix = RootInvMatrix * mf.transform.localToWorldMatrix;

                        Vector3 center = b.center;
                        Vector3 ext = b.extents;

                        b.SetMinMax(Vector3.positiveInfinity, Vector3.negativeInfinity);
                        Encapsulate(ref b, new Vector3(ext.x, -ext.y, -ext.z) + center, localToRootMatrix);
                        Encapsulate(ref b, new Vector3(ext.x, -ext.y, ext.z) + center, localToRootMatrix);
                        Encapsulate(ref b, new Vector3(-ext.x, -ext.y, ext.z) + center, localToRootMatrix);
                        Encapsulate(ref b, new Vector3(-ext.x, -ext.y, -ext.z) + center, localToRootMatrix);

                        Encapsulate(ref b, new Vector3(ext.x, ext.y, -ext.z) + center, localToRootMatrix);
                        Encapsulate(ref b, new Vector3(ext.x, ext.y, ext.z) + center, localToRootMatrix);
                        Encapsulate(ref b, new Vector3(-ext.x, ext.y, ext.z) + center, localToRootMatrix);
                        Encapsulate(ref b, new Vector3(-ext.x, ext.y, -ext.z) + center, localToRootMatrix);

                        objectBounds.Encapsulate(b.min);
                        objectBounds.Encapsulate(b.max);
                    }
                }
                else if (0 < GetComponentsInChildren<Renderer>().Length)
                {
                    // Without mesh filters, as with skinned meshes, the renderers' box from
                    // TriLib's helper is used, and its corners are mapped through RootInvMatrix.
                    Bounds r_b = TriLib.TransformExtensions.EncapsulateBounds(this.transform);
                    Matrix4x4 localToRootMatrix = RootInvMatrix;

                    Vector3 center = r_b.center;
                    Vector3 ext = r_b.extents;

                    r_b.SetMinMax(Vector3.positiveInfinity, Vector3.negativeInfinity);
                    Encapsulate(ref r_b, new Vector3(ext.x, -ext.y, -ext.z) + center, localToRootMatrix);
                    Encapsulate(ref r_b, new Vector3(ext.x, -ext.y, ext.z) + center, localToRootMatrix);
                    Encapsulate(ref r_b, new Vector3(-ext.x, -ext.y, ext.z) + center, localToRootMatrix);
                    Encapsulate(ref r_b, new Vector3(-ext.x, -ext.y, -ext.z) + center, localToRootMatrix);

                    Encapsulate(ref r_b, new Vector3(ext.x, ext.y, -ext.z) + center, localToRootMatrix);
                    Encapsulate(ref r_b, new Vector3(ext.x, ext.y, ext.z) + center, localToRootMatrix);
                    Encapsulate(ref r_b, new Vector3(-ext.x, ext.y, ext.z) + center, localToRootMatrix);
                    Encapsulate(ref r_b, new Vector3(-ext.x, ext.y, -ext.z) + center, localToRootMatrix);

                    objectBounds = r_b;
                }
                else
                {
                    // default box size = 1m3
                    objectBounds.SetMinMax(-Vector3.one * 0.5f, Vector3.one * 0.5f);
                }
            }

			if(false == useWorldSpace)
			{
                // Local mode builds a cube from the longest half-extent times the percent, then
                // clamps it. Extents (0.2, 0.5, 0.3) with percent 1.2 give 0.6. At scale 2 that is
                // 1.2 in world units, above a maximum size of 2 (half 1), so it becomes 0.5 local.
                // An extend of 0.05 then adds 0.025, for 0.525.
                float longestEdge = getLongestEdge(objectBounds);
                gizmoBounds.center = objectBounds.center;
				gizmoBounds.extents = new Vector3(longestEdge, longestEdge, longestEdge);
				gizmoBounds.extents = gizmoBounds.extents * gizmosExtendPercent;
				
				// Extra for Minimum Bounds Size
				float final_minSize = this.MinimumGizmosBoundsSize/2f;
				// The limits are compared in world units (local extent times x scale) but written
				// back in local units.
				if(gizmoBounds.extents.x * this.transform.localScale.x < final_minSize)
				{
                    final_minSize = final_minSize / this.transform.localScale.x;
					gizmoBounds.extents = new Vector3( final_minSize, final_minSize, final_minSize );
				}

                // Extra for Maximum Bounds Size
                float final_maxSize = this.MaximumGizmosBoundsSize / 2f;
                if (gizmoBounds.extents.x * this.transform.localScale.x > final_maxSize)
                {
                    final_maxSize = final_maxSize / this.transform.localScale.x;
                    gizmoBounds.extents = new Vector3(final_maxSize, final_maxSize, final_maxSize);
                }

                // Extra for Bounds Extend Size
                float finalExtent = (this.BoundsExtendSize) / this.transform.localScale.x;
                // The extend is added after clamping, so it always enlarges the box by the same
                // world margin.
                gizmoBounds.extents += new Vector3(finalExtent, finalExtent, finalExtent);

            }
            else
			{
				// World mode takes the object box's 8 corners as ± extents about this object's
				// origin, maps them to world space and encloses them, then makes the result a cube
				// using the longest half-extent.
				if (_reculateObjectBounds)
				{
					gizmoBounds.SetMinMax(Vector3.positiveInfinity, Vector3.negativeInfinity);

					Vector3 ext = objectBounds.extents;
					Encapsulate(ref gizmoBounds, new Vector3( ext.x, -ext.y, -ext.z), this.transform.localToWorldMatrix);
					Encapsulate(ref gizmoBounds, new Vector3( ext.x, -ext.y,  ext.z), this.transform.localToWorldMatrix);
					Encapsulate(ref gizmoBounds, new Vector3(-ext.x, -ext.y,  ext.z), this.transform.localToWorldMatrix);
					Encapsulate(ref gizmoBounds, new Vector3(-ext.x, -ext.y, -ext.z), this.transform.localToWorldMatrix);
					Encapsulate(ref gizmoBounds, new Vector3( ext.x,  ext.y, -ext.z), this.transform.localToWorldMatrix);
					Encapsulate(ref gizmoBounds, new Vector3( ext.x,  ext.y,  ext.z), this.transform.localToWorldMatrix);
					Encapsulate(ref gizmoBounds, new Vector3(-ext.x,  ext.y,  ext.z), this.transform.localToWorldMatrix);
					Encapsulate(ref gizmoBounds, new Vector3(-ext.x,  ext.y, -ext.z), this.transform.localToWorldMatrix);

                    float longestEdge = getLongestEdge(gizmoBounds);
                    gizmoBounds.center = gizmoBounds.center;
                    gizmoBounds.extents = new Vector3(longestEdge, longestEdge, longestEdge);
                    gizmoBounds.extents = gizmoBounds.extents * gizmosExtendPercent;
                }

                // Extra for Minimum Bounds Size
                float final_minSize = this.MinimumGizmosBoundsSize / 2f;
                // World boxes are already in world units, so the limits apply directly. Without
                // re-measuring, only these limits and the extend are applied to the box kept from
                // before.
                if (gizmoBounds.extents.x < final_minSize)
                {
                    gizmoBounds.extents = new Vector3(final_minSize, final_minSize, final_minSize);
                }

                // Extra for Maximum Bounds Size
                float final_maxSize = this.MaximumGizmosBoundsSize / 2f;
                if (gizmoBounds.extents.x > final_maxSize)
                {
                    gizmoBounds.extents = new Vector3(final_maxSize, final_maxSize, final_maxSize);
                }

                // Extra for Bounds Extend Size
                float finalExtent = this.BoundsExtendSize;
                gizmoBounds.extents += new Vector3(finalExtent, finalExtent, finalExtent);
            }
        }

        private Bounds GetGizmoBoundsWithoutExtendSize()
        {
			// Removes the extend at the current eye distance, so it matches what UpdateBounds
			// added only while that distance is unchanged.
			Bounds boundsWithoutExtend = gizmoBounds;
			float amountOfExtendSuze = this.BoundsExtendSize;
            float finalOfExtentSize = amountOfExtendSuze;
            if (false == useWorldSpace)
			{
                finalOfExtentSize = amountOfExtendSuze / this.transform.localScale.x;
            }

            boundsWithoutExtend.extents -= new Vector3(finalOfExtentSize, finalOfExtentSize, finalOfExtentSize);

            return boundsWithoutExtend;
		}

        /// <summary>
        /// Returns the largest of the three half-extents.
        /// </summary>
        private float getLongestEdge(Bounds _bounds)
        {
            float longestEdge = _bounds.extents.x;

            longestEdge = (_bounds.extents.y > longestEdge) ? _bounds.extents.y : longestEdge;
            longestEdge = (_bounds.extents.z > longestEdge) ? _bounds.extents.z : longestEdge;
            return longestEdge;

        }

        private void Encapsulate(ref Bounds _bounds, Vector3 _ptInLocal, Matrix4x4 _mat)
        {
            // Maps one corner through the given matrix before adding it to the box.
            _ptInLocal = _mat.MultiplyPoint(_ptInLocal);
            _bounds.Encapsulate(_ptInLocal);
        }

        public void OnDrawGizmos()
        {
            // Outside play mode the boxes are measured here so they appear in the editor. The
            // object box is drawn in local space, the gizmo box in world space when useWorldSpace
            // is set, and the gizmo box is yellow while highlighted.
            if (false == Application.isPlaying)
                UpdateBounds(true);

            Gizmos.matrix = this.transform.localToWorldMatrix;
            Gizmos.color = new Color(0f, 0f, 0f, 0.45f);
            Gizmos.DrawWireCube(objectBounds.center, objectBounds.extents * 2);

            if (true == useWorldSpace)
            {
                Gizmos.matrix = Matrix4x4.identity;
            }
            Gizmos.color = (IsHighlight) ? Color.yellow : Color.blue;
            Gizmos.DrawWireCube(gizmoBounds.center, gizmoBounds.extents * 2);
            Gizmos.matrix = Matrix4x4.identity;
        }
        #endregion

        private void OnStartMove(TransformControl _tc)
        {
        }

        private void OnEndMove(TransformControl _tc)
        {
			// A scale handle changes the model's size, so animators are rebound and the boxes and
			// gizmo are remeasured. In world space, moves and turns also change the axis-aligned
			// box, so it is rebuilt and the gizmo realigned.
			if(_tc is ScalePoint)
			{
				Animator[] animator_array = this.gameObject.GetComponentsInChildren<Animator>();
				foreach( Animator animator in animator_array)
				{
					animator.Rebind();
				}
				
				UpdateBounds(true);
                UpdateGizmoScale();
            }
			else if (true == useWorldSpace)
			{
				UpdateBounds(true);
                UpdateGizmoScale();
                gizmoManager.SetPositionAndRotation(this.transform.position, this.transform.rotation);
            }
        }

        private void OnStartDrag(GizmoManager _gm)
        {
            // Broadcasts that this model is being manipulated.
            EventBus.TriggerEvent(new StartModelInteractionEvent(this.gameObject));
        }

        private void OnEndDrag(GizmoManager _gm)
        {
            // Applies the last pose before announcing the stop and sending the transform with the
            // co-owner ids, so other users receive the final values.
            OnDragging(_gm);
            EventBus.TriggerEvent(new StopModelInteractionEvent(this.gameObject));

            // Update model transform data
            VRMeetingMultiplayerManager.instance.Update3DModelTransform(objectId, this.transform.position, this.transform.rotation, this.transform.localScale, modelCoOwnerData.coOwnerIds);
		}

		private void OnDragging(GizmoManager _gm)
        {
            this.transform.position = _gm.ObjectPosition;
			this.transform.rotation = _gm.ObjectRotation;
			// Scale is uniform, and the scale event is raised only when the x scale actually
			// changed.
			if (this.transform.localScale.x != _gm.ObjectScale)
			{
				float scale = _gm.ObjectScale;
				this.transform.localScale = new Vector3(scale, scale, scale);

                EventBus.TriggerEvent(new ModelScaleChangedEvent(this.gameObject, gizmoManager.objectScale));
            }
		}

		public void SetScale(float _scale)
		{
			// The gizmo is hidden first; SetGizmoActive resizes it when it next appears.
			SetGizmoActive(false);

			if (null != gizmoManager)
			{
				gizmoManager.objectScale = _scale;
			}
			this.transform.localScale = new Vector3(_scale, _scale, _scale);
			UpdateBounds(true);

            EventBus.TriggerEvent(new ModelScaleChangedEvent(this.gameObject, _scale));
        }

        public void ResetTransform()
        {
            // Restores the pose saved by RecordResetInfo, hides the gizmo, and brings the gizmo's
            // scale and the boxes in line with it.
            SetGizmoActive(false);

            this.transform.position = resetInfo.position;
            this.transform.rotation = resetInfo.rotation;
            this.transform.localScale = resetInfo.scale;
            gizmoManager.objectScale = this.transform.localScale.x;
            UpdateBounds(true);

            EventBus.TriggerEvent(new ModelScaleChangedEvent(this.gameObject, gizmoManager.objectScale));
        }

        public void SetAutoRotate(bool _enable)
		{
			this.autoRotate = _enable;
		}
        #region Authority
        /// <summary>
        /// Returns true unless user data is present and the owner id differs, so before the local
        /// user is known every model counts as the user's own.
        /// </summary>
        public bool IsMyOwnModel()
        {
            // Because the owner id of the model upon joining the room may be incorrectly set, this situation needs to be taken into account
            if ((null != VRMeetingDataManager.instance) && (null != VRMeetingDataManager.instance.UsersData.Me) &&
                !System.String.Equals(modelControlOwner, VRMeetingDataManager.instance.UsersData.Me.Profile.Id))
            {
                return false;
            }

            return true;
        }

        public bool IsCoOwner()
        {
            // True only when user data and co-owner data exist and the local id is in the co-owner
            // list.
            return (null != VRMeetingDataManager.instance) &&
                (VRMeetingDataManager.instance.UsersData.Me != null) &&
                (modelCoOwnerData != null) &&
                (modelCoOwnerData.HasCoOwnerId(VRMeetingDataManager.instance.UsersData.Me.Profile.Id));
        }

        public bool IsCoOwnRequestingUser()
        {
            // True when the recorded requesting user is the local user.
            return (null != VRMeetingDataManager.instance) && (VRMeetingDataManager.instance.UsersData.Me != null) &&
                   (modelCoOwnerData != null) && modelCoOwnerData.requestingUser.Equals(VRMeetingDataManager.instance.UsersData.Me.Profile.Id);
        }

        // Determine whether can use gizmo, Considering joint ownership but only me can see ContextMenu
        public bool CanUseGizmo()
		{
            // The owner or a co-owner may use the gizmo; with no user data yet, use is allowed.
            if ((null != VRMeetingDataManager.instance) && (null != VRMeetingDataManager.instance.UsersData.Me))
            {
                bool isAuthority = System.String.Equals(modelControlOwner, VRMeetingDataManager.instance.UsersData.Me.Profile.Id);
                bool isCoOwner = IsCoOwner();

                return isAuthority || isCoOwner;
            }
            return true;
        }
        #endregion

        private Transform GetHMDCameraEyeTransform()
        {
            // Requires VRSystem and its headset objects to exist. Used for distance scaling and
            // the inside-box test.
            return VRSystem.instance.HmdManager.CameraEyeObj.transform;
        }

        public bool IsTransparentMode()
        {
            // True when any child outline controller is in transparent mode.
            ModelOutlineController[] modelOutlineControllers = this.gameObject.GetComponentsInChildren<ModelOutlineController>();
            foreach(ModelOutlineController mod in modelOutlineControllers)
            {
                if (mod.IsTransparentMode)
                    return true;
            }
            return false;
        }

        // Request Control
        public void SendRequestControlMessage()
        {
            // Marks the local user as requesting before messaging the owner, so the local state
            // shows the request at once.
            System.String myId = VRMeetingDataManager.instance.UsersData.Me.Profile.Id;
            this.modelCoOwnerData.requestingUser = myId;

            VRMeetingMultiplayerManager.instance.Send3DModelRequestControlContentWindowMessage(this.ObjectId, this.modelControlOwner, myId);
        }

        public void CancelRequestControl()
        {
            Debug.Log("[ModelControl][CancelRequestControl][Enter]");
            
            // Clears the request locally and raises a status event; no message is sent.
            this.modelCoOwnerData.requestingUser = string.Empty;
            EventBus.TriggerEvent(new ModelRequestControlStatusChangedEvent(this.ObjectId));

            Debug.Log("[ModelControl][CancelRequestControl][Leave]");
        }

        public virtual void SendUnrequestControlMessage()
        {
            // Want to cancel the request, sometime the user press the unrequest control, but the contentwindow shown before, need to write back
            System.String myId = VRMeetingDataManager.instance.UsersData.Me.Profile.Id;

            // Sends an unrequest message to the owner; requestingUser is not changed here.
            Debug.Log("[ModelControl][SendUnrequestControlMessage] model id : " + this.ObjectId + ", owner : " + modelControlOwner + ", requester id : " + myId);

            VRMeetingMultiplayerManager.instance.Send3DModelUnrequestControlMessage(this.ObjectId, this.modelControlOwner, myId);

            Debug.Log("[ModelControl][SendUnrequestControlMessage][Leave]");
        }

        public void UpdateCoOwnerDataToServer(CallbackDefs.StringDelegate inCb, CallbackDefs.StringDelegate inErrCb)
        {
            Debug.Log("[ModelControl][UpdateCoOwner][Enter]");

            // Sends the owner, the co-owner list and the current pose; both outcomes are logged
            // and passed to the optional callbacks.
            VRMeetingMultiplayerManager.instance.UpdateCoOwnerDataToServer(this.ObjectId, modelControlOwner, modelCoOwnerData.coOwnerIds, this.transform.position, this.transform.rotation, this.transform.localScale, (string inStr) =>
            {
                Debug.Log("[ModelControl][UpdateCoOwner][Result] modelId : " + this.ObjectId + ", Owner : " + modelControlOwner + ", reason :" + inStr);
                if (null != inCb)
                {
                    inCb(inStr);
                }
            }, (string inErr) =>
            {
                Debug.LogError("[ModelControl][UpdateCoOwner] Send web request error : " + inErr);
                if (null != inErrCb)
                {
                    inErrCb(inErr);
                }
            });

            Debug.Log("[ModelControl][UpdateCoOwner][Leave]");
        }

        public void RemoveCoOwner(System.String inCoOwnerId, CallbackDefs.StringDelegate inCb, CallbackDefs.StringDelegate inErrCb)
        {
            Debug.Log("[ModelControl][RemoveCoOwner][Enter] inCoOwnerId : " + inCoOwnerId);

            // The local list changes first, then the sync manager and listeners are told, then the
            // server is updated; the local state does not wait for the server's answer.
            this.modelCoOwnerData.RemoveCoOwnerId(inCoOwnerId);

            VRMeetingMultiplayerTransformSyncManager.instance.UpdateCoOwner(this.ObjectId.ToString(), modelCoOwnerData.IsCoOwnerEmpty());
            EventBus.TriggerEvent(new ModelRequestControlStatusChangedEvent(this.ObjectId));

            VRMeetingMultiplayerManager.instance.UpdateCoOwnerDataToServer(this.ObjectId, modelControlOwner, this.modelCoOwnerData.coOwnerIds, this.transform.position, this.transform.rotation, this.transform.localScale, (inStr) =>
            {
                Debug.Log("[ModelControl][RemoveCoOwner][Result] modelId : " + this.ObjectId + ", Owner : " + modelControlOwner + ", requesterId : " + inCoOwnerId + ", reason :" + inStr);
                if (null != inCb)
                {
                    inCb(inStr);
                }
            }, (inErr) =>
            {
                Debug.LogError("[ModelControl][RemoveCoOwner] Send web request error : " + inErr);
                if (null != inErrCb)
                {
                    inErrCb(inErr);
                }
            });

            Debug.Log("[ModelControl][RemoveCoOwner][Leave]");
        }

        /// <summary>
        /// Both windows are created on first show and destroyed in OnDestroy.
        /// </summary>
        private WaitingRequest3DModelControlUiController waitingRequestControllerUi = null;
		private Request3DModelControlUiController requestControlUi = null;
        public void ShowWaitingRequestControlUi(bool inShow)
        {
            Debug.Log("[ModelControl][ShowWaitingRequestControlUi][Enter] inShow : " + inShow);

            // Hiding before the window exists does nothing; the window is created only when first
            // shown.
            if (true == inShow && null == waitingRequestControllerUi)
            {
                GameObject pdsWaitingRequestWindowControlUiController = GameObject.Instantiate(VRMeetingPrefabManager.instance.InMeetingPrefab.MenuPrefabsCategory.waitingRequest3DModelControlUiPrefab, Vector3.zero, Quaternion.identity);
                if (null != pdsWaitingRequestWindowControlUiController)
                {
                    waitingRequestControllerUi = pdsWaitingRequestWindowControlUiController.GetComponent<WaitingRequest3DModelControlUiController>();
                    waitingRequestControllerUi.initialize(this);
                }
                else
                {
                    Debug.LogError("[ModelControl][ShowWaitingRequestControlUi] Create PDSWaitingRequestWindowControlUiController UI failed");
                }
            }

            if (null != waitingRequestControllerUi)
            {
                waitingRequestControllerUi.Show(inShow);
            }

            Debug.Log("[ModelControl][ShowWaitingRequestControlUi][Leave]");
        }

        public virtual bool IsShowingWaitingRequestControlUi()
        {
            Debug.Log("[ModelControl][IsShowingWaitingRequestControlUi][Enter]");

            if(null != waitingRequestControllerUi)
            {
                Debug.Log("[ModelControl][IsShowingWaitingRequestControlUi][Leave] showing : " + waitingRequestControllerUi.gameObject.activeSelf);
                return waitingRequestControllerUi.gameObject.activeSelf;
            }

            Debug.Log("[ModelControl][IsShowingWaitingRequestControlUi][Enter] showing : false");
            return false;
        }

        public virtual void ShowSomeoneRequestControlUi(bool inShow, System.String inRequesterId)
        {
            Debug.Log("[ModelControl][ShowSomeoneRequestControlUi][Enter] inShow : " + inShow + ", inRequesterId : " + inRequesterId);

            if (true == inShow && null == requestControlUi)
            {
                GameObject pdsRequestPermissionControlUi = GameObject.Instantiate(VRMeetingPrefabManager.instance.MenuPrefabsCategory.request3DModelControlUiPrefab, Vector3.zero, Quaternion.identity);
                if (null != pdsRequestPermissionControlUi)
                {
                    requestControlUi = pdsRequestPermissionControlUi.GetComponent<Request3DModelControlUiController>();
                    requestControlUi.initialize(this);
                }
                else
                {
                    Debug.LogError("[ModelControl][ShowSomeoneRequestControlUi] Create Request3DModelControlUiController UI failed");
                }
            }

            if (null != requestControlUi)
            {
                // The requester id is passed even when hiding.
                requestControlUi.SetRequesterIdAndShowInfo(inRequesterId);
                requestControlUi.Show(inShow);
            }

            Debug.Log("[ModelControl][ShowSomeoneRequestControlUi][Leave]");
        }

        public virtual bool IsRequestControlUiShowing()
        {
            return (null != requestControlUi) && requestControlUi.gameObject.activeSelf;
        }

        public void ForceRejectRequestPermissionControl()
        {
            Debug.Log("[ModelControl][ForceRejectRequestPermissionControl][Enter]");

            // Acts as a press of the reject button, and only while the window is showing.
            if (null != requestControlUi && requestControlUi.gameObject.activeSelf)
            {
                requestControlUi.OnRejectBtnClick();
            }

            Debug.Log("[ModelControl][ForceRejectRequestPermissionControl][Leave]");
        }

        public void ForceRemoveCoOwners()
        {            
            // Skips the server call when there are no co-owners; otherwise it clears the list and
            // runs UpdateCoOwner without callbacks.
            if(false == this.modelCoOwnerData.IsCoOwnerEmpty())
            {
                this.modelCoOwnerData.coOwnerIds= string.Empty;

                UpdateCoOwner(null, null);
            }
        }

        // Must update data to server because local only record the coOwner, when others try to retrieve the coOwner, can not fetch the joint owner data, which cause other user not receive the message
        private void UpdateCoOwner(CallbackDefs.StringDelegate inCb, CallbackDefs.StringDelegate inErrCb)
        {
            // Tells the sync manager whether any co-owners remain, sends the list and pose to the
            // server, then announces the status change.
            VRMeetingMultiplayerTransformSyncManager.instance.UpdateCoOwner(this.ObjectId.ToString(), modelCoOwnerData.IsCoOwnerEmpty());
            UpdateCoOwnerDataToServer(inCb, inErrCb);

            EventBus.TriggerEvent(new ModelRequestControlStatusChangedEvent(this.ObjectId));
        }
    }
}
