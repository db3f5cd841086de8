/*
 * Wraps one RTM channel in a MonoBehaviour. Init asks the shared core to create the channel with
 * an event handler, JoinChannel joins it, and the SDK's channel events come back through the
 * virtual handlers, which subclasses can override. The join callback and member-left callback
 * passed in are stored and fired from those handlers. isJoined is set on join success and cleared
 * on the leave event. UnInit leaves the channel and drops the core and handler, so Init can run
 * again.
 */
using agora_rtm;
using UnityEngine;
using static VRMeeting.RemoteDesktop.SyncRTMCore;

namespace VRMeeting.RemoteDesktop
{

    /// <summary>
    /// Sync RTM Channel Base Ctrl
    /// </summary>
    public class SyncRTMChannelBaseCtrl : MonoBehaviour
    {
        /// <summary>
        /// rtm core
        /// </summary>
        protected SyncRTMCore rtmCore = null;

        /// <summary>
        /// rtm channel
        /// </summary>
        protected RtmChannel channel = null;

        /// <summary>
        /// rtm channel event handler
        /// </summary>
        protected RtmChannelEventHandler channelEventHandler = null;

        /// <summary>
        /// channel name
        /// </summary>
        protected string channelName = null;
        /// <summary>
        /// public channelName
        /// </summary>
        public string ChannelName
        {
            get { return this.channelName; }
        }

        /// <summary>
        /// is channel joined
        /// </summary>
        protected bool isJoined = false;
        /// <summary>
        /// public IsJoined
        /// </summary>
        public bool IsJoined
        {
            get { return this.isJoined; }
        }

        /// <summary>
        /// callback function after join channel
        /// </summary>
        protected System.Action<bool, string> joinChannelCallback;

        /// <summary>
        /// callback function when someone left channel
        /// </summary>
        protected System.Action<string> someoneExitCallback;

        /// <summary>
        /// Init function
        /// </summary>
        /// <param name="rtmCore">rtm core</param>
        /// <param name="channelName">channel Name </param>
        public void Init(SyncRTMCore rtmCore, string channelName, RtmChannelEventHandler newChannelEventHandler = null)
        {
            // A controller holds at most one channel. While one exists, Init is ignored entirely,
            // including a new name or core, until UnInit clears it.
            if (this.channel != null)
            {
                Debug.LogWarning("SyncRTMChannelBaseCtrl::Init channel is not null, don't init");
                return;
            }

            Debug.Log("SyncRTMChannelBaseCtrl::Init " + SyncRTMUtils.GetHideString(channelName));
            this.rtmCore = rtmCore;
            this.channelName = channelName;

            // A caller-supplied handler replaces the default wiring. None of the handlers below
            // then run, so isJoined and the stored callbacks change only if that handler changes
            // them.
            if (newChannelEventHandler != null)
            {
                this.channelEventHandler = newChannelEventHandler;
            }
            else
            {
                Debug.Log("SyncRTMChannelBaseCtrl::Init new RtmChannelEventHandler");
                this.channelEventHandler = new RtmChannelEventHandler();

                this.channelEventHandler.OnJoinSuccess = this.OnJoinSuccessHandler;
                this.channelEventHandler.OnJoinFailure = this.OnJoinFailureHandler;
                this.channelEventHandler.OnLeave = this.OnLeaveHandler;
                this.channelEventHandler.OnAttributesUpdated = this.OnChannelAttributeUpdated;
                this.channelEventHandler.OnMessageReceived = this.OnChannelMessageReceivedHandler;
                this.channelEventHandler.OnGetMembers = this.OnGetMembersHandler;
                this.channelEventHandler.OnMemberCountUpdated = this.OnMemberCountUpdatedHandler;
                this.channelEventHandler.OnMemberJoined = this.OnMemberJoinedHandler;
                this.channelEventHandler.OnMemberLeft = this.OnMemberLeftHandler;
            }

            // Only creates the channel object; nothing is joined until JoinChannel runs.
            this.channel = this.rtmCore.CreateChannel(channelName, this.channelEventHandler);
        }

        /// <summary>
        /// UnInit
        /// </summary>
        public void UnInit()
        {
            Debug.Log("SyncRTMChannelBaseCtrl::UnInit");
            if (this.channel != null)
            {
                // Leaves before dropping the reference. isJoined is not touched here; only
                // OnLeaveHandler resets it.
                this.channel.Leave();
                this.channel = null;
            }
            // Clearing the core and handler, along with the null channel, lets the next Init start
            // from scratch.
            this.rtmCore = null;
            this.channelEventHandler = null;
        }

