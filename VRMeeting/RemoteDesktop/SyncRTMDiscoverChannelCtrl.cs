/*
 * Gets the remote desktop device ids from the discover channel through a stored callback.
 * GetRemoteDesktopDevices saves the callback and starts GetMembers, and the members handler
 * overridden here filters the list and hands it back. Only one request can be pending, because a
 * new call replaces the stored callback.
 */
using agora_rtm;
using UnityEngine;

namespace VRMeeting.RemoteDesktop
{
    /// <summary>
    /// Sync RTM Discover Channel Ctrl, the remote desktop devices of the user join the discover channel
    /// </summary>
    public class SyncRTMDiscoverChannelCtrl : SyncRTMChannelBaseCtrl
    {
        private System.Action<bool, string, System.Collections.Generic.List<string>> getDevicesCallback;

        /// <summary>
        /// Get the devices in the discover channel (every member except this client)
        /// </summary>
        public void GetRemoteDesktopDevices(System.Action<bool, string, System.Collections.Generic.List<string>> callback)
        {
            // Without a joined channel the callback fires at once with false and an empty list, so
            // callers always get an answer.
            if (!this.IsJoined || this.channel == null)
            {
                Debug.LogError("[SyncRTMDiscoverChannelCtrl][GetRemoteDesktopDevices] IsJoined is false");
                callback?.Invoke(false, "not joined", new System.Collections.Generic.List<string>());
                return;
            }

            this.getDevicesCallback = callback;
            this.channel.GetMembers();
        }

        /// <summary>
        /// On get channel members
        /// </summary>
        protected override void OnGetMembersHandler(int id, RtmChannelMember[] members, int userCount, GET_MEMBERS_ERR errorCode)
        {
            // The callback is taken and cleared before it is used, so a second members result with
            // no new request invokes nothing.
            var callback = this.getDevicesCallback;
            this.getDevicesCallback = null;
            var devices = new System.Collections.Generic.List<string>();
            if (errorCode != GET_MEMBERS_ERR.GET_MEMBERS_ERR_OK)
            {
                callback?.Invoke(false, errorCode.ToString(), devices);
                return;
            }

            foreach (var member in members)
            {
                // Member ids containing "-client-" are left out; every other id counts as a
                // device.
                if (!member.GetUserId().Contains("-client-"))
                {
                    devices.Add(member.GetUserId());
                }
            }

            callback?.Invoke(true, string.Empty, devices);
        }
    }
}
