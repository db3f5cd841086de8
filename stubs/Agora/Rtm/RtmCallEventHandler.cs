// Stand-in for the Agora Real-time Messaging SDK (agora_rtm): clients of one process reach each other through RtmHub.
using System;

namespace agora_rtm
{
    public class RtmCallEventHandler
    {
        public Action<LocalInvitation> OnLocalInvitationReceivedByPeer;
        public Action<LocalInvitation, string> OnLocalInvitationAccepted;
        public Action<LocalInvitation, string> OnLocalInvitationRefused;
        public Action<LocalInvitation> OnLocalInvitationCanceled;
        public Action<LocalInvitation, LOCAL_INVITATION_ERR_CODE> OnLocalInvitationFailure;
        public Action<RemoteInvitation> OnRemoteInvitationReceived;
        public Action<RemoteInvitation> OnRemoteInvitationAccepted;
        public Action<RemoteInvitation> OnRemoteInvitationRefused;
        public Action<RemoteInvitation> OnRemoteInvitationCanceled;
        public Action<RemoteInvitation, REMOTE_INVITATION_ERR_CODE> OnRemoteInvitationFailure;
    }
}
