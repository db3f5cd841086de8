using UnityEngine;

namespace CommonComponent
{
    /// <summary>
    /// The laser pointer of a controller (a child of the controller object, shown by IControllerManager.EnableLaserPointer).
    /// All pointers aim at the same layers (the raycast mask) and are drawn on one layer.
    /// </summary>
    public class ILaserPointer : MonoBehaviour
    {
        private static int raycastLayerMask;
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
                raycastLayerMask |= 1 << layer;
            }
            else
            {
                raycastLayerMask &= ~(1 << layer);
            }
        }

        /// <summary>Draws every laser pointer (their meshes) on the named layer.</summary>
        public static void SetMeshRendererLayerMask(string layerName)
        {
            meshRendererLayer = LayerMask.NameToLayer(layerName);
            foreach (ILaserPointer pointer in FindObjectsOfType<ILaserPointer>())
            {
                pointer.ApplyMeshRendererLayer();
            }
        }

        private void OnEnable()
        {
            ApplyMeshRendererLayer();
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
