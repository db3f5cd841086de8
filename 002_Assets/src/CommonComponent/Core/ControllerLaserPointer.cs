using UnityEngine;

namespace CommonComponent
{
    /// <summary>
    /// The laser pointer IControllerManager.EnableLaserPointer puts on a controller: its "LaserPointer" child holds the
    /// ray mesh, drawn on the layer all pointers share (ILaserPointer.MeshRendererLayer).
    /// </summary>
    public class ControllerLaserPointer : ILaserPointer
    {
        public LaserPointerStyle Style { get; set; }

        /// <summary>A pointer object under the controller with its "LaserPointer" ray.</summary>
        public static ControllerLaserPointer Create(Transform controller)
        {
            GameObject pointerObj = new GameObject("ControllerLaserPointer");
            pointerObj.transform.SetParent(controller, false);
            GameObject laser = new GameObject("LaserPointer");
            laser.transform.SetParent(pointerObj.transform, false);
            GameObject ray = new GameObject("Ray");
            ray.transform.SetParent(laser.transform, false);
            ray.AddComponent<MeshRenderer>();
            return pointerObj.AddComponent<ControllerLaserPointer>();
        }

        private void LateUpdate()
        {
            int layer = LayerMask.NameToLayer(MeshRendererLayer);
            if (layer < 0)
            {
                return;
            }
            foreach (Transform t in GetComponentsInChildren<Transform>(true))
            {
                t.gameObject.layer = layer;
            }
        }
    }
}
