/*
 * Sender that turns each pushed raw RGBA32 frame into JPG bytes and keeps only the latest result
 * in a field. It is ready once the base Setup has stored a room. Both push methods encode
 * synchronously, and the Task version returns an already completed task. SetQuality picks the mode
 * and stores a quality clamped to 1..100, so 0 becomes 1 and 120 becomes 100.
 */
using System.Threading.Tasks;
using UnityEngine;

namespace SyncImage
{
    /// <summary>
    /// Sends the captured frames as JPG images to the image relay server of the room (used when Agora is not).
    /// The relay keeps only the last frame of a room.
    /// </summary>
    public class GrpcJpgSender : IEncodeSender
    {
        public enum EncodeQaulityMode
        {
            Fixed,
            Auto,
        }

        private EncodeQaulityMode qualityMode = EncodeQaulityMode.Fixed;
        private int quality = 75;
        private byte[] lastJpg;

        public void SetQuality(EncodeQaulityMode mode, int quality)
        {
            qualityMode = mode;
            this.quality = Mathf.Clamp(quality, 1, 100);
        }

        public override bool IsReady()
        {
            return !string.IsNullOrEmpty(room);
        }

        public override bool IsNotAckTooLong()
        {
            return false;
        }

        public override Task PushFrameData(byte[] rawFrameData, int width, int height)
        {
            Encode(rawFrameData, width, height);
            return Task.CompletedTask;
        }

        public override void PushFrameDataVoid(byte[] rawFrameData, int width, int height)
        {
            Encode(rawFrameData, width, height);
        }

        private void Encode(byte[] rawFrameData, int width, int height)
        {
            // The texture is temporary and made once per frame. The raw data must hold width ×
            // height × 4 bytes to fill it as RGBA32, and the texture is destroyed right after
            // encoding.
            Texture2D texture = new Texture2D(width, height, TextureFormat.RGBA32, false);
            texture.LoadRawTextureData(rawFrameData);
            // Fixed mode uses the stored quality. Auto always encodes at 50 and ignores the stored
            // value.
            lastJpg = texture.EncodeToJPG(qualityMode == EncodeQaulityMode.Fixed ? quality : 50);
            UnityEngine.Object.Destroy(texture);
        }
    }
}
