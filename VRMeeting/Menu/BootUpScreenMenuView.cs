/*
 * Holds the mesh that shows the boot-up image, switches its material between two serialized
 * choices, sizes it to the image's aspect ratio, and shows or hides it for the controller.
 */
using UnityEngine;

namespace VRMeeting.Menu
{
    /// <summary>
    /// 起動時の待機画像を表示するView
    /// </summary>
    public class BootUpScreenMenuView : MenuView
    {
        [SerializeField]
        private MeshRenderer meshRenderer;

        [SerializeField]
        private Material bootUpMaterial;

        [SerializeField]
        private Material intentBootUpMaterial;
        
        //起動時の待機画像を挿入
        public void LoadBootUpImageFromStreamingAssets(bool isIntent)
        {
            if (isIntent)
            {
                meshRenderer.material = intentBootUpMaterial;
            }
            else
            {
                meshRenderer.material = bootUpMaterial;
            }
            
            Texture texture = bootUpMaterial.GetTexture("_01");
            if (texture == null) return;
            // Keeps the height at 1 and sets the width from the texture's aspect ratio, e.g.
            // 1920×1080 gives 1.78; with no texture, the scale is left unchanged.
            meshRenderer.gameObject.transform.localScale = new Vector3((float)texture.width / (float)texture.height, 1, 1);
        }
        //待機画像の表示/非表示
        public void SetRendererEnabled(bool enabled)
        {
            meshRenderer.enabled = enabled;
        }
    }
}
