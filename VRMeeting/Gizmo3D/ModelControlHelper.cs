/*
 * Applies model interaction requests from the event bus to the ModelControl component on each
 * event's target object: reset, scale, auto-rotate, world-space gizmo mode, gizmo hiding, grid
 * snapping, idle-timer lock, and register/unregister. Reset and scale also send the new position,
 * rotation and local scale to VRMeetingMultiplayerTransformSyncManager when an instance exists.
 * Each frame while at least one ModelControl is listed, it also equips each controller and
 * hand-tracking laser pointer once, with a reticle, an ObjectSelector and a LaserPointerControl.
 * The event subscriptions are added in OnEnable and removed in OnDisable, so the handlers run only
 * while the component is enabled.
 */
using UnityEngine;
using CommonComponent;
using VRMeeting.Multiplayer;
using VRMeeting.Events;
using VRMeeting.Events.ModelInteraction;
using CommonComponent.HandTracking;
using VRMeeting.Events.Gizmo3D;

namespace VRMeeting.Gizmo3D
{
    public class ModelControlHelper : MonoBehaviour
    {
        public GameObject modelControlPrefab;

        /// <summary>
        /// Instantiated once per pointer under that pointer's LaserPointer child. It must have a
        /// LaserPointerReticle component and a MeshRenderer in its hierarchy, because both setup
        /// methods use these results without checking them for null.
        /// </summary>
        [SerializeField]
        private GameObject laserPointerReticlePrefab;

        /// <summary>
        /// A non-null value means that controller's pointer has already been set up, which is how
        /// Update avoids setting up the same hand twice.
        /// </summary>
        ILaserPointer leftLaserPointer, rightLaserPointer;
        /// <summary>
        /// Kept apart from the controller pointers, so one hand can end up with both a configured
        /// controller pointer and a configured hand ray.
        /// </summary>
        IHandLaserPointer leftHandLaserPointer, rightHandLaserPointer;

        #region Unity override methods
        // Start is called before the first frame update
        void Start()
        {
        }
        /// <summary>
        /// Each type subscribed here is unsubscribed in OnDisable with the same method group. The
        /// two lists must stay matched so that no handler outlives the enabled period.
        /// </summary>
        private void OnEnable()
        {
            EventBus.StartListeningEvent<RegisterGeneralModelInteractionEvent>(OnRegisterEvent);
            EventBus.StartListeningEvent<UnregisterGeneralModelInteractionEvent>(OnUnregisterEvent);
            EventBus.StartListeningEvent<ResetModelEvent>(OnResetEvent);
            EventBus.StartListeningEvent<ScaleModelEvent>(OnScaleModelEvent);
            EventBus.StartListeningEvent<SetModelAutoRotateEvent>(OnSetModelAutoRotateEvent);
            EventBus.StartListeningEvent<SetWorldSpaceModeEvent>(OnSetWorldSpaceModeEvent);
            EventBus.StartListeningEvent<SetGizmoHiddenEvent>(OnSetGizmoHiddenEvent);
            EventBus.StartListeningEvent<SetSnapEnabledEvent>(OnSetSnapEnabledEvent);
            EventBus.StartListeningEvent<LockInteractionIdleTimerEvent>(OnIdleTimerLockEvent);
        }
        private void OnDisable()
        {
            EventBus.StopListeningEvent<RegisterGeneralModelInteractionEvent>(OnRegisterEvent);
            EventBus.StopListeningEvent<UnregisterGeneralModelInteractionEvent>(OnUnregisterEvent);
            EventBus.StopListeningEvent<ResetModelEvent>(OnResetEvent);
            EventBus.StopListeningEvent<ScaleModelEvent>(OnScaleModelEvent);
            EventBus.StopListeningEvent<SetModelAutoRotateEvent>(OnSetModelAutoRotateEvent);
            EventBus.StopListeningEvent<SetWorldSpaceModeEvent>(OnSetWorldSpaceModeEvent);
            EventBus.StopListeningEvent<SetGizmoHiddenEvent>(OnSetGizmoHiddenEvent);
            EventBus.StopListeningEvent<SetSnapEnabledEvent>(OnSetSnapEnabledEvent);
            EventBus.StopListeningEvent<LockInteractionIdleTimerEvent>(OnIdleTimerLockEvent);
        }

