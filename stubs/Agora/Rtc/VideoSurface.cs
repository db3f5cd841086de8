// Stand-in for the Agora Video SDK for Unity (agora_gaming_rtc): the component that shows a remote user's video on a
// renderer. The frames of the user it is set for (pushed on his published channel, see AgoraChannel) become its texture,
// shown on its object's renderer, once a frame (the engine's render loop) after they arrive.
using System.Collections.Generic;
using UnityEngine;
namespace agora_gaming_rtc
{
    public class VideoSurface : MonoBehaviour
    {
        private static readonly List<VideoSurface> surfaces = new List<VideoSurface>();
        private ExternalVideoFrame pending;
        public bool Enabled { get; private set; }
        public uint Uid { get; private set; }
        public string ChannelId { get; private set; }
        public AgoraVideoSurfaceType SurfaceType { get; private set; }
        public Texture2D Texture { get; private set; }
        public void SetEnable(bool enable) { Enabled = enable; }
        /// <summary>
        /// Stores the uid only and never registers the surface, so Deliver skips it; in the SDK
        /// this alone is enough to show the user's video.
        /// </summary>
        public void SetForUser(uint uid) { Uid = uid; }
        public void SetForMultiChannelUser(string channelId, uint uid)
        {
            ChannelId = channelId;
            Uid = uid;
            lock (surfaces) if (!surfaces.Contains(this)) surfaces.Add(this);
        }
        public void SetVideoSurfaceType(AgoraVideoSurfaceType type) { SurfaceType = type; }

        // A frame of the channel's user (on the sender's thread): kept for the next render.
        internal static void Deliver(string channelId, uint uid, ExternalVideoFrame frame)
        {
            lock (surfaces)
            {
                foreach (VideoSurface surface in surfaces)
                {
                    if (surface.ChannelId == channelId && surface.Uid == uid) surface.pending = frame;
                }
            }
        }

        private void Update()
        {
            ExternalVideoFrame frame;
            lock (surfaces)
            {
                frame = pending;
                pending = null;
            }
            if (frame == null || !Enabled) return;
            if (Texture == null || Texture.width != frame.stride || Texture.height != frame.height)
            {
                Texture = new Texture2D(frame.stride, frame.height, TextureFormat.RGBA32, false);
            }
            Texture.LoadRawTextureData(frame.buffer);
            Texture.Apply();
            // Always draws on a Renderer, whatever SurfaceType holds, whereas the SDK draws on a
            // RawImage when set to that type.
            Renderer shown = GetComponent<Renderer>();
            if (shown != null && shown.material != null) shown.material.mainTexture = Texture;
        }

        private void OnDestroy()
        {
            lock (surfaces) surfaces.Remove(this);
        }
    }
}
