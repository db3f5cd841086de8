/*
 * Guest-side RTM role that follows a room owner through channel attributes and asks the owner for
 * entry with a call invitation. Only guests run the base connection chain. After the channel join,
 * the guest fetches the channel attributes and then receives their updates. Both feed
 * UpdateChannelAttributes, which stores the owner id, owner status and user counts and raises
 * PropertyChanged. Learning the owner id triggers an online-status query that can move the status
 * between Online and Offline. InvitePeer sends this user's profile to the owner, and the call
 * callbacks map acceptance, refusal, failure or the owner leaving to OnOwnerAccepted or
 * OnOwnerCanceledOrFail.
 */
using System;
using System.ComponentModel;
using UnityEngine;
using VRMeeting.Data;
using agora_rtm;

namespace VRMeeting.UserRole
{
public class UserRoleRtmGhostHandler : UserRoleRtmBase, INotifyPropertyChanged
{
    /// <summary>
    /// Empty until an Owner attribute arrives; InvitePeer does nothing while it is empty.
    /// </summary>
    string ownerId = "";
    /// <summary>
    /// Stays Unknown until attributes or an online-status query set it.
    /// </summary>
    OwnerStatus ownerStatus = OwnerStatus.Unknown;
    int maxUsers = 1;
    int curUsers = 0;
    public OwnerStatus OwnerStatus => ownerStatus;
    public int MaxUsers => maxUsers;
    public int CurUsers => curUsers;
    public EventHandler OnOwnerAccepted;
    public EventHandler<OwnerResponse> OnOwnerCanceledOrFail;
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Created in InitRTM from the client, so it is null until the app id reply has arrived.
    /// </summary>
    RtmCallManager callManager;
    RtmCallEventHandler callEventHandler;

    /// <summary>
    /// The outstanding invitation; kept so that CancelInvite can cancel it, and cleared there.
    /// </summary>
    LocalInvitation invitation;


    /// <summary>
    /// Any role other than Guest returns before base.Awake, so no client, login or channel is ever
    /// created for it.
    /// </summary>
    protected override void Awake()
    {
        if (VRMeeting.Multiplayer.VRMeetingMultiplayerManager.instance.CurrentRoomUserRole
            != VRMeeting.Multiplayer.RoomUserRole.Guest)
        {
            Debug.Log(string.Format("UserRoleRtmGhostHandler::Awake {0}", VRMeeting.Multiplayer.VRMeetingMultiplayerManager.instance.CurrentRoomUserRole));
            return;
        }
        base.Awake();
    }
    /// <summary>
    /// The call manager needs the client created by base.InitRTM, so the base call has to come
    /// first.
    /// </summary>
    protected override void InitRTM(string appId)
    {
        base.InitRTM(appId);

        callEventHandler = new RtmCallEventHandler();
        callEventHandler.OnLocalInvitationAccepted = OnLocalInvitationAcceptedHandler;
        callEventHandler.OnLocalInvitationCanceled = OnLocalInvitationCanceledHandler;
        callEventHandler.OnLocalInvitationFailure = OnLocalInvitationFailureHandler;
        callEventHandler.OnLocalInvitationReceivedByPeer = OnLocalInvitationReceivedByPeerHandler;
        callEventHandler.OnLocalInvitationRefused = OnLocalInvitationRefusedHandler;
        callManager = rtmClient.GetRtmCallManager(callEventHandler);
    }

    /// <summary>
    /// Sends a call invitation to the owner. It needs ownerId from the attributes and callManager
    /// from InitRTM, so it only works after the join and attribute fetch have completed.
    /// </summary>
    public void InvitePeer()
    {
        if (string.IsNullOrEmpty(ownerId)) return;
        
        invitation = callManager.CreateLocalCallInvitation(ownerId);
        invitation.SetChannelId(ChannelName);

        // Content is comma-separated in a fixed order: RTM user id, profile name, profile id,
        // avatar index, avatar id, e.g. "id,name,pid,3,aid". The receiver has to split it in the
        // same order, and a comma inside the name would shift the fields.
        string myData = userId;
        myData += "," + VRMeetingDataManager.instance.UsersData.Me.Profile.Name;
        myData += "," + VRMeetingDataManager.instance.UsersData.Me.Profile.Id;
        myData += "," + VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.AvatarIndex.ToString();
        myData += "," + VRMeetingDataManager.instance.UsersData.Me.AvatarInfo.AvatarId;

        invitation.SetContent(myData);

        int rc = callManager.SendLocalInvitation(invitation);
        Debug.Log("UserRoleRtmGhostHandler::InvitePeer Send invitation to " + ownerId + " rc = " + rc);
    }