        // Update is called once per frame
        void Update()
        {
            // Pointer setup waits until at least one ModelControl exists and VRSystem has an
            // instance. Unfilled slots are checked again on every frame, so pointers that appear
            // later are still picked up.
            if (ModelControl.modelControls.Count > 0 && null != VRSystem.instance)
            {
                // The cache is assigned only when the controller reports a pointer, so a missing
                // pointer simply leaves the slot empty until a later frame.
                if (null == leftLaserPointer && null != VRSystem.instance.LeftControllerManager.Pointer)
                {
                    leftLaserPointer = VRSystem.instance.LeftControllerManager.Pointer;
                    SetupControllerManager(leftLaserPointer, Hand.LEFT);
                }
                if (null == rightLaserPointer && null != VRSystem.instance.RightControllerManager.Pointer)
                {
                    rightLaserPointer = VRSystem.instance.RightControllerManager.Pointer;
                    SetupControllerManager(rightLaserPointer, Hand.RIGHT);
                }

                // A hand ray is set up only while that hand is detected and its laser pointer is
                // enabled. Unlike VRSystem, HandTrackingSystem.instance is not null-checked here.
                if (null == leftHandLaserPointer && HandTrackingSystem.instance.LeftHandManager.IsHandDetected && HandTrackingSystem.instance.LeftHandManager.IsLaserPointerEnabled)
                {
                    // The pointer is looked up by interface on the hand ray object. The result is
                    // cached even if it is null, and it is then passed straight to
                    // SetupHandManager.
                    leftHandLaserPointer = HandTrackingSystem.instance.LeftHandManager.HandRayObj.GetComponent<IHandLaserPointer>();
                    SetupHandManager(leftHandLaserPointer, Hand.LEFT);
                }
                if (null == rightHandLaserPointer && HandTrackingSystem.instance.RightHandManager.IsHandDetected && HandTrackingSystem.instance.RightHandManager.IsLaserPointerEnabled)
                {
                    rightHandLaserPointer = HandTrackingSystem.instance.RightHandManager.HandRayObj.GetComponent<IHandLaserPointer>();
                    SetupHandManager(rightHandLaserPointer, Hand.RIGHT);
                }
            }
        }
        #endregion
        /// <summary>
        /// The pointer must have a child named LaserPointer, and that child's first child must hold
        /// the beam's MeshRenderer. The reticle is parented under the beam so that it follows it.
        /// Existing ObjectSelector and LaserPointerControl components are reused, so repeated calls
        /// add no duplicate components, but every call instantiates another reticle.
        /// </summary>
        private void SetupControllerManager(ILaserPointer _pointer, Hand _hand)
        {
            GameObject laserObj = _pointer.transform.Find("LaserPointer").gameObject;
            GameObject laserPointerReticle = Instantiate(laserPointerReticlePrefab, laserObj.transform);
            LaserPointerReticle reticleScript = laserPointerReticle.GetComponent<LaserPointerReticle>();

            reticleScript.hand = _hand;

            ObjectSelector objSelector = _pointer.gameObject.GetComponent<ObjectSelector>();
            if (null == objSelector)
            {
                objSelector = _pointer.gameObject.AddComponent<ObjectSelector>();
            }
            // The pointer's own transform becomes the selection origin, and it is set before
            // Initialize receives the hand.
            objSelector.handTransform = _pointer.transform;
            objSelector.Initialize(_hand);

            LaserPointerControl reticleControler = _pointer.gameObject.GetComponent<LaserPointerControl>();
            if (null == reticleControler)
            {
                reticleControler = _pointer.gameObject.AddComponent<LaserPointerControl>();
            }
            reticleControler.HandTransform = _pointer.transform;
            // GetChild(0) throws if LaserPointer has no children. GetComponentInChildren also
            // checks that first child itself, not only its descendants.
            reticleControler.laserPointerRenderer = laserObj.transform.GetChild(0).GetComponentInChildren<MeshRenderer>();
            // This is the renderer from the reticle instantiated above, so the control drives that
            // new copy and not the prefab.
            reticleControler.reticleRenderer = reticleScript.gameObject.GetComponentInChildren<MeshRenderer>();
            reticleControler.hand = _hand;
        }
        /// <summary>
        /// Performs the same steps as SetupControllerManager for hand-tracking rays. Changes to one
        /// usually need to be made in the other too, so controller and hand pointers stay
        /// configured alike.
        /// </summary>
        private void SetupHandManager(IHandLaserPointer _pointer, Hand _hand)
        {
            GameObject laserObj = _pointer.transform.Find("LaserPointer").gameObject;

            GameObject laserPointerReticle = Instantiate(laserPointerReticlePrefab, laserObj.transform);
            LaserPointerReticle reticleScript = laserPointerReticle.GetComponent<LaserPointerReticle>();
            reticleScript.hand = _hand;

            ObjectSelector objSelector = _pointer.gameObject.GetComponent<ObjectSelector>();
            if (null == objSelector)
            {
                objSelector = _pointer.gameObject.AddComponent<ObjectSelector>();
            }
            objSelector.handTransform = _pointer.transform;
            objSelector.Initialize(_hand);

            LaserPointerControl reticleControler = _pointer.gameObject.GetComponent<LaserPointerControl>();
            if (null == reticleControler)
            {
                reticleControler = _pointer.gameObject.AddComponent<LaserPointerControl>();
            }
            reticleControler.HandTransform = _pointer.transform;
            reticleControler.laserPointerRenderer = laserObj.transform.GetChild(0).GetComponentInChildren<MeshRenderer>();
            reticleControler.reticleRenderer = reticleScript.gameObject.GetComponentInChildren<MeshRenderer>();
            reticleControler.hand = _hand;
        }

