/*
 * Base for one hand's controller. It holds the controller object handed over by the platform code
 * and builds the pieces that hang off it: the laser pointer, the call-out hints and the model
 * layer. The layer name is remembered, so a controller object set later through SetControllerObj
 * gets the same layer again. The laser pointer and the hint are created once and then reused.
 * Subclasses supply the device queries and update their controller index each frame from Update.
 */
using UnityEngine;

namespace CommonComponent
{
    /// <summary>
    /// One hand's controller on the current platform: the tracked controller object and what the platform
    /// reports about it. VRSystem creates one per hand.
    /// </summary>
    public abstract class IControllerManager : MonoBehaviour
    {
        [SerializeField]
        protected GameObject controllerObj;

        /// <summary>The hand the user prefers; set by VRSystem.</summary>
        public bool isDominantHand;

        /// <summary>
        /// Starts true; only the setter turns it off.
        /// </summary>
        private bool inputEnabled = true;
        /// <summary>
        /// Stored so the layer can be reapplied when the controller object is replaced.
        /// </summary>
        private string controllerModelLayerMask;

        public GameObject ControllerObj
        {
            get { return controllerObj; }
        }

        /// <summary>False while the application has no input focus: the input managers then ignore this hand.</summary>
        public bool InputEnabled
        {
            get { return inputEnabled; }
            set { inputEnabled = value; }
        }

        public abstract bool IsReady();

        public abstract bool IsControllerMoving();

        public abstract ControllerTrackingType TrackingType();

        public abstract void HapticPulse(float secs);

        public abstract void HapticPulse(float secs, float amplitude);

        protected abstract void UpdateControllerData(GameObject controllerObj);

        protected abstract void UpdateControllerIndex();

        protected abstract bool SetControllerModelVisible(bool visible);

        /// <summary>The controller model the device layer loaded for this hand: the attached headset's own controllers
        /// (a Vive Pro's are Vive controllers); None while no controller is tracked or without a headset.</summary>
        public virtual VRControllerRenderModelType GetRenderModelType()
        {
            // No controller object, or no VR system, means no model.
            if (controllerObj == null || VRSystem.instance == null)
            {
                return VRControllerRenderModelType.None;
            }
            VRHeadSetDevice headset = VRSystem.instance.CurrentHeadSetDevice;
            // These headsets carry Vive controllers, so they map to the Vive model before the name
            // match below.
            if (headset == VRHeadSetDevice.VivePro || headset == VRHeadSetDevice.VivePro2)
            {
                return VRControllerRenderModelType.Vive;
            }
            VRControllerRenderModelType model;
            // Otherwise the headset enum's name is parsed as a model name. A name with no matching
            // model value, including invalid, gives None.
            return System.Enum.TryParse(headset.ToString(), out model) ? model : VRControllerRenderModelType.None;
        }

        /// <summary>Puts the controller model (the controller object and its children) on the named layer.</summary>
        public void SetControllerModelLayerMask(string layerName)
        {
            controllerModelLayerMask = layerName;
            // The name is stored before this check, so a controller assigned later still receives
            // the layer.
            if (controllerObj == null)
            {
                return;
            }
            int layer = LayerMask.NameToLayer(layerName);
            // NameToLayer returns -1 for an unknown name; the objects then keep their layers, but
            // the name stays stored.
            if (layer < 0)
            {
                return;
            }
            // Passing true includes inactive children, so parts shown later are on the layer as
            // well.
            foreach (Transform t in controllerObj.GetComponentsInChildren<Transform>(true))
            {
                t.gameObject.layer = layer;
            }
        }

        internal void SetControllerObj(GameObject obj)
        {
            controllerObj = obj;
            // Data is updated before the layer is reapplied, so the new object and any children it
            // has by then get the stored layer.
            UpdateControllerData(obj);
            if (!string.IsNullOrEmpty(controllerModelLayerMask))
            {
                SetControllerModelLayerMask(controllerModelLayerMask);
            }
        }

        protected virtual void Update()
        {
            // Runs every frame, so a subclass that overrides Update must call the base to keep the
            // index current.
            UpdateControllerIndex();
        }

        /// <summary>The laser pointer of this hand's controller (null while the controller has none).</summary>
        public ILaserPointer Pointer
        {
            get { return laserPointer; }
        }

        private ILaserPointer laserPointer;

        /// <summary>Shows this hand's laser pointer, starting at offset from the controller, drawn in the given style.</summary>
        public void EnableLaserPointer(Vector3 offset, LaserPointerStyle style)
        {
            // The pointer is built only once; later calls only move it, restyle it and reactivate
            // it.
            if (laserPointer == null)
            {
                if (controllerObj == null)
                {
                    // Without a controller object no pointer is built, and Pointer stays null.
                    return;
                }
                GameObject pointerObj = new GameObject("LaserPointer");
                pointerObj.transform.SetParent(controllerObj.transform, false);
                // The pointer is parented to the controller with local values kept, so it follows
                // the controller.
                laserPointer = pointerObj.AddComponent<ILaserPointer>();
                // The ray it draws: its "LaserPointer" child holding the ray's mesh (as the hand's laser pointer has).
                GameObject rayObj = new GameObject("LaserPointer");
                rayObj.transform.SetParent(pointerObj.transform, false);
                GameObject rayMesh = new GameObject("Ray");
                rayMesh.transform.SetParent(rayObj.transform, false);
                rayMesh.AddComponent<MeshRenderer>();
            }
            // Offset and style are applied on every call, so a second call can move or restyle the
            // existing pointer.
            laserPointer.transform.localPosition = offset;
            laserPointer.Style = style;
            laserPointer.gameObject.SetActive(true);
        }

        /// <summary>Hides this hand's laser pointer.</summary>
        public void DisableLaserPointer()
        {
            if (laserPointer != null)
            {
                laserPointer.gameObject.SetActive(false);
            }
        }

        private IControllerCalloutHint calloutHint;

        /// <summary>The call-out hints on this controller (set up by InitControllerCalloutHint).</summary>
        public IControllerCalloutHint CalloutHint
        {
            get { return calloutHint; }
        }

        /// <summary>Puts call-out hints of the given kind on the controller; with clearShownHints the hints shown so far go.</summary>
        public void InitControllerCalloutHint<T>(bool clearShownHints) where T : IControllerCalloutHint
        {
            // An existing hint is replaced when clearing is requested or when it is not of type T.
            // A hint of type T is kept along with what it shows.
            if (calloutHint != null && (clearShownHints || !(calloutHint is T)))
            {
                Destroy(calloutHint.gameObject);
                calloutHint = null;
            }
            if (calloutHint == null)
            {
                GameObject hintObj = new GameObject("ControllerCalloutHint");
                // Falls back to this manager's own transform when there is no controller object.
                hintObj.transform.SetParent(controllerObj != null ? controllerObj.transform : transform, false);
                calloutHint = hintObj.AddComponent<T>();
            }
        }

        /// <summary>The controller's colliders touch the room's buttons and objects only while enabled (in the meeting room).</summary>
        public void EnableTouchCollider()
        {
            SetTouchColliders(true);
        }

        public void DisableTouchCollider()
        {
            SetTouchColliders(false);
        }

        private void SetTouchColliders(bool enabled)
        {
            // Without a controller object, enabling or disabling touch does nothing.
            if (controllerObj == null)
            {
                return;
            }
            // Passing true includes inactive children, so colliders on hidden parts are switched
            // too.
            foreach (Collider collider in controllerObj.GetComponentsInChildren<Collider>(true))
            {
                collider.enabled = enabled;
            }
        }
    }
}
