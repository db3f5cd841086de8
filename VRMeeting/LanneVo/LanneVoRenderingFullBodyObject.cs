/*
 * Makes one camera see the whole avatar: the avatar draws all its meshes before this camera culls
 * and restores its culling after this camera renders.
 */
using UnityEngine;

namespace LanneVo
{
    /// <summary>
    /// Put on a camera that looks at the local avatar from outside its eyes (the 2D viewer's camera): while this
    /// camera renders, the avatar draws all its meshes (the head culled for the headset's own view included), and
    /// the culling comes back after.
    /// </summary>
    public class LanneVoRenderingFullBodyObject : MonoBehaviour
    {
        private LanneVoController avatarController;

        /// <summary>The avatar's LanneVoController.</summary>
        public MonoBehaviour AvatarController
        {
            // The as-cast turns any other component into null, making both callbacks do nothing.
            set { avatarController = value as LanneVoController; }
        }

        /// <summary>
        /// Unity calls OnPreCull and OnPostRender only for a camera on this same GameObject.
        /// </summary>
        private void OnPreCull()
        {
            if (avatarController != null)
            {
                avatarController.RenderAllMesh();
            }
        }

        private void OnPostRender()
        {
            if (avatarController != null)
            {
                avatarController.RestoreCulling();
            }
        }
    }
}
