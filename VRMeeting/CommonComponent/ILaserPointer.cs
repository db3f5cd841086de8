/*
 * Casts a ray from each controller pointer every frame and turns what it hits into hover calls on
 * HoverInteractable. It holds one hovered target and sends enter, stay and exit calls as the
 * target changes. The raycast mask and the drawing layer are static, so setting them affects every
 * pointer. Disabling a pointer ends its hover.
 */
using UnityEngine;

namespace CommonComponent
{
    /// <summary>
    /// The laser pointer of a controller (a child of the controller object, shown by IControllerManager.EnableLaserPointer).
    /// All pointers aim at the same layers (the raycast mask) and are drawn on one layer. The nearest object the ray hits
    /// on those layers is hovered by the pointer's hand while the ray stays on it (each frame with where the ray hits it).
    /// </summary>
    public class ILaserPointer : MonoBehaviour
    {
        /// <summary>
        /// Starts at 0, a mask that no layer matches, so no pointer hits anything until
        /// SetLayerMask enables a layer.
        /// </summary>
        private static int raycastLayerMask;
        /// <summary>
        /// -1 means no drawing layer has been chosen, and pointers keep their own layers.
        /// </summary>
        private static int meshRendererLayer = -1;

        /// <summary>The style the pointer is drawn in.</summary>
        public LaserPointerStyle Style { get; set; }

        /// <summary>The pointer's ray object: it starts at the controller and points where the ray goes.</summary>
        public GameObject pointer
        {
            get { return gameObject; }
        }

        /// <summary>Lets every laser pointer hit (or no longer hit) the named layer.</summary>
        public static void SetLayerMask(string layerName, bool enable)
        {
            int layer = LayerMask.NameToLayer(layerName);
            if (layer < 0)
            {
                return;
            }
            if (enable)
            {
                // Sets the layer's bit; layer 8 adds 1 << 8 = 256 to the mask.
                raycastLayerMask |= 1 << layer;
            }
            else
            {
                // Clears only that layer's bit, leaving the other layers as they are.
                raycastLayerMask &= ~(1 << layer);
            }
        }

        /// <summary>Draws every laser pointer (their meshes) on the named layer.</summary>
        public static void SetMeshRendererLayerMask(string layerName)
        {
            // An unknown name gives -1, which leaves every pointer on its current layer.
            meshRendererLayer = LayerMask.NameToLayer(layerName);
            // FindObjectsOfType only returns active objects; inactive pointers pick up the layer
            // in OnEnable when they are shown again.
            foreach (ILaserPointer pointer in FindObjectsOfType<ILaserPointer>())
            {
                pointer.ApplyMeshRendererLayer();
            }
        }

        private HoverInteractable hovered;
        private Hand hoveringHand;
        private InputInfo hoverInfo;

        /// <summary>The object the pointer hovers (its hand's trigger presses it), or null.</summary>
        public HoverInteractable Hovered
        {
            get { return hovered; }
        }

        private void OnEnable()
        {
            ApplyMeshRendererLayer();
        }

        private void OnDisable()
        {
            // Hovering nothing ends the current hover, so the target gets its exit call when the
            // pointer is hidden.
            Hover(null, new RaycastHit());
        }

        private void Update()
        {
            RaycastHit hit;
            // Casts from the pointer's position along its forward axis with no distance limit.
            // Only the nearest hit on a masked layer counts.
            bool isHit = Physics.Raycast(transform.position, transform.forward, out hit, float.PositiveInfinity, raycastLayerMask);
            // Only a HoverInteractable on the hit collider's own object counts; a hit on anything
            // else is treated as hovering nothing.
            Hover(isHit ? hit.collider.GetComponent<HoverInteractable>() : null, hit);
        }

        private void Hover(HoverInteractable target, RaycastHit hit)
        {
            // Same target as before: a non-null target gets a stay call with the new hit, and a
            // null one gets nothing.
            if (target == hovered)
            {
                if (hovered != null)
                {
                    (hoveringHand == Hand.LEFT ? hoverInfo.LeftControl : hoverInfo.RightControl).raycastHit = hit;
                    hovered.HoverStay(hoveringHand, hoverInfo);
                }
                return;
            }
            // The old target receives its exit call before the new target is entered, so the two
            // never overlap.
            if (hovered != null)
            {
                hovered.HoverExit(hoveringHand, hoverInfo);
            }
            hovered = target;
            if (hovered == null)
            {
                return;
            }
            // This is the left hand only if it is the left manager's pointer; any other pointer
            // counts as the right hand.
            hoveringHand = VRSystem.instance.LeftControllerManager.Pointer == this ? Hand.LEFT : Hand.RIGHT;
            // A new InputInfo is made for each hover; stays reuse it and only update the hit.
            hoverInfo = new InputInfo();
            ControllerInfo control = hoveringHand == Hand.LEFT ? hoverInfo.LeftControl : hoverInfo.RightControl;
            control.controlManager = hoveringHand == Hand.LEFT ? VRSystem.instance.LeftControllerManager : VRSystem.instance.RightControllerManager;
            control.raycastHit = hit;
            hovered.HoverEnter(hoveringHand, hoverInfo);
        }

        private void ApplyMeshRendererLayer()
        {
            if (meshRendererLayer < 0)
            {
                return;
            }
            foreach (Transform t in GetComponentsInChildren<Transform>(true))
            {
                t.gameObject.layer = meshRendererLayer;
            }
        }
    }
}
