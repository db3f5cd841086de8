/*
 * Connects the local user to a realtime messaging channel for the current meeting room through a
 * fixed chain of asynchronous steps. Awake asks a web service for the app id, whose reply builds
 * the RTM client and wires its event handlers, then asks for an access token, whose reply logs the
 * client in. A successful login creates and joins the channel named by the current room id, and
 * only a successful join marks the object connected and raises OnJoinedChannelSuccess. Token,
 * login and join failures raise OnJoinedChannelFail. Subclasses extend the chain by overriding the
 * virtual steps and handlers and calling the base versions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using System.Linq;
using agora_rtm;
using VRMeeting.Data;

namespace VRMeeting.UserRole
{
/// <summary>
/// MonoBehaviour base for RTM roles; it owns the client and channel and releases both when
/// destroyed.
/// </summary>
public class UserRoleRtmBase : MonoBehaviour
{
    /// <summary>
    /// Set to true only in OnJoinSuccessHandler, so IsConnected reports whether the channel join
    /// has completed.
    /// </summary>
    bool isConnected = false;
    public bool IsConnected()
    {
        return isConnected;
    }
    /// <summary>
    /// Starts the connection chain; requires VRMeetingDataManager.instance and the current file
    /// room data to be ready, because the session token is read at once.
    /// </summary>
    protected virtual void Awake()
    {
        VrMeetingWebServiceHelperForAgoraToken webServiceHelper = new VrMeetingWebServiceHelperForAgoraToken();
        AgoraRequestAppIdInputData inData = new AgoraRequestAppIdInputData();
        inData.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;

        // Both callbacks arrive later, so nothing RTM-related exists until
        // OnGetAppIdRequestComplete runs.
        webServiceHelper.GetAppIdRequest(inData, OnGetAppIdRequestComplete, OnGetAppIdRequestRequestFailed);
    }
    /// <summary>
    /// Leaves and logs out before disposing, and disposes the channel before the client that
    /// created it; the null checks make this safe when the chain never got as far as InitRTM or
    /// JoinChannel.
    /// </summary>
    protected virtual void OnDestroy()
    {
        LeaveChannel();
        Logout();
        if (channel != null)
        {
            channel.Dispose();
            channel = null;
        }
        if (rtmClient != null)
        {
            rtmClient.Dispose();
            rtmClient = null;
        }
    }
    #region WebService
    void OnGetAppIdRequestComplete(string inStr)
    {
        AppIdData appId = JsonUtility.FromJson<AppIdData>(inStr);

        StringBuilder logAppId = new StringBuilder(appId.appId);
        // Masks the id for logging by keeping the first three and last four characters: a
        // 32-character id loses 25 characters and becomes three chars, six asterisks, four chars.
        // The id needs at least seven characters, since a negative count makes Remove throw.
        logAppId = logAppId.Remove(3, appId.appId.Length - 7);
        logAppId = logAppId.Insert(3, "******");
        Debug.Log(string.Format("UserRoleRtmBase::OnGetAppIdRequestComplete {0}", logAppId));

        // InitRTM has to run before Login, because the token reply calls rtmClient.Login and
        // expects the client to exist.
        InitRTM(appId.appId);
        Login();
        Debug.Log("[UserRoleRtmBase][OnGetAppIdRequestComplete][Leave]");
    }
    /// <summary>
    /// Only logs, so OnJoinedChannelFail is not raised when the app id cannot be fetched.
    /// </summary>
    void OnGetAppIdRequestRequestFailed(string inErr)
    {
        Debug.LogError("[UserRoleRtmBase][OnGetAppIdRequestRequestFailed] Err : " + inErr);
    }
    #endregion WebService

    /// <summary>
    /// Creates the client and both handler objects, then routes every SDK callback to the virtual
    /// handlers so subclasses can override them.
    /// </summary>
    protected virtual void InitRTM(string appId)
    {
        clientEventHandler = new RtmClientEventHandler();
        channelEventHandler = new RtmChannelEventHandler();
        rtmClient = new RtmClient(appId, clientEventHandler);

        #region RtmErrorLog
        // Get log folder path
        if (CommonComponent.LogManager.LogManager.instance != null)
        {
            // The SDK log file is written into the app's log folder, and the same path is handed
            // to the log manager.
            string logPath = Path.Combine(CommonComponent.LogManager.LogManager.instance.LogFolderPath(), "agorartmsdk.log");
            rtmClient.SetLogFile(logPath);

            CommonComponent.LogManager.LogManager.instance.OnFileArchived(logPath);
        }

        #endregion RtmErrorLog

        // The handlers are assigned here, before Login is called, so the login callbacks are
        // already routed when they fire.
        clientEventHandler.OnQueryPeersOnlineStatusResult = OnQueryPeersOnlineStatusResultHandler;
        clientEventHandler.OnLoginSuccess = OnClientLoginSuccessHandler;
        clientEventHandler.OnLoginFailure = OnClientLoginFailureHandler;
        clientEventHandler.OnMessageReceivedFromPeer = OnMessageReceivedFromPeerHandler;
        clientEventHandler.OnConnectionStateChanged = OnConnectionStateChangedHandler;
        clientEventHandler.OnGetChannelAttributesResult = OnGetChannelAttributesResultHandler;

        // channelEventHandler is only attached to a channel later, when JoinChannel passes it to
        // CreateChannel.
        channelEventHandler.OnJoinSuccess = OnJoinSuccessHandler;
        channelEventHandler.OnJoinFailure = OnJoinFailureHandler;
        channelEventHandler.OnLeave = OnLeaveHandler;
        channelEventHandler.OnAttributesUpdated = OnChannelAttributeUpdated;
        channelEventHandler.OnMessageReceived = OnChannelMessageReceivedHandler;
        channelEventHandler.OnGetMembers = OnGetMembersHandler;
        channelEventHandler.OnMemberCountUpdated = OnMemberCountUpdatedHandler;
        channelEventHandler.OnMemberJoined = OnMemberJoinedHandler;
        channelEventHandler.OnMemberLeft = OnMemberLeftHandler;
    }

    /// <summary>
    /// Fetches an RTM access token for this user; the login itself happens in
    /// OnGetAccessTokenRequestComplete.
    /// </summary>
    protected virtual void Login()
    {
        Debug.Log("UserRoleRtmBase::Login");
        
        VrMeetingWebServiceHelperForAgoraToken webServiceHelper = new VrMeetingWebServiceHelperForAgoraToken();
        AgoraRTMRequestAccessTokenInputData inData = new AgoraRTMRequestAccessTokenInputData();
        // The token is requested for the same profile id that is later passed to rtmClient.Login
        // as userId, so the two have to stay in step.
        inData.uid = VRMeetingDataManager.instance.UsersData.Me.Profile.ViveportId;
        inData.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;

        webServiceHelper.GetRTMAccessTokenRequest(inData, OnGetAccessTokenRequestComplete, OnGetAccessTokenRequestFailed);
    }
    void OnGetAccessTokenRequestComplete(string inStr)
    {
        Debug.Log("UserRoleRtmBase::OnGetAccessTokenRequestComplete");

        AccessTokenData token = JsonUtility.FromJson<AccessTokenData>(inStr);

        StringBuilder logToken = new StringBuilder(token.token);
        // Same three-plus-four masking as the app id; the token needs at least seven characters.
        logToken = logToken.Remove(3, logToken.Length - 7);
        logToken = logToken.Insert(3, "******");
        // userId is stored here so that Logout, logging and subclasses see the id the client
        // logged in with.
        userId = VRMeetingDataManager.instance.UsersData.Me.Profile.ViveportId;
        Debug.Log(string.Format("UserRoleRtmBase::OnGetAccessTokenRequestComplete {0} {1}", logToken, userId));
        rtmClient.Login(token.token, userId);
        Debug.Log("[UserRoleRtmBase][OnGetAccessTokenRequestComplete][Leave] " + VRMeetingDataManager.instance.UsersData.Me.Profile.Id);
    }
    void OnGetAccessTokenRequestFailed(string inErr)
    {
        Debug.LogError("[UserRoleRtmBase][OnGetAccessTokenRequestFailed] Err : " + inErr);
        // A token failure is reported to subscribers as a join failure.
        OnJoinedChannelFail?.Invoke(this, EventArgs.Empty);
    }
    protected virtual void Logout()
    {
        Debug.Log("UserRoleRtmBase::Logout " + userId);
        if (rtmClient != null) rtmClient.Logout();
    }
    protected virtual void LeaveChannel()
    {
        if (channel != null) channel.Leave();
    }
    /// <summary>
    /// Logs only the first peer's status and does nothing for an empty array.
    /// </summary>
    protected virtual void OnQueryPeersOnlineStatusResultHandler(int id, long requestId, PeerOnlineStatus[] peersStatus, int peerCount, QUERY_PEERS_ONLINE_STATUS_ERR errorCode)
    {
        if (peersStatus.Length > 0)
        {
            Debug.Log("[UserRoleRtmBase]OnQueryPeersOnlineStatusResultHandler requestId = " + requestId + " peersStatus: peerId=" + peersStatus[0].peerId
            + " online=" + peersStatus[0].isOnline + " onlinestate=" + peersStatus[0].onlineState);
        }
    }

    protected string userId = "";
    /// <summary>
    /// Placeholder name used until JoinChannel replaces it with the meeting room id.
    /// </summary>
    protected string ChannelName = "test";
    /// <summary>
    /// Raised once the channel join succeeds, after isConnected has been set.
    /// </summary>
    public EventHandler OnJoinedChannelSuccess;

    /// <summary>
    /// Raised on access-token, login or channel-join failure.
    /// </summary>
    public EventHandler OnJoinedChannelFail;

    protected RtmClient rtmClient;
    protected RtmChannel channel;
    protected RtmClientEventHandler clientEventHandler;
    protected RtmChannelEventHandler channelEventHandler;

    /// <summary>
    /// Setting isConnected before invoking the event lets subscribers see IsConnected() as true
    /// inside their handlers.
    /// </summary>
    protected virtual void OnJoinSuccessHandler(int id)
    {
        Debug.Log("[UserRoleRtmBase]channel:"+ChannelName+" OnJoinSuccess id = " + id);
        isConnected = true;
        OnJoinedChannelSuccess?.Invoke(this, EventArgs.Empty);
    }
    protected virtual void OnJoinFailureHandler(int id, JOIN_CHANNEL_ERR errorCode)
    {
        Debug.Log("[UserRoleRtmBase]channel OnJoinFailure  id = " + id + " errorCode = " + errorCode);
        OnJoinedChannelFail?.Invoke(this, EventArgs.Empty);
    }
    protected virtual void OnClientLoginSuccessHandler(int id)
    {
        Debug.Log("[UserRoleRtmBase]client login successful! id = " + id);
        // Joining waits for a successful login, so the channel is only created on an authenticated
        // client.
        JoinChannel();
    }
    /// <summary>
    /// The channel is kept in the field so that LeaveChannel and OnDestroy can leave and dispose
    /// it.
    /// </summary>
    protected virtual void JoinChannel()
    {
        // The channel name comes from the meeting room data, not the file room data used for the
        // tokens.
        ChannelName = VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.RoomId;
        channel = rtmClient.CreateChannel(ChannelName, channelEventHandler);
        channel.Join();
    }
    protected virtual void OnClientLoginFailureHandler(int id, LOGIN_ERR_CODE errorCode)
    {
        Debug.Log("[UserRoleRtmBase]client login unsuccessful! id = " + id + " errorCode = " + errorCode);

        OnJoinedChannelFail?.Invoke(this, EventArgs.Empty);
    }
    protected virtual void OnChannelAttributeUpdated(int id, RtmChannelAttribute[] attributesList, int numberOfAttributes)
    {
        Debug.Log("[UserRoleRtmBase] Attribute Updated id = " + id + " attributesList = " + attributesList + "nums: " + numberOfAttributes);
    }
    
    protected virtual void OnLeaveHandler(int id, LEAVE_CHANNEL_ERR errorCode)
    {
        Debug.Log("[UserRoleRtmBase]client on leave id = " + id + " errorCode = " + errorCode);
    }
    protected virtual void OnChannelMessageReceivedHandler(int id, string userId, TextMessage message)
    {
        Debug.Log("[UserRoleRtmBase]client OnChannelMessageReceived id = " + id + ", from user:" + userId + " text:" + message.GetText());
    }
    protected virtual void OnGetChannelAttributesResultHandler(int id, long requestId, RtmChannelAttribute[] attributes, int numberOfAttributes, ATTRIBUTE_OPERATION_ERR errorCode)
    {
        Debug.Log("[UserRoleRtmBase]client OnGetChannelAttributesResultHandler id = " + id + ", from user:" + userId + " numberOfAttributes:" + numberOfAttributes);
    }
    protected virtual void OnGetMembersHandler(int id, RtmChannelMember[] members, int userCount, GET_MEMBERS_ERR errorCode)
    {
        if (errorCode == GET_MEMBERS_ERR.GET_MEMBERS_ERR_OK)
        {
            foreach (var member in members)
            {
            }
        }
    }
    protected virtual void OnMessageReceivedFromPeerHandler(int id, string peerId, TextMessage message)
    {
        Debug.Log("[UserRoleRtmBase]client OnMessageReceivedFromPeer id = " + id + ", from user:" + peerId + " text:" + message.GetText());
    }

    protected virtual void OnMemberCountUpdatedHandler(int id, int memberCount)
    {
        Debug.Log("[UserRoleRtmBase]Member count changed to:" + memberCount);
    }

    protected virtual void OnMemberJoinedHandler(int id, RtmChannelMember member)
    {
        Debug.Log("[UserRoleRtmBase]channel OnMemberJoinedHandler member ID=" + member.GetUserId() + " channelId = " + member.GetChannelId());
    }
    protected virtual void OnMemberLeftHandler(int id, RtmChannelMember member)
    {
        Debug.Log("[UserRoleRtmBase]channel OnMemberLeftHandler member ID=" + member.GetUserId() + " channelId = " + member.GetChannelId());
    }
    protected virtual void OnSendMessageResultHandler(int id, long messageId, PEER_MESSAGE_ERR_CODE errorCode)
    {
        Debug.Log(string.Format("[UserRoleRtmBase]Sent message with id:{0} MessageId:{1} errorCode:{2}", id, messageId, errorCode));
    }

    protected virtual void OnConnectionStateChangedHandler(int id, CONNECTION_STATE state, CONNECTION_CHANGE_REASON reason)
    {
        Debug.Log(string.Format("[UserRoleRtmBase]connection state changed id:{0} state:{1} reason:{2}", id, state, reason));
    }
}
}
