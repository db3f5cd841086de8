/*
 * Receiver for a room's image stream that makes a new texture of the configured size on Setup and,
 * when the target object has a Renderer, sets it as that renderer's material main texture. The
 * size and the period must be set before Setup, because Setup reads them; the period is only
 * logged. Stop clears the room, and IsNotAckTooLong always reports false.
 */
using UnityEngine;

namespace SyncImage
{
    /// <summary>
    /// Shows the JPG frames of a room's image relay on a renderer (used when Agora is not).
    /// </summary>
    public class GrpcJpgReceiver : IDecodeReceiver
    {
        private float getTextureTime = 1.0f;
        private int textureWidth = 1920;
        private int textureHeight = 1080;
        private string room;
        private Texture2D texture;

        public void SetGetTextureTime(float time)
        {
            getTextureTime = time;
        }

        public void SetTextureSize(int width, int height)
        {
            textureWidth = width;
            textureHeight = height;
        }

        public override void Setup(string room, string token, GameObject rendererObj)
        {
            this.room = room;
            // A new texture is made on every Setup, so a size set afterwards only applies from the
            // next Setup.
            texture = new Texture2D(textureWidth, textureHeight);
            Renderer renderer = rendererObj.GetComponent<Renderer>();
            if (renderer != null)
            {
                renderer.material.mainTexture = texture;
            }
            Debug.Log("[GrpcJpgReceiver][Setup] room : " + room + " every " + getTextureTime + " s");
        }

        public override void Stop()
        {
            room = null;
        }

        public override bool IsNotAckTooLong()
        {
            return false;
        }
    }
}
