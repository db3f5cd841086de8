// Stand-in for the Agora Video SDK for Unity (agora_gaming_rtc): a channel of the multi-channel API. The media server is
// in-process: a join succeeds at once and reports itself; the channels of one name (the process's clients) are told of
// each other's broadcasters joining, and the frames the engine pushes reach the video surfaces set for the publishing
// channel's user.
using System;
using System.Collections.Generic;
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
        public uint Uid { get; private set; }
        public bool RemoteAudioMuted { get; private set; }
        public bool LocalVideoMuted { get; private set; }
        public CLIENT_ROLE_TYPE Role { get; private set; } = CLIENT_ROLE_TYPE.CLIENT_ROLE_AUDIENCE;
        // The joined channels of the process's clients (the media server's members).
        private static readonly List<AgoraChannel> joined = new List<AgoraChannel>();
        internal AgoraChannel(string channelId) { ChannelId = channelId; }
        // A pushed frame goes out on the publishing channels to the surfaces set for their users.
        internal static void Broadcast(ExternalVideoFrame frame)
        {
            List<AgoraChannel> publishing;
            lock (joined) publishing = joined.FindAll(c => c.Published);
            foreach (AgoraChannel channel in publishing) VideoSurface.Deliver(channel.ChannelId, channel.Uid, frame);
        }
        // The engine is gone: its channels leave the server.
        internal static void ForgetAll()
        {
            lock (joined) joined.Clear();
        }
        /// <summary>
        /// This only stores the role. Becoming a broadcaster after joining tells the other channels
        /// nothing, unlike the SDK, which reports a new broadcaster to them as a joined user.
        /// </summary>
        public int SetClientRole(CLIENT_ROLE_TYPE role) { Role = role; return 0; }
        public int EnableEncryption(bool enabled, EncryptionConfig config)
        {
            if (enabled && string.IsNullOrEmpty(config.encryptionKey)) return -2;
            Encrypted = enabled;
            return 0;
        }
        /// <summary>
        /// The callbacks fire inside this call, before it returns, unlike the SDK, where they
        /// arrive later from the engine.
        /// </summary>
        public int JoinChannel(string token, string info, uint uid, ChannelMediaOptions options)
        {
            if (string.IsNullOrEmpty(token)) return -2;
            Joined = true;
            Uid = uid;
            List<AgoraChannel> others;
            lock (joined)
            {
                others = joined.FindAll(c => c.ChannelId == ChannelId);
                joined.Add(this);
            }
            ChannelOnConnectionStateChanged?.Invoke(ChannelId, CONNECTION_STATE_TYPE.CONNECTION_STATE_CONNECTED, CONNECTION_CHANGED_REASON_TYPE.CONNECTION_CHANGED_JOIN_SUCCESS);
            ChannelOnJoinChannelSuccess?.Invoke(ChannelId, uid, 0);
            // Live broadcasting: only broadcasters are reported as joined users.
            foreach (AgoraChannel other in others)
            {
                if (other.Role == CLIENT_ROLE_TYPE.CLIENT_ROLE_BROADCASTER) ChannelOnUserJoined?.Invoke(ChannelId, other.Uid, 0);
                if (Role == CLIENT_ROLE_TYPE.CLIENT_ROLE_BROADCASTER) other.ChannelOnUserJoined?.Invoke(ChannelId, uid, 0);
            }
            return 0;
        }
        public int Publish() { if (!Joined) return -7; Published = true; return 0; }
        public int Unpublish() { Published = false; return 0; }
        public int MuteLocalVideoStream(bool mute) { LocalVideoMuted = mute; return 0; }
        public int MuteAllRemoteAudioStreams(bool mute) { RemoteAudioMuted = mute; return 0; }
        /// <summary>
        /// The remaining channels get no notice of the leave, unlike the SDK, which reports the
        /// user to them as offline.
        /// </summary>
        public int LeaveChannel()
        {
            if (!Joined) return 0;
            Joined = false;
            Published = false;
            lock (joined) joined.Remove(this);
            ChannelOnConnectionStateChanged?.Invoke(ChannelId, CONNECTION_STATE_TYPE.CONNECTION_STATE_DISCONNECTED, CONNECTION_CHANGED_REASON_TYPE.CONNECTION_CHANGED_LEAVE_CHANNEL);
            return 0;
        }
        public int ReleaseChannel() { LeaveChannel(); return 0; }
    }
}
