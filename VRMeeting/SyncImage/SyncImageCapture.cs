/*
 * Drives streaming from this object. StartSendImage sets up the enabled sender components and
 * inits the render texture component. Update then copies that render texture into a CPU texture
 * and hands the raw bytes to each sender that is enabled, ready and due. StopSendImage stops every
 * sender and the render texture, and it runs again on destroy. Senders and the render texture are
 * looked up with GetComponent on each call, so components added later are picked up.
 */
using UnityEngine;

namespace SyncImage
{
    /// <summary>
    /// Reads the image of the SyncImageRenderTexture beside it and pushes it to the enabled senders of this object
    /// (Agora stream or jpg sender) while sending.
    /// </summary>
    public class SyncImageCapture : MonoBehaviour
    {
        public string room;
        public string token;

        private float getTextureTime = 0.033f;
        private bool isStarted = false;
        private Texture2D readTexture;

        public bool IsStarted()
        {
            return isStarted;
        }

        public void SetGetTextureTime(float time)
        {
            getTextureTime = time;
        }

        public void StartSendImage(string room, string token)
        {
            this.room = room;
            this.token = token;
            // Only senders enabled at this moment are set up; one enabled later keeps no room
            // until the next StartSendImage.
            foreach (IEncodeSender sender in GetComponents<IEncodeSender>())
            {
                if (sender.enabled)
                {
                    sender.Setup(room, token);
                }
            }
            SyncImageRenderTexture renderTexture = GetComponent<SyncImageRenderTexture>();
            if (renderTexture != null)
            {
                renderTexture.Init();
            }
            isStarted = true;
            Debug.Log("[SyncImageCapture][StartSendImage] room : " + room);
        }

        public void StopSendImage()
        {
            if (!isStarted)
            {
                return;
            }
            isStarted = false;
            // All senders are stopped, disabled ones included, which clears any room they kept.
            foreach (IEncodeSender sender in GetComponents<IEncodeSender>())
            {
                sender.Stop();
            }
            SyncImageRenderTexture renderTexture = GetComponent<SyncImageRenderTexture>();
            if (renderTexture != null)
            {
                renderTexture.UnInit();
            }
            Debug.Log("[SyncImageCapture][StopSendImage]");
        }

        void Update()
        {
            if (!isStarted)
            {
                return;
            }
            SyncImageRenderTexture renderTexture = GetComponent<SyncImageRenderTexture>();
            if (renderTexture == null || renderTexture.RenderTexture == null)
            {
                return;
            }
            foreach (IEncodeSender sender in GetComponents<IEncodeSender>())
            {
                // IsTimeToPush comes last because it stamps the push time. It is only reached for
                // senders that will actually get a frame.
                if (!sender.enabled || !sender.IsReady() || !sender.IsTimeToPush(getTextureTime))
                {
                    continue;
                }
                RenderTexture rt = renderTexture.RenderTexture;
                // The readback texture is reused, and it is remade only when the render texture's
                // width or height changes.
                if (readTexture == null || readTexture.width != rt.width || readTexture.height != rt.height)
                {
                    readTexture = new Texture2D(rt.width, rt.height, TextureFormat.RGBA32, false);
                }
                // ReadPixels reads from the active render texture, so the target is made active
                // and the previous one restored afterwards. Each due sender causes its own
                // readback in the same frame.
                RenderTexture previous = RenderTexture.active;
                RenderTexture.active = rt;
                readTexture.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0);
                RenderTexture.active = previous;
                sender.PushFrameDataVoid(readTexture.GetRawTextureData(), rt.width, rt.height);
            }
        }

        void OnDestroy()
        {
            StopSendImage();
        }
    }
}