        #region Handle Event
        /// <summary>
        /// The handlers in this region only unpack event fields and forward them. Any return value
        /// from the implementation methods is discarded.
        /// </summary>
        private void OnIdleTimerLockEvent(LockInteractionIdleTimerEvent lockEvent)
        {
            LockInteractionTimer(lockEvent.targetObject, lockEvent.lockTimer);
        }
        /// <summary>
        /// The single-object overload derives the registration id from the target's instance ID.
        /// </summary>
        private void OnRegisterEvent(RegisterGeneralModelInteractionEvent registerEvent)
        {
            RegisterGeneralInteraction(registerEvent.targetObject, registerEvent.isOriginalModel, registerEvent.scaleFactor);
        }

        private void OnUnregisterEvent(UnregisterGeneralModelInteractionEvent unregisterEvent)
        {
            UnregisterGeneralInteraction(unregisterEvent.instanceId);
        }

        private void OnResetEvent(ResetModelEvent resetEvent)
        {
            Reset(resetEvent);
        }

        private void OnScaleModelEvent(ScaleModelEvent scaleModelEvent)
        {
            ScaleModel(scaleModelEvent);
        }

        private void OnSetModelAutoRotateEvent(SetModelAutoRotateEvent setModelAutoRotateEvent)
        {
            SetModelAutoRotate(setModelAutoRotateEvent);
        }
        private void OnSetWorldSpaceModeEvent(SetWorldSpaceModeEvent setWorldSpaceModeEvent)
        {
            SetWorldSpaceMode(setWorldSpaceModeEvent);
        }
        private void OnSetGizmoHiddenEvent(SetGizmoHiddenEvent setGizmoHiddenEvent)
        {
            SetGizmoHidden(setGizmoHiddenEvent);
        }
        private void OnSetSnapEnabledEvent(SetSnapEnabledEvent setSnapEnabledEvent)
        {
            SetSnapEnabled(setSnapEnabledEvent);
        }
        #endregion

