// Stand-in for the Agora Video SDK for Unity (agora_gaming_rtc): a channel of the multi-channel API (no media server: a join
// succeeds at once and reports itself; no remote user ever joins).
using System;
namespace agora_gaming_rtc
{
    public class AgoraChannel
    {
        public Action<string, CONNECTION_STATE_TYPE, CONNECTION_CHANGED_REASON_TYPE> ChannelOnConnectionStateChanged;
        public Action<string, uint, int> ChannelOnJoinChannelSuccess;
        public Action<string, uint, int> ChannelOnUserJoined;
        public string ChannelId { get; private set; }
        public bool Joined { get; private set; }
        public bool Published { get; private set; }
        public bool Encrypted { get; private set; }
        public bool RemoteAudioMuted { get; private set; }
        public bool LocalVideoMuted { get; private set; }
        public CLIENT_ROLE_TYPE Role { get; private set; } = CLIENT_ROLE_TYPE.CLIENT_ROLE_AUDIENCE;
        internal AgoraChannel(string channelId) { ChannelId = channelId; }
        public int SetClientRole(CLIENT_ROLE_TYPE role) { Role = role; return 0; }
        public int EnableEncryption(bool enabled, EncryptionConfig config)
        {
            if (enabled && string.IsNullOrEmpty(config.encryptionKey)) return -2;
            Encrypted = enabled;
            return 0;
        }
        public int JoinChannel(string token, string info, uint uid, ChannelMediaOptions options)
        {
            if (string.IsNullOrEmpty(token)) return -2;
            Joined = true;
            ChannelOnConnectionStateChanged?.Invoke(ChannelId, CONNECTION_STATE_TYPE.CONNECTION_STATE_CONNECTED, CONNECTION_CHANGED_REASON_TYPE.CONNECTION_CHANGED_JOIN_SUCCESS);
            ChannelOnJoinChannelSuccess?.Invoke(ChannelId, uid, 0);
            return 0;
        }
        public int Publish() { if (!Joined) return -7; Published = true; return 0; }
        public int Unpublish() { Published = false; return 0; }
        public int MuteLocalVideoStream(bool mute) { LocalVideoMuted = mute; return 0; }
        public int MuteAllRemoteAudioStreams(bool mute) { RemoteAudioMuted = mute; return 0; }
        public int LeaveChannel()
        {
            if (!Joined) return 0;
            Joined = false;
            Published = false;
            ChannelOnConnectionStateChanged?.Invoke(ChannelId, CONNECTION_STATE_TYPE.CONNECTION_STATE_DISCONNECTED, CONNECTION_CHANGED_REASON_TYPE.CONNECTION_CHANGED_LEAVE_CHANNEL);
            return 0;
        }
        public int ReleaseChannel() { LeaveChannel(); return 0; }
    }
}
