/*
 * Switches every renderer under this object between opaque and see-through by writing one alpha
 * into each material's colour, and records which mode it is in after the alphas are written.
 */
using UnityEngine;

namespace VRMeeting.Gizmo3D
{
    /// <summary>
    /// On a loaded model: shows it normally or see-through (transparent mode), turning its renderers' materials.
    /// </summary>
    public class ModelOutlineController : MonoBehaviour
    {
        private bool isTransparentMode = false;

        public bool IsTransparentMode
        {
            get { return isTransparentMode; }
        }

        public void SetTransparentMode()
        {
            SetAlpha(0.3f);
            isTransparentMode = true;
        }

        public void SetNormalMode()
        {
            SetAlpha(1f);
            isTransparentMode = false;
        }

        private void SetAlpha(float alpha)
        {
            foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
            {
                // Renderer.materials gives this renderer's own material instances, so the alpha
                // change stays on this model; passing true above also reaches inactive children.
                foreach (Material m in r.materials)
                {
                    Color c = m.color;
                    c.a = alpha;
                    m.color = c;
                }
            }
        }
    }
}
