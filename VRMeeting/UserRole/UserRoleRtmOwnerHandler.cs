/*
 * Runs the owner side of the office's RTM channel. InitRTM routes the call manager's
 * remote-invitation callbacks into this class. When a guest knocks, the content is parsed into
 * UserInviteEventArgs, the invitation is stored under the caller id and OnUserInvited fires. The
 * device then answers through AcceptUserToJoinRoom or DenyUserToJoinRoom, which take the stored
 * invitation out. Owner attributes live in a local dictionary, and the whole set is pushed to the
 * channel on join and again on every change made while joined.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using agora_rtm;
using VRMeeting.Data;

namespace VRMeeting.UserRole
{
/// <summary>
/// The personal office owner's side of the office channel: publishes who owns the office, its status and how many
/// users it takes as channel attributes, and turns knocks (invitations of guests) into events the device answers.
/// </summary>
public class UserRoleRtmOwnerHandler : UserRoleRtmBase
{
    /// <summary>
    /// Member names double as channel attribute keys through ToString, so renaming a member changes
    /// the key that other clients read.
    /// </summary>
    public enum OwnerChannelAttributes
    {
        Owner,
        OwnerStatus,
        MaxUsers,
        CurUsers,
    }

    public class UserInviteEventArgs : EventArgs
    {
        public string userId;
        public string userName;
        public string userGuid;
        public int avatarIndex;
        public string avatarId;
    }

    public event EventHandler<UserInviteEventArgs> OnUserInvited;
    public event EventHandler<string> OnUserInvitedCancel;
    public event EventHandler<string> OnUserInvitedFail;

    RtmCallManager callManager;
    RtmCallEventHandler callEventHandler;
    /// <summary>
    /// Pending knocks keyed by caller id. A second knock from the same caller replaces the first,
    /// and accept, deny, cancel and failure all remove the entry.
    /// </summary>
    readonly Dictionary<string, RemoteInvitation> invitations = new Dictionary<string, RemoteInvitation>();
    /// <summary>
    /// Local copy of every attribute set so far; each publish sends all of it, not just the key
    /// that changed.
    /// </summary>
    readonly Dictionary<string, string> ownerAttributes = new Dictionary<string, string>();
    bool isJoined;

    protected override void Awake()
    {
        // For guests base.Awake is skipped, so the base start-up never runs and this handler stays
        // idle on a guest's device.
        if (VRMeeting.Multiplayer.VRMeetingMultiplayerManager.instance.CurrentRoomUserRole
            == VRMeeting.Multiplayer.RoomUserRole.Guest)
        {
            Debug.Log(string.Format("UserRoleRtmOwnerHandler::Awake {0}", VRMeeting.Multiplayer.VRMeetingMultiplayerManager.instance.CurrentRoomUserRole));
            return;
        }
        base.Awake();
    }

    protected override void InitRTM(string appId)
    {
        base.InitRTM(appId);

        callEventHandler = new RtmCallEventHandler();
        callEventHandler.OnRemoteInvitationReceived = OnRemoteInvitationReceivedHandler;
        callEventHandler.OnRemoteInvitationCanceled = OnRemoteInvitationCanceledHandler;
        callEventHandler.OnRemoteInvitationFailure = OnRemoteInvitationFailureHandler;
        // Keeping callManager is what lets AcceptUserToJoinRoom and DenyUserToJoinRoom answer the
        // stored invitations later.
        callManager = rtmClient.GetRtmCallManager(callEventHandler);
    }

    protected override void OnJoinSuccessHandler(int id)
    {
        isJoined = true;
        ownerAttributes[OwnerChannelAttributes.Owner.ToString()] = userId;
        // Owner is always overwritten with this user. A status set through SetOwnerAttribute
        // before joining is kept, and only when none was set does it default to Online.
        if (!ownerAttributes.ContainsKey(OwnerChannelAttributes.OwnerStatus.ToString()))
        {
            ownerAttributes[OwnerChannelAttributes.OwnerStatus.ToString()] = ((int)OwnerStatus.Online).ToString();
        }
        PublishAttributes();
        base.OnJoinSuccessHandler(id);
    }

    protected override void OnLeaveHandler(int id, LEAVE_CHANNEL_ERR errorCode)
    {
        isJoined = false;
        base.OnLeaveHandler(id, errorCode);
    }

    public void SetOwnerAttribute(OwnerChannelAttributes key, string value)
    {
        ownerAttributes[key.ToString()] = value;
        // Before joining, the value is only stored; OnJoinSuccessHandler publishes it later
        // together with the rest.
        if (isJoined)
        {
            PublishAttributes();
        }
    }

    void PublishAttributes()
    {
        var attributes = new List<RtmChannelAttribute>();
        foreach (var pair in ownerAttributes)
        {
            attributes.Add(new RtmChannelAttribute().SetKey(pair.Key).SetValue(pair.Value));
        }
        // The request id filled in by the call is never read afterwards.
        long requestId = 0;
        rtmClient.AddOrUpdateChannelAttributes(ChannelName, attributes.ToArray(), true, ref requestId);
    }

    public void AcceptUserToJoinRoom(string viveportUserId)
    {
        RemoteInvitation invitation;
        if (!invitations.TryGetValue(viveportUserId, out invitation))
        {
            Debug.LogError("[UserRoleRtmOwnerHandler] No knock from " + viveportUserId + " to accept");
            return;
        }
        // Removing the entry before answering means a repeated accept or deny for the same user
        // hits the error branch instead of answering twice.
        invitations.Remove(viveportUserId);
        callManager.AcceptRemoteInvitation(invitation);
    }

    public void DenyUserToJoinRoom(string viveportUserId, OwnerResponse denyReason)
    {
        RemoteInvitation invitation;
        if (!invitations.TryGetValue(viveportUserId, out invitation))
        {
            Debug.LogError("[UserRoleRtmOwnerHandler] No knock from " + viveportUserId + " to deny");
            return;
        }
        invitations.Remove(viveportUserId);
        // The response is the OwnerResponse member name as text, not its numeric value.
        invitation.SetResponse(denyReason.ToString());
        callManager.RefuseRemoteInvitation(invitation);
    }

    // The guest's content is "viveportId,name,userGuid,avatarIndex,avatarId" (UserRoleRtmGhostHandler.InvitePeer);
    // only the name may hold commas, so it is all between the first field and the last three.
    void OnRemoteInvitationReceivedHandler(RemoteInvitation invitation)
    {
        string[] fields = (invitation.GetContent() ?? "").Split(',');
        // Example: content "id,Ann, B,g1,3,a7" splits into six parts. Joining Length - 4 = 2 parts
        // back together gives [id, "Ann, B", g1, 3, a7].
        if (fields.Length > 5)
        {
            fields = new[] { fields[0], string.Join(",", fields, 1, fields.Length - 4), fields[fields.Length - 3], fields[fields.Length - 2], fields[fields.Length - 1] };
        }
        var args = new UserInviteEventArgs();
        // The id comes from the RTM caller, not from the first content field, which is never read.
        args.userId = invitation.GetCallerId();
        // Short or null content still works: missing text fields become empty and the avatar index
        // stays 0. The index also stays 0 when the fourth field is not a number, because TryParse
        // then yields 0.
        args.userName = fields.Length > 1 ? fields[1] : "";
        args.userGuid = fields.Length > 2 ? fields[2] : "";
        int avatarIndex = 0;
        if (fields.Length > 3)
        {
            int.TryParse(fields[3], out avatarIndex);
        }
        args.avatarIndex = avatarIndex;
        args.avatarId = fields.Length > 4 ? fields[4] : "";
        invitations[args.userId] = invitation;
        Debug.Log("[UserRoleRtmOwnerHandler] Knock from " + args.userId + " " + args.userName);
        // The invitation is stored before the event fires, so a subscriber may accept or deny it
        // from inside its handler.
        OnUserInvited?.Invoke(this, args);
    }

    void OnRemoteInvitationCanceledHandler(RemoteInvitation invitation)
    {
        invitations.Remove(invitation.GetCallerId());
        OnUserInvitedCancel?.Invoke(this, invitation.GetCallerId());
    }

    void OnRemoteInvitationFailureHandler(RemoteInvitation invitation, REMOTE_INVITATION_ERR_CODE errorCode)
    {
        Debug.Log("[UserRoleRtmOwnerHandler] Knock from " + invitation.GetCallerId() + " failed: " + errorCode);
        invitations.Remove(invitation.GetCallerId());
        OnUserInvitedFail?.Invoke(this, invitation.GetCallerId());
    }
}
}