        #region Event Implementation
        /// <summary>
        /// ResetTransform runs before the transform is sent, so peers receive the values after the
        /// reset. A null target is logged and returns false with nothing sent.
        /// </summary>
        private bool Reset(ResetModelEvent resetEvent)
        {
            GameObject targetObject = resetEvent.targetObject;
            if (targetObject == null)
            {
                Debug.LogError("[ModelControlHelper::Reset] targetObject is null, abort...");
                return false;
            }
            ModelControl mc = targetObject.GetComponent<ModelControl>();
            mc.ResetTransform();
            SendObjectTransform(targetObject.transform, mc.ObjectId);

            return true;
        }
        /// <summary>
        /// The scale is applied through ModelControl first, and the resulting transform is then
        /// broadcast the same way as in Reset.
        /// </summary>
        private bool ScaleModel(ScaleModelEvent scaleModelEvent)
        {
            GameObject targetObject = scaleModelEvent.targetObject;
            if (targetObject == null)
            {
                Debug.LogError("[ModelControlHelper::ScaleModel] targetObject is null, abort...");
                return false;
            }
            ModelControl mc = targetObject.GetComponent<ModelControl>();
            mc.SetScale(scaleModelEvent.scale);
            SendObjectTransform(targetObject.transform, mc.ObjectId);

            return true;
        }
        /// <summary>
        /// If no sync manager exists, the change stays local and nothing is logged. The long object
        /// id is sent as its decimal string. TransformData pairs world position and rotation with
        /// local scale, not world scale.
        /// </summary>
        private void SendObjectTransform(Transform objTransform, long objectId)
        {
            if (null != VRMeetingMultiplayerTransformSyncManager.instance)
            {
                VRMeetingMultiplayerTransformSyncManager.instance.SendObjectTransform(objectId.ToString(), new TransformData(objTransform.position, objTransform.rotation, objTransform.localScale));
            }
        }

        /// <summary>
        /// Besides the null target, this method also rejects an object without a ModelControl,
        /// logging an error and returning false before logging the requested state.
        /// </summary>
        private bool SetModelAutoRotate(SetModelAutoRotateEvent setModelAutoRotateEvent)
        {
            GameObject targetObject = setModelAutoRotateEvent.targetObject;
            if (targetObject == null)
            {
                Debug.LogError("[ModelControlHelper::SetModelAutoRotate] targetObject is null, abort...");
                return false;
            }
            ModelControl mc = targetObject.GetComponent<ModelControl>();
            if (null == mc)
            {
                Debug.LogError("[ModelControlHelper::SetModelAutoRotate] ModelControl is null, abort...");
                return false;
            }
            Debug.Log("[ModelControlHelper::SetModelAutoRotate]  targetObject: " + targetObject.name + " isAutoRotating: " + setModelAutoRotateEvent.autoRotate);
            mc.SetAutoRotate(setModelAutoRotateEvent.autoRotate);

            return true;
        }
        /// <summary>
        /// Only flips the gizmo manager's space flag. It does not call SendObjectTransform, so
        /// nothing goes to the sync manager.
        /// </summary>
        private bool SetWorldSpaceMode(SetWorldSpaceModeEvent setWorldSpaceModeEvent)
        {
            GameObject targetObject = setWorldSpaceModeEvent.targetObject;
            if (targetObject == null)
            {
                Debug.LogError("[ModelControlHelper::SetWorldSpaceMode] targetObject is null, abort...");
                return false;
            }
            ModelControl mc = targetObject.GetComponent<ModelControl>();
            mc.gizmoManager.isUseWorldSpace = setWorldSpaceModeEvent.worldSpace;

            return true;
        }

        /// <summary>
        /// Sets isHideGizmo on the target's ModelControl without sending any transform data.
        /// </summary>
        private bool SetGizmoHidden(SetGizmoHiddenEvent setGizmoHiddenEvent)
        {
            GameObject targetObject = setGizmoHiddenEvent.targetObject;
            if (targetObject == null)
            {
                Debug.LogError("[ModelControlHelper::SetGizmoHidden] targetObject is null, abort...");
                return false;
            }
            ModelControl mc = targetObject.GetComponent<ModelControl>();
            mc.isHideGizmo = setGizmoHiddenEvent.hidden;
            return true;
        }