        /// <summary>
        /// Join channel
        /// </summary>
        public virtual void JoinChannel(System.Action<bool, string> callback, System.Action<string> exitCallback = null)
        {
            // The callback is stored before the null check so that a missing channel is reported
            // through it as "channel is null"; the exit callback is stored only when a join is
            // attempted.
            this.joinChannelCallback = callback;
            if (this.channel == null)
            {
                Debug.LogError("SyncRTMChannelBaseCtrl::JoinChannel channel is null");
                this.joinChannelCallback?.Invoke(false, "channel is null");
                return;
            }

            this.someoneExitCallback = exitCallback;
            Debug.Log("SyncRTMChannelBaseCtrl::JoinChannel");
            // The outcome arrives through OnJoinSuccessHandler or OnJoinFailureHandler, each of
            // which invokes the stored callback.
            this.channel.Join();
        }

        /// <summary>
        /// On join channel success
        /// </summary>
        /// <param name="id">session id</param>
        protected virtual void OnJoinSuccessHandler(int id)
        {
            Debug.Log("[SyncRTMChannelBaseCtrl] channel:" + SyncRTMUtils.GetHideString(this.channelName) + " OnJoinSuccess id = " + id);
            this.isJoined = true;
            this.joinChannelCallback?.Invoke(true, string.Empty);
        }

        /// <summary>
        /// On join channel failed
        /// </summary>
        /// <param name="id">session id</param>
        /// <param name="errorCode">error code</param>
        protected virtual void OnJoinFailureHandler(int id, JOIN_CHANNEL_ERR errorCode)
        {
            Debug.Log("[SyncRTMChannelBaseCtrl] channel OnJoinFailure  id = " + id + " errorCode = " + errorCode);
            // A failure reports the name of the SDK error code as the error string and leaves
            // isJoined unchanged.
            this.joinChannelCallback?.Invoke(false, errorCode.ToString());
        }

        /// <summary>
        /// On leaved channel
        /// </summary>
        /// <param name="id">session id</param>
        /// <param name="errorCode">error code</param>
        protected virtual void OnLeaveHandler(int id, LEAVE_CHANNEL_ERR errorCode)
        {
            Debug.Log("[SyncRTMChannelBaseCtrl] client on leave id = " + id + " errorCode = " + errorCode);
            // The only place isJoined returns to false.
            this.isJoined = false;
        }

        /// <summary>
        /// On channel attribute updated
        /// </summary>
        /// <param name="id">session id</param>
        /// <param name="attributesList">attribute list</param>
        /// <param name="numberOfAttributes">number of attributes</param>
        protected virtual void OnChannelAttributeUpdated(int id, RtmChannelAttribute[] attributesList, int numberOfAttributes)
        {
            Debug.Log("[SyncRTMChannelBaseCtrl] Attribute Updated id = " + id + " attributesList = " + attributesList + "nums: " + numberOfAttributes);
        }

        /// <summary>
        /// On channel got message
        /// </summary>
        /// <param name="id">session id</param>
        /// <param name="userId">user id</param>
        /// <param name="message">message</param>
        protected virtual void OnChannelMessageReceivedHandler(int id, string userId, TextMessage message)
        {
            // The base version only logs the sender and text; nothing here parses incoming channel
            // messages.
            Debug.Log("[SyncRTMChannelBaseCtrl] client OnChannelMessageReceived id = " + id + ", from user:" + userId + " text:" + message.GetText());
        }

        /// <summary>
        /// On get channel members
        /// </summary>
        /// <param name="id">session id</param>
        /// <param name="members">member list</param>
        /// <param name="userCount">member count</param>
        /// <param name="errorCode">error code</param>
        protected virtual void OnGetMembersHandler(int id, RtmChannelMember[] members, int userCount, GET_MEMBERS_ERR errorCode)
        {
            if (errorCode == GET_MEMBERS_ERR.GET_MEMBERS_ERR_OK)
            {
                foreach (var member in members)
                {
                }
            }
        }

        /// <summary>
        /// On channel count updated
        /// </summary>
        protected virtual void OnMemberCountUpdatedHandler(int id, int memberCount)
        {
            Debug.Log("[SyncRTMChannelBaseCtrl] Member count changed to:" + memberCount);
        }

        /// <summary>
        /// on channel member joined
        /// </summary>
        protected virtual void OnMemberJoinedHandler(int id, RtmChannelMember member)
        {
            Debug.Log("[SyncRTMChannelBaseCtrl] channel OnMemberJoinedHandler member ID=" + member.GetUserId() + " channelId = " + member.GetChannelId());
        }

        /// <summary>
        /// on channel member left
        /// </summary>
        protected virtual void OnMemberLeftHandler(int id, RtmChannelMember member)
        {
            Debug.Log("[SyncRTMChannelBaseCtrl] channel OnMemberLeftHandler member ID=" + member.GetUserId() + " channelId = " + member.GetChannelId());
            // Fires for any member who leaves, with that member's user id; the manager forwards it
            // as the host exit callback without checking which member it was.
            this.someoneExitCallback?.Invoke(member.GetUserId());
        }
    }
}
