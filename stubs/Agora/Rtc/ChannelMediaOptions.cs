// Stand-in for the Agora Video SDK for Unity (agora_gaming_rtc): what a channel join subscribes to and publishes.
namespace agora_gaming_rtc
{
    public struct ChannelMediaOptions
    {
        public bool autoSubscribeAudio;
        public bool autoSubscribeVideo;
        public bool publishLocalAudio;
        public bool publishLocalVideo;
        public ChannelMediaOptions(bool autoSubscribeAudio, bool autoSubscribeVideo, bool publishLocalAudio, bool publishLocalVideo)
        {
            this.autoSubscribeAudio = autoSubscribeAudio;
            this.autoSubscribeVideo = autoSubscribeVideo;
            this.publishLocalAudio = publishLocalAudio;
            this.publishLocalVideo = publishLocalVideo;
        }
    }
}
