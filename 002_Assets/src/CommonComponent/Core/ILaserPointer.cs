using UnityEngine;

namespace CommonComponent
{
    /// <summary>
    /// The laser pointer of a controller (its "LaserPointer" child draws the ray). The layers the pointers hit and
    /// the layer their meshes are drawn on are shared by all pointers.
    /// </summary>
    public abstract class ILaserPointer : MonoBehaviour
    {
        private static int hitLayerMask = ~0;
        private static string meshRendererLayer = string.Empty;

        /// <summary>The layers every laser pointer hits.</summary>
        public static int HitLayerMask
        {
            get { return hitLayerMask; }
        }

        public static string MeshRendererLayer
        {
            get { return meshRendererLayer; }
        }

        /// <summary>Lets the pointers hit the named layer, or not.</summary>
        public static void SetLayerMask(string layerName, bool enable)
        {
            int layer = LayerMask.NameToLayer(layerName);
            if (layer < 0)
            {
                return;
            }
            hitLayerMask = enable ? (hitLayerMask | (1 << layer)) : (hitLayerMask & ~(1 << layer));
        }

        /// <summary>Draws the pointers' meshes on the named layer.</summary>
        public static void SetMeshRendererLayerMask(string layerName)
        {
            meshRendererLayer = layerName;
        }
    }
}
