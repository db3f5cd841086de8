/*
 * Defines the JSON messages exchanged with remote desktop hosts. Every message derives from
 * SyncRTMBaseMessage, whose MsgType string tells a receiver which concrete class to parse. All of
 * them are serialised with Unity's JsonUtility, so their public field names are the JSON keys, and
 * renaming one changes the wire format. The manager sends GetScreenInfoMessage, StartShareMessage
 * and StopShareMessage as peer messages and parses ScreenInfoResultMessage, PinCodeErrorMessage
 * and ShareStatusMessage from replies. The control channel sends the mouse, keyboard and typing
 * events, and every sender stamps Time as Unix seconds in UTC.
 */
namespace VRMeeting.RemoteDesktop
{
    /// <summary>
    /// Remote Desktop Message Utils
    /// </summary>
    public class RemoteDesktopMessageUtils
    {
        /// <summary>
        /// Sync RTM Message
        /// </summary>
        [System.Serializable]
        public class SyncRTMBaseMessage
        {
            /// <summary>
            /// message type
            /// </summary>
            public string MsgType;
        }

        /// <summary>
        /// Get Screen Info Message
        /// </summary>
        [System.Serializable]
        public class GetScreenInfoMessage : SyncRTMBaseMessage
        {
            /// <summary>
            /// unix timeStamp UTC time
            /// </summary>
            public long Time;
            /// <summary>
            /// PIN code
            /// </summary>
            public string PinCode;

            /// <summary>
            /// Constructor of GetScreenInfoMessage
            /// </summary>
            /// <param name="msgType">Message type</param>
            /// <param name="pinCode">PIN code</param>
            /// <param name="time">unix timeStamp UTC time</param>
            public GetScreenInfoMessage(string msgType, string pinCode, long time)
            {
                // Built by SendGetScreenInfos with MsgType "GetScreenInfos". Time comes from
                // DateTimeOffset.UtcNow.ToUnixTimeSeconds, so it has one-second resolution.
                this.MsgType = msgType;
                this.PinCode = pinCode;
                this.Time = time;
            }
        }

        /// <summary>
        /// Screen Info
        /// </summary>
        [System.Serializable]
        public class ScreenInfo
        {

            /// <summary>
            /// Screen id
            /// </summary>
            public string Id;

            /// <summary>
            /// Screen width
            /// </summary>
            public int Width;

            /// <summary>
            /// Screen height
            /// </summary>
            public int Height;

            /// <summary>
            /// Constructor of ScreenInfo
            /// </summary>
            /// <param name="id">screen id</param>
            /// <param name="width">screen width</param>
            /// <param name="height">screen height</param>
            public ScreenInfo(string id, int width, int height)
            {
                // ScreenInfo is not a message by itself; it appears only as an element of
                // ScreenInfoResultMessage.Screens and is serialised as a nested JSON object with
                // keys Id, Width and Height.
                this.Id = id;
                this.Width = width;
                this.Height = height;
            }
        }

        /// <summary>
        /// Screen Info Result Message
        /// </summary>
        [System.Serializable]
        public class ScreenInfoResultMessage : SyncRTMBaseMessage
        {
            /// <summary>
            /// Screen infos
            /// </summary>
            public ScreenInfo[] Screens;
            /// <summary>
            /// unix timeStamp UTC time
            /// </summary>
            public long Time;

            /// <summary>
            /// Constructor of ScreenInfoResultMessage
            /// </summary>
            /// <param name="msgType">message type</param>
            /// <param name="screens">screen infos</param>
            /// <param name="time">unix timeStamp UTC time</param>
            public ScreenInfoResultMessage(string msgType, ScreenInfo[] screens, long time)
            {
                // Parsed by OnPeerMessageReceived when MsgType is "ScreenInfoResult" and handed
                // whole to the stored callback. The manager keeps none of these screen values
                // itself.
                this.MsgType = msgType;
                this.Screens = screens;
                this.Time = time;
            }
        }

        /// <summary>
        /// Pin code error Message
        /// </summary>
        [System.Serializable]
        public class PinCodeErrorMessage : SyncRTMBaseMessage
        {
            /// <summary>
            /// error info
            /// </summary>
            public string Info;
            /// <summary>
            /// unix timeStamp UTC time
            /// </summary>
            public long Time;

