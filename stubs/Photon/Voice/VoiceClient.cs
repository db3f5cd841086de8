// Stand-in for Photon Voice's Photon.Voice.VoiceClient (the voice frames transport): counts the frames the
// local recorder sent and the frames played from the others.
namespace Photon.Voice
{
    public class VoiceClient
    {
        /// <summary>
        /// Always zero here; Photon Voice counts lost frames.
        /// </summary>
        public int FramesLost { get; }
        public int FramesReceived { get; internal set; }
        public int FramesSent { get; internal set; }
        public int FramesSentBytes { get; internal set; }
    }
}