    /// <summary>
    /// Does nothing if no invitation is pending; clearing the field keeps a second call from
    /// cancelling the same invitation again.
    /// </summary>
    public void CancelInvite()
    {
        Debug.Log("UserRoleRtmGhostHandler::CancelInvite");
        if (invitation != null)
        {
            callManager.CancelLocalInvitation(invitation);
            invitation = null;
        }
    }

    void GetChannelAttributes()
    {
        Debug.Log("UserRoleRtmGhostHandler::GetChannelAttributes");

        // Random request id in the range 1 to int.MaxValue-2; the result handlers shown do not
        // match replies by this id.
        long requestId = UnityEngine.Random.Range(1, int.MaxValue-1);
        rtmClient.GetChannelAttributes(ChannelName, ref requestId);
    }

    /// <summary>
    /// Shared by the initial fetch and by later update pushes, so both paths set state the same
    /// way.
    /// </summary>
    void UpdateChannelAttributes(RtmChannelAttribute[] attributes)
    {
        Debug.Log("UserRoleRtmGhostHandler::UpdateChannelAttributes");
        // An empty attribute set is taken to mean no owner is present, so the status becomes
        // Offline.
        if (attributes.Length == 0)
        {
            Debug.Log("[UserRoleRtmGhostHandler] OnGetChannelAttributesResultHandler attributes is zero, set status to Offline");
            ownerStatus = OwnerStatus.Offline;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(OwnerStatus)));
        }
        foreach (var attribute in attributes)
        {
            // Keys are compared with the enum member names of
            // UserRoleRtmOwnerHandler.OwnerChannelAttributes, so the owner side has to write
            // attributes under exactly those names.
            if (attribute.GetKey() == UserRoleRtmOwnerHandler.OwnerChannelAttributes.Owner.ToString())
            {
                ownerId = attribute.GetValue();
                Debug.Log("[UserRoleRtmGhostHandler] OnGetChannelAttributesResultHandler ownerId is " + ownerId);

                string[] userId = new string[1];
                userId[0]= ownerId;
                long requestId = UnityEngine.Random.Range(1, int.MaxValue - 1);
                // The owner's presence is checked with a query, and the answer arrives in
                // OnQueryPeersOnlineStatusResultHandler.
                rtmClient.QueryPeersOnlineStatus(userId, ref requestId);
            }
            else if (attribute.GetKey() == UserRoleRtmOwnerHandler.OwnerChannelAttributes.OwnerStatus.ToString())
            {
                // The value has to be an integer string; int.Parse throws on anything else, and
                // the number is cast to OwnerStatus without a range check.
                ownerStatus = (OwnerStatus)int.Parse(attribute.GetValue());
                Debug.Log(string.Format("[UserRoleRtmGhostHandler] OnGetChannelAttributesResultHandler ownerStatus is {0}", OwnerStatus));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(OwnerStatus)));
            }
            else if (attribute.GetKey() == UserRoleRtmOwnerHandler.OwnerChannelAttributes.MaxUsers.ToString())
            {
                // Same integer-string rule applies to MaxUsers and CurUsers.
                maxUsers = int.Parse(attribute.GetValue());
                Debug.Log(string.Format("[UserRoleRtmGhostHandler] OnGetChannelAttributesResultHandler maxUsers is {0}", MaxUsers));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(MaxUsers)));
            }
            else if (attribute.GetKey() == UserRoleRtmOwnerHandler.OwnerChannelAttributes.CurUsers.ToString())
            {
                curUsers = int.Parse(attribute.GetValue());
                Debug.Log(string.Format("[UserRoleRtmGhostHandler] OnGetChannelAttributesResultHandler curUsers is {0}", CurUsers));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(CurUsers)));
            }
        }
    }
    protected override void OnGetChannelAttributesResultHandler(int id, long requestId, RtmChannelAttribute[] attributes, int numberOfAttributes, ATTRIBUTE_OPERATION_ERR errorCode)
    {
        base.OnGetChannelAttributesResultHandler(id, requestId, attributes, numberOfAttributes, errorCode);
        UpdateChannelAttributes(attributes);
    }
    protected override void OnChannelAttributeUpdated(int id, RtmChannelAttribute[] attributesList, int numberOfAttributes)
    {
        base.OnChannelAttributeUpdated(id, attributesList, numberOfAttributes);
        UpdateChannelAttributes(attributesList);
    }
    /// <summary>
    /// Only entries for the current ownerId count; status entries for other peers are ignored.
    /// </summary>
    protected override void OnQueryPeersOnlineStatusResultHandler(int id, long requestId, PeerOnlineStatus[] peersStatus, int peerCount, QUERY_PEERS_ONLINE_STATUS_ERR errorCode)
    {
        base.OnQueryPeersOnlineStatusResultHandler(id, requestId, peersStatus, peerCount, errorCode);
        foreach (var peerStatus in peersStatus)
        {
            if (peerStatus.peerId == ownerId)
            {
                Debug.Log(string.Format("[UserRoleRtmGhostHandler] OnQueryPeersOnlineStatusResultHandler ownerId is {0}", peerStatus.onlineState));

                if (peerStatus.onlineState == PEER_ONLINE_STATE.PEER_ONLINE_STATE_ONLINE)
                {
                    // Being online only moves Offline to Online, so an owner's Unknown or any
                    // other status from the attributes is left as it is.
                    if (OwnerStatus == OwnerStatus.Offline)
                    {
                        ownerStatus = OwnerStatus.Online;
                        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(OwnerStatus)));
                    }
                }
                else
                {
                    // Any state other than online forces Offline and notifies listeners, whatever
                    // the previous status was.
                    ownerStatus = OwnerStatus.Offline;
                    PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(OwnerStatus)));
                }
            }
        }
    }
    protected override void OnJoinSuccessHandler(int id)
    {
        base.OnJoinSuccessHandler(id);
        // Attributes are fetched only after the join succeeds, so ChannelName already holds the
        // room id.
        GetChannelAttributes();
    }
    protected override void OnMemberLeftHandler(int id, RtmChannelMember member)
    {
        base.OnMemberLeftHandler(id, member);
        // The owner leaving the channel is reported with OwnerIsLeft.
        if (member.GetUserId() == ownerId) OnOwnerCanceledOrFail?.Invoke(this, OwnerResponse.OwnerIsLeft);
    }

    private void OnLocalInvitationReceivedByPeerHandler(LocalInvitation localInvitation)
    {
        Debug.Log(string.Format("UserRoleRtmGhostHandler::OnLocalInvitationReceived channel:{0}, callee:{1}"
            , localInvitation.GetChannelId(), localInvitation.GetCalleeId()));
    }
    private void OnLocalInvitationCanceledHandler(LocalInvitation localInvitation)
    {
        Debug.Log(string.Format("UserRoleRtmGhostHandler::OnLocalInvitationCanceled channel:{0}, callee:{1}"
            , localInvitation.GetChannelId(), localInvitation.GetCalleeId()));
    }
    private void OnLocalInvitationFailureHandler(LocalInvitation localInvitation, LOCAL_INVITATION_ERR_CODE errorCode)
    {
        Debug.Log(string.Format("UserRoleRtmGhostHandler::OnLocalInvitationFailure channel:{0}, callee:{1} error:{2}"
            , localInvitation.GetChannelId(), localInvitation.GetCalleeId(), errorCode));
        // Invitation failures are reported as OwnerResponse.Failure.
        OnOwnerCanceledOrFail?.Invoke(this, OwnerResponse.Failure);
    }
    private void OnLocalInvitationAcceptedHandler(LocalInvitation localInvitation, String response)
    {
        Debug.Log(string.Format("UserRoleRtmGhostHandler::OnLocalInvitationAccepted channel:{0}, callee:{1}"
            , localInvitation.GetChannelId(), localInvitation.GetCalleeId()));
        OnOwnerAccepted?.Invoke(this, EventArgs.Empty);
    }
    private void OnLocalInvitationRefusedHandler(LocalInvitation localInvitation, string response)
    {
        Debug.Log(string.Format("OnLocalInvitationRefused channel:{0}, callee:{1} response:{2}"
            , localInvitation.GetChannelId(), localInvitation.GetCalleeId(), response));

        // The owner's refusal text is turned into an OwnerResponse so subscribers get a reason.
        var responseEnum = RefuseResponseToEnum(response);

        OnOwnerCanceledOrFail?.Invoke(this, responseEnum);
    }
    private OwnerResponse RefuseResponseToEnum(string response)
    {
        OwnerResponse result = OwnerResponse.UserRefused;
        try
        {
            // Enum.TryParse matches the text against OwnerResponse names, is case-sensitive, and
            // also accepts numeric strings. When nothing matches it writes the enum's default
            // value into result.
            Enum.TryParse(response, out result);
        } catch (Exception e)
        {
            Debug.Log(e.ToString());
        }
       
        return result;
    }
    
}
}
