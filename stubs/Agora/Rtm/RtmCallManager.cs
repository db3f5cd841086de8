// Stand-in for the Agora Real-time Messaging SDK (agora_rtm): clients of one process reach each other through RtmHub.
// A local invitation reaches the callee's call manager as a remote invitation; the callee's answer comes back to the caller.
using System.Collections.Generic;
using System.Linq;

namespace agora_rtm
{
    public class RtmCallManager
    {
        readonly RtmClient client;
        readonly RtmCallEventHandler handler;
        readonly List<LocalInvitation> sent = new List<LocalInvitation>();

        internal RtmCallManager(RtmClient client, RtmCallEventHandler handler)
        {
            this.client = client;
            this.handler = handler ?? new RtmCallEventHandler();
        }

        public LocalInvitation CreateLocalCallInvitation(string calleeId)
        {
            return new LocalInvitation(calleeId);
        }

        public int SendLocalInvitation(LocalInvitation invitation)
        {
            if (!client.IsLoggedIn)
            {
                handler.OnLocalInvitationFailure?.Invoke(invitation, LOCAL_INVITATION_ERR_CODE.LOCAL_INVITATION_ERR_NOT_LOGGEDIN);
                return 0;
            }
            RtmClient callee = RtmHub.Find(invitation.GetCalleeId());
            if (callee == null || callee.CallManager == null)
            {
                handler.OnLocalInvitationFailure?.Invoke(invitation, LOCAL_INVITATION_ERR_CODE.LOCAL_INVITATION_ERR_PEER_OFFLINE);
                return 0;
            }
            invitation.remote = new RemoteInvitation(client.UserId, invitation, this);
            // Invitations stay pending until they are answered or cancelled; unlike in the SDK,
            // none ever fails with LOCAL_INVITATION_ERR_INVITATION_EXPIRE.
            lock (sent) sent.Add(invitation);
            // Raised synchronously before the call returns, whereas the SDK reports receipt
            // asynchronously once the callee's client has the invitation.
            handler.OnLocalInvitationReceivedByPeer?.Invoke(invitation);
            callee.CallManager.handler.OnRemoteInvitationReceived?.Invoke(invitation.remote);
            return 0;
        }

        public int CancelLocalInvitation(LocalInvitation invitation)
        {
            if (!Take(invitation)) return 1;
            RtmClient callee = RtmHub.Find(invitation.GetCalleeId());
            callee?.CallManager?.handler.OnRemoteInvitationCanceled?.Invoke(invitation.remote);
            handler.OnLocalInvitationCanceled?.Invoke(invitation);
            return 0;
        }

        public int AcceptRemoteInvitation(RemoteInvitation invitation)
        {
            if (!invitation.callerManager.Take(invitation.local))
            {
                handler.OnRemoteInvitationFailure?.Invoke(invitation, REMOTE_INVITATION_ERR_CODE.REMOTE_INVITATION_ERR_ACCEPT_FAILURE);
                return 1;
            }
            // Both sides hear of the answer before Accept returns, whereas the SDK delivers these
            // callbacks asynchronously.
            handler.OnRemoteInvitationAccepted?.Invoke(invitation);
            invitation.callerManager.handler.OnLocalInvitationAccepted?.Invoke(invitation.local, invitation.GetResponse());
            return 0;
        }

        public int RefuseRemoteInvitation(RemoteInvitation invitation)
        {
            if (!invitation.callerManager.Take(invitation.local)) return 1;
            handler.OnRemoteInvitationRefused?.Invoke(invitation);
            invitation.callerManager.handler.OnLocalInvitationRefused?.Invoke(invitation.local, invitation.GetResponse());
            return 0;
        }

        bool Take(LocalInvitation invitation)
        {
            lock (sent) return invitation != null && sent.Remove(invitation);
        }

        // The client signed out: its own pending knocks fail, and so do the knocks waiting for it.
        internal void DropAll()
        {
            List<LocalInvitation> mine;
            lock (sent) { mine = sent.ToList(); sent.Clear(); }
            foreach (LocalInvitation inv in mine)
            {
                RtmHub.Find(inv.GetCalleeId())?.CallManager?.handler.OnRemoteInvitationFailure?.Invoke(inv.remote, REMOTE_INVITATION_ERR_CODE.REMOTE_INVITATION_ERR_PEER_OFFLINE);
            }
            foreach (RtmCallManager caller in RtmHub.CallManagers().Where(m => m != this))
            {
                List<LocalInvitation> toMe;
                lock (caller.sent) { toMe = caller.sent.Where(i => i.GetCalleeId() == client.UserId).ToList(); caller.sent.RemoveAll(toMe.Contains); }
                foreach (LocalInvitation inv in toMe)
                {
                    handler.OnRemoteInvitationFailure?.Invoke(inv.remote, REMOTE_INVITATION_ERR_CODE.REMOTE_INVITATION_ERR_PEER_OFFLINE);
                    caller.handler.OnLocalInvitationFailure?.Invoke(inv, LOCAL_INVITATION_ERR_CODE.LOCAL_INVITATION_ERR_PEER_OFFLINE);
                }
            }
        }
    }
}