            /// <summary>
            /// Constructor of PinCodeErrorMessage
            /// </summary>
            /// <param name="msgType">message type</param>
            /// <param name="info">error info</param>
            /// <param name="time">unix timeStamp UTC time</param>
            public PinCodeErrorMessage(string msgType, string info, long time)
            {
                // Parsed when MsgType is "PinCodeError" and passed to the caller with Info
                // unchanged. The manager takes no other action, so the sharing flag set by
                // SendStartShareToDevice keeps its value.
                this.MsgType = msgType;
                this.Info = info;
                this.Time = time;
            }
        }

        /// <summary>
        /// Start Share Message
        /// </summary>
        [System.Serializable]
        public class StartShareMessage : SyncRTMBaseMessage
        {
            /// <summary>
            /// channel server provider id
            /// </summary>
            public string ChannelSpId;
            /// <summary>
            /// screen id
            /// </summary>
            public string ScreenId;
            /// <summary>
            /// PIN code
            /// </summary>
            public string PinCode;
            /// <summary>
            /// unix timeStamp UTC time
            /// </summary>
            public long Time;

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="msgType">message type</param>
            /// <param name="channelSpId">channel service provider id</param>
            /// <param name="screenId">screen id</param>
            /// <param name="pinCode">PIN code</param>
            /// <param name="time">unix timeStamp UTC time</param>
            public StartShareMessage(string msgType, string channelSpId, string screenId, string pinCode, long time)
            {
                // Sent by SendStartShareToDevice with MsgType "StartShare". ChannelSpId is the
                // manager's cached sp id, so this message and the control channel name carry the
                // same id.
                this.MsgType = msgType;
                this.ChannelSpId = channelSpId;
                this.ScreenId = screenId;
                this.PinCode = pinCode;
                this.Time = time;
            }
        }

        /// <summary>
        /// Request stop sharing message
        /// </summary>
        [System.Serializable]
        public class StopShareMessage : SyncRTMBaseMessage
        {
            /// <summary>
            /// unix timeStamp UTC time
            /// </summary>
            public long Time;

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="msgType">message type</param>
            /// <param name="time">unix timeStamp UTC time</param>
            public StopShareMessage(string msgType, long time)
            {
                // Carries only the type and time. The device is implied by the peer it is sent to,
                // and SendStopShareToDevice sends it only when the device and screen match its
                // current share.
                this.MsgType = msgType;
                this.Time = time;
            }
        }

        /// <summary>
        /// Share Status response message
        /// </summary>
        [System.Serializable]
        public class ShareStatusMessage : SyncRTMBaseMessage
        {
            /// <summary>
            /// status is START or END
            /// </summary>
            public string Status;
            /// <summary>
            /// screen id
            /// </summary>
            public string ScreenId;
            /// <summary>
            /// screen Width
            /// </summary>
            public int ScreenWidth;
            /// <summary>
            /// screen height
            /// </summary>
            public int ScreenHeight;
            /// <summary>
            /// unix timeStamp UTC time
            /// </summary>
            public long Time;

            /// <summary>
            /// constructor
            /// </summary>
            /// <param name="msgType">message type</param>
            /// <param name="status">status is START or END</param>
            /// <param name="screenId">screen id</param>
            /// <param name="screenWidth">screen Width</param>
            /// <param name="screenHeight">screen Height</param>
            /// <param name="time">unix timeStamp UTC time</param>
            public ShareStatusMessage(string msgType, string status, string screenId, int screenWidth, int screenHeight, long time)
            {
                // Handled only when MsgType is "ShareStatus" and Status is exactly "START".
                // ScreenId, ScreenWidth and ScreenHeight then replace the manager's current screen
                // values, so a reply missing the size fields sets them to 0.
                this.MsgType = msgType;
                this.Status = status;
                this.ScreenId = screenId;
                this.ScreenWidth = screenWidth;
                this.ScreenHeight = screenHeight;
                this.Time = time;
            }
        }

        /// <summary>
        /// Mouse Move message event
        /// </summary>
        [System.Serializable]
        public class MouseMoveEvent : SyncRTMBaseMessage
        {
            /// <summary>
            /// percentage of screen width, range in 0 to 1
            /// </summary>
            public float X;
            /// <summary>
            /// percentage of screen height, range in 0 to 1
            /// </summary>
            public float Y;
            /// <summary>
            /// unix timeStamp UTC time
            /// </summary>
            public long Time;

