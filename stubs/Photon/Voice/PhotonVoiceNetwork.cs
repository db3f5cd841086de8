// Stand-in for Photon Voice's Photon.Voice.PUN.PhotonVoiceNetwork: the voice connection that follows the PUN room.
// ConnectAndJoinRoom connects the voice client to the Photon server stand-in with the PUN client's settings (voice
// app id) and joins the voice room named after the PUN room. A remote voice's speaker is the Speaker on the sender's
// voice object (PhotonVoiceView) as this voice client's PUN client has it: its view id is the voice's user data.
using Photon.Pun;
using Photon.Realtime;
using Photon.Voice.Unity;
using UnityEngine;

namespace Photon.Voice.PUN
{
    public class PhotonVoiceNetwork : VoiceConnection
    {
        private static PhotonVoiceNetwork instance;

        /// <summary>The PUN client whose room the voice client joined (its players own the voice objects).</summary>
        internal LoadBalancingClient FollowedClient { get; private set; }

        public static PhotonVoiceNetwork Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<PhotonVoiceNetwork>();
                }
                if (instance == null)
                {
                    GameObject voiceObj = new GameObject("PhotonVoiceNetwork");
                    DontDestroyOnLoad(voiceObj);
                    instance = voiceObj.AddComponent<PhotonVoiceNetwork>();
                }
                return instance;
            }
        }

        private void Awake()
        {
            if (PrimaryRecorder == null)
            {
                PrimaryRecorder = gameObject.AddComponent<Recorder>();
                gameObject.AddComponent<WebRtcAudioDsp>();
            }
        }

        public bool ConnectAndJoinRoom()
        {
            LoadBalancingClient punClient = PhotonNetwork.NetworkingClient;
            if (punClient == null || !punClient.InRoom)
            {
                Debug.LogWarning("[PhotonVoiceNetwork] not in a PUN room, voice room not joined");
                return false;
            }

            FollowedClient = punClient;
            AppSettings punSettings = punClient.AppSettings ?? new AppSettings();
            AppSettings voiceSettings = new AppSettings
            {
                AppIdRealtime = string.IsNullOrEmpty(punSettings.AppIdVoice) ? punSettings.AppIdRealtime : punSettings.AppIdVoice,
                AppIdVoice = punSettings.AppIdVoice,
                FixedRegion = punSettings.FixedRegion,
                Server = punSettings.Server,
                Port = punSettings.Port,
                UseNameServer = punSettings.UseNameServer
            };

            Client.UserId = punClient.UserId;
            Client.NickName = punClient.NickName;
            if (!Client.IsConnected && !Client.ConnectUsingSettings(voiceSettings))
            {
                return false;
            }
            if (!Client.IsConnectedAndReady)
            {
                return false;
            }
            return Client.OpJoinOrCreateRoom(new EnterRoomParams { RoomName = punClient.CurrentRoom.Name + "_voice_" });
        }

        internal override Speaker FindSpeaker(RemoteVoiceLink remoteVoice)
        {
            if (!(remoteVoice.Info.UserData is int))
            {
                return null;
            }
            foreach (PhotonVoiceView voiceView in FindObjectsOfType<PhotonVoiceView>())
            {
                PhotonView view = voiceView.GetComponent<PhotonView>();
                if (view != null && view.ViewID == (int)remoteVoice.Info.UserData && !view.IsMine && view.Owner != null
                    && view.Owner.client == FollowedClient && view.Owner.UserId == remoteVoice.Player.UserId)
                {
                    return voiceView.GetComponent<Speaker>();
                }
            }
            return null;
        }

        public void Disconnect()
        {
            if (Client.IsConnected)
            {
                Client.Disconnect();
            }
        }
    }
}
