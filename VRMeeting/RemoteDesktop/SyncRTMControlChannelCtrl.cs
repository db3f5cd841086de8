/*
 * Sends remote input over a joined control channel. Each method checks IsJoined and builds one
 * event from RemoteDesktopMessageUtils, stamped with the current Unix time in seconds. It then
 * serialises the event with JsonUtility, wraps the JSON through the core's CreateMessage and sends
 * it on the channel. The base class's Init and JoinChannel must have succeeded first.
 */
using agora_rtm;
using UnityEngine;

namespace VRMeeting.RemoteDesktop
{
    /// <summary>
    /// Sync RTM Control Channel Ctrl, for controller and streamer to control device
    /// </summary>
    public class SyncRTMControlChannelCtrl : SyncRTMChannelBaseCtrl
    {
        /// <summary>
        /// Set Mouse Pos to remote device
        /// </summary>
        /// <param name="x">percentage of screen width, range in 0 to 1</param>
        /// <param name="y">percentage of screen height, range in 0 to 1</param>
        public void SetMousePos(float x, float y)
        {
            // Events sent before the join succeeds, or after the leave event, are dropped with an
            // error log rather than queued.
            if (!this.IsJoined)
            {
                Debug.LogError("[RemoteDesktopManager][SetMousePos] IsJoined is false");
                return;
            }

            RemoteDesktopMessageUtils.MouseMoveEvent mouseMoveMsg = new RemoteDesktopMessageUtils.MouseMoveEvent("MouseMove", x, y, System.DateTimeOffset.UtcNow.ToUnixTimeSeconds());
            // The message is sent on the channel rather than to a single peer, so every channel
            // member receives it.
            IMessage msg = this.rtmCore.CreateMessage(JsonUtility.ToJson(mouseMoveMsg));
            this.channel.SendMessage(msg);
        }

        /// <summary>
        /// Send mouse action to remote device
        /// </summary>
        /// <param name="key">mouse key should be left or right</param>
        /// <param name="action">mouse action should be down or up or click</param>
        /// <param name="x">percentage of screen width, range in 0 to 1</param>
        /// <param name="y">percentage of screen height, range in 0 to 1</param>
        public void MouseAction(string key, string action, float x, float y)
        {
            if (!this.IsJoined)
            {
                Debug.LogError("[RemoteDesktopManager][MouseAction] IsJoined is false");
                return;
            }

            // The position is sent with the action, so a click needs no SetMousePos first.
            RemoteDesktopMessageUtils.MouseActionEvent mouseActionMsg =
                new RemoteDesktopMessageUtils.MouseActionEvent("MouseAction", key, action, x, y, System.DateTimeOffset.UtcNow.ToUnixTimeSeconds());
            IMessage msg = this.rtmCore.CreateMessage(JsonUtility.ToJson(mouseActionMsg));
            this.channel.SendMessage(msg);
        }

        /// <summary>
        /// Send Keyboard to remote device
        /// </summary>
        /// <param name="key">keyboard key, ex: backspace, delete</param>
        /// <param name="action">keyboard action should be down or up or click</param>
        public void Keyboard(string key, string action)
        {
            if (!this.IsJoined)
            {
                Debug.LogError("[RemoteDesktopManager][Keyboard] IsJoined is false");
                return;
            }

            // Key and action strings pass through unchanged; nothing checks them against the down,
            // up or click values.
            RemoteDesktopMessageUtils.KeyboardActionEvent KEYBOARDActionMsg =
            new RemoteDesktopMessageUtils.KeyboardActionEvent("Keyboard", key, action, System.DateTimeOffset.UtcNow.ToUnixTimeSeconds());
            IMessage msg = this.rtmCore.CreateMessage(JsonUtility.ToJson(KEYBOARDActionMsg));
            this.channel.SendMessage(msg);
        }

        /// <summary>
        /// Key in string to remote device
        /// </summary>
        /// <param name="input">string</param>
        public void TypeString(string input)
        {
            if (!this.IsJoined)
            {
                Debug.LogError("[RemoteDesktopManager][TypeString] IsJoined is false");
                return;
            }

            // The whole string goes out as one event rather than as one Keyboard event per
            // character.
            RemoteDesktopMessageUtils.TypeStringEvent typeStringActionMsg =
            new RemoteDesktopMessageUtils.TypeStringEvent("TypeString", input, System.DateTimeOffset.UtcNow.ToUnixTimeSeconds());
            IMessage msg = this.rtmCore.CreateMessage(JsonUtility.ToJson(typeStringActionMsg));
            this.channel.SendMessage(msg);
        }
    }
}