            /// <summary>
            /// constructor
            /// </summary>
            /// <param name="msgType">message type</param>
            /// <param name="x">percentage of screen width, range in 0 to 1</param>
            /// <param name="y">percentage of screen height, range in 0 to 1</param>
            /// <param name="time">unix timeStamp UTC time</param>
            public MouseMoveEvent(string msgType, float x, float y, long time)
            {
                // Sent with MsgType "MouseMove" by SetMousePos. X and Y are fractions of the
                // remote screen, e.g. (0.5, 0.5) is its centre, and neither this constructor nor
                // the sender clamps them to 0..1.
                this.MsgType = msgType;
                this.X = x;
                this.Y = y;
                this.Time = time;
            }
        }

        /// <summary>
        /// Mouse Action Event in screen
        /// </summary>
        [System.Serializable]
        public class MouseActionEvent : SyncRTMBaseMessage
        {
            /// <summary>
            /// mouse key, should be left or right
            /// </summary>
            public string Key;
            /// <summary>
            /// mouse action, should be down or up or click
            /// </summary>
            public string Action;
            /// <summary>
            /// percentage of screen width, range in 0 to 1
            /// </summary>
            public float X;
            /// <summary>
            /// percentage of screen height, range in 0 to 1
            /// </summary>
            public float Y;
            /// <summary>
            /// unix timeStamp UTC time
            /// </summary>
            public long Time;

            /// <summary>
            /// constructor
            /// </summary>
            /// <param name="msgType">message type</param>
            /// <param name="key">mouse key, should be left or right</param>
            /// <param name="action">mouse action, should be down or up or click</param>
            /// <param name="x">percentage of screen width, range in 0 to 1</param>
            /// <param name="y">percentage of screen height, range in 0 to 1</param>
            /// <param name="time">unix timeStamp UTC time</param>
            public MouseActionEvent(string msgType, string key, string action, float x, float y, long time)
            {
                // MsgType "MouseAction". Key and Action are free strings that neither the
                // constructor nor the sender checks, and the position is sent together with the
                // action.
                this.MsgType = msgType;
                this.Key = key;
                this.Action = action;
                this.X = x;
                this.Y = y;
                this.Time = time;
            }
        }

        /// <summary>
        /// Keyboard Action Event in screen
        /// </summary>
        [System.Serializable]
        public class KeyboardActionEvent : SyncRTMBaseMessage
        {
            /// <summary>
            /// Keyboard key, ex: backspace, delete
            /// </summary>
            public string Key;
            /// <summary>
            /// keyboard action should be down or up or click
            /// </summary>
            public string Action;
            /// <summary>
            /// unix timeStamp UTC time
            /// </summary>
            public long Time;

            /// <summary>
            /// constructor
            /// </summary>
            /// <param name="msgType">message type</param>
            /// <param name="key">Keyboard key, ex: backspace, delete</param>
            /// <param name="action">keyboard action should be down or up or click</param>
            /// <param name="time">unix timeStamp UTC time</param>
            public KeyboardActionEvent(string msgType, string key, string action, long time)
            {
                // MsgType "Keyboard". Unlike the mouse events it carries no position, and Key
                // names a key such as backspace rather than text, which TypeStringEvent carries.
                this.MsgType = msgType;
                this.Key = key;
                this.Action = action;
                this.Time = time;
            }
        }

        /// <summary>
        /// Type String Event in screen
        /// </summary>
        [System.Serializable]
        public class TypeStringEvent : SyncRTMBaseMessage
        {
            /// <summary>
            /// key in Input
            /// </summary>
            public string Input;
            /// <summary>
            /// unix timeStamp UTC time
            /// </summary>
            public long Time;

            /// <summary>
            /// constructor
            /// </summary>
            /// <param name="msgType">message type</param>
            /// <param name="input">key in Input</param>
            /// <param name="time">unix timeStamp UTC time</param>
            public TypeStringEvent(string msgType, string input, long time)
            {
                // MsgType "TypeString". The whole string goes out in one message, so an empty
                // input still produces a message.
                this.MsgType = msgType;
                this.Input = input;
                this.Time = time;
            }
        }
    }
}
