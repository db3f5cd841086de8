/*
 * Renders a chosen camera into a render texture held in the base class's _renderTex, which is
 * created in Start and released in OnDestroy. Init and UnInit switch the camera on and off.
 */
using UnityEngine;

namespace SyncImage
{
    public class CameraSyncImageRenderTexture : SyncImageRenderTexture
    {
        public Camera capturedCamera;
        public int rtWidth = 1024;
        public int rtHeight = 576;

        void Start()
        {
            this.InitRenderTexture();
        }

        void OnDestroy()
        {
            this.UnInitRenderTexture();
        }

        public override void Init()
        {
            base.Init();
            capturedCamera.enabled = true;
        }
    
        public override void UnInit()
        {
            base.UnInit();
            capturedCamera.enabled = false;
        }

        void InitRenderTexture()
        {
            // No depth buffer and 4x multisampling; the size is rtWidth by rtHeight as they stand
            // when Start runs.
            _renderTex = new RenderTexture(rtWidth, rtHeight, 0, RenderTextureFormat.ARGB32);
            _renderTex.antiAliasing = 4;
            capturedCamera.targetTexture = _renderTex;
        }

        void UnInitRenderTexture()
        {
            capturedCamera.targetTexture = null;
            Destroy(_renderTex);
            _renderTex = null;
        }
    }
}
