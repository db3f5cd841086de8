// Stand-in for the Agora Video SDK for Unity (agora_gaming_rtc): the component that shows a remote user's video on a renderer (no video drawn).
using UnityEngine;
namespace agora_gaming_rtc
{
    public class VideoSurface : MonoBehaviour
    {
        public bool Enabled { get; private set; }
        public uint Uid { get; private set; }
        public string ChannelId { get; private set; }
        public AgoraVideoSurfaceType SurfaceType { get; private set; }
        public void SetEnable(bool enable) { Enabled = enable; }
        public void SetForUser(uint uid) { Uid = uid; }
        public void SetForMultiChannelUser(string channelId, uint uid) { ChannelId = channelId; Uid = uid; }
        public void SetVideoSurfaceType(AgoraVideoSurfaceType type) { SurfaceType = type; }
    }
}