        /// <summary>
        /// The event's snapToGrid value is stored in gizmoManager.isSpanToGrid. No transform is
        /// sent.
        /// </summary>
        private bool SetSnapEnabled(SetSnapEnabledEvent setSnapEnabledEvent)
        {
            GameObject targetObject = setSnapEnabledEvent.targetObject;
            if (targetObject == null)
            {
                Debug.LogError("[ModelControlHelper::SetSnapEnabled] targetObject is null, abort...");
                return false;
            }
            ModelControl mc = targetObject.GetComponent<ModelControl>();
            mc.gizmoManager.isSpanToGrid = setSnapEnabledEvent.snapToGrid;
            return true;
        }

        /// <summary>
        /// Builds the same TransformData as SendObjectTransform but calls the sync manager's
        /// UpdateObjectTransform instead. It does nothing if the manager has no instance.
        /// </summary>
        public void UpdateObjectTransform(string _modelControlOwner, Transform _objTransform, long objectId)
        {
            if (null != VRMeetingMultiplayerTransformSyncManager.instance)
            {
                VRMeetingMultiplayerTransformSyncManager.instance.UpdateObjectTransform(objectId.ToString(), new TransformData(_objTransform.position, _objTransform.rotation, _objTransform.localScale));
            }
        }

        /// <summary>
        /// Because the id is taken from the same object, the id comparison in the other overload
        /// always passes on this path.
        /// </summary>
        private bool RegisterGeneralInteraction(GameObject targetObject, bool isOriginalModel, float scaleFactor)
        {
            return RegisterGeneralInteraction(targetObject.GetInstanceID().ToString(), targetObject, isOriginalModel, scaleFactor);
        }

        /// <summary>
        /// After validation, a MenuFocusEvent is triggered with this helper's own GameObject name,
        /// not the target's name.
        /// </summary>
        private bool RegisterGeneralInteraction(string id, GameObject targetObject, bool isOriginalModel, float scaleFactor)
        {
            if (targetObject == null)
            {
                Debug.LogError("[ModelControlHelper::RegisterMachine] targetObject is null, abort...");
                return false;
            }
            // Ids are compared as instance-ID strings. For example, an object whose instance ID is
            // -1234 matches only the id "-1234".
            if (targetObject.GetInstanceID().ToString() != id)
            {
                Debug.LogError("[ModelControlHelper::RegisterMachine] targetObject's id is not equal to input id, abort...");
                return false;
            }

            EventBus.TriggerEvent(new Events.UI.MenuFocusEvent(gameObject.name));

            return true;
        }
        /// <summary>
        /// Logs the id, then unregisters it through the same string path that the event handler and
        /// the object overload use.
        /// </summary>
        private void OnTrackingObjectNullCallbackGeneral(string id)
        {
            Debug.LogFormat("[ModelControlHelper::OnTrackingObjectNullCallbackGeneral] id: {0} gameobject is null, unregister from manager...", id);
            UnregisterGeneralInteraction(id);
        }
        /// <summary>
        /// Converts the object to its instance-ID string, the same key form that registration uses,
        /// so both sides agree on ids.
        /// </summary>
        private bool UnregisterGeneralInteraction(GameObject targetObject)
        {
            if (targetObject == null)
            {
                Debug.LogError("[ModelControlHelper::UnregisterGeneralInteraction] targetObject is null, abort...");
                return false;
            }
            return UnregisterGeneralInteraction(targetObject.GetInstanceID().ToString());
        }
        /// <summary>
        /// Returns true for any id, including one that was never registered.
        /// </summary>
        private bool UnregisterGeneralInteraction(string id)
        {
            return true;
        }
        /// <summary>
        /// A null target is logged as an error and ignored. Otherwise, the target's instance id and
        /// the lock flag are logged.
        /// </summary>
        private void LockInteractionTimer(GameObject targetObject, bool lockTimer)
        {
            if (targetObject == null)
            {
                Debug.LogError("[ModelControlHelper::LockInteractionTimer] targetObject is null, abort...");
                return;
            }
            string id = targetObject.GetInstanceID().ToString();
            Debug.LogFormat("[ModelControlHelper::LockInteractionTimer] id: {0}, lockTimer: {1}", id, lockTimer);
        }
        #endregion

    }
}
