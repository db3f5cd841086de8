// Stand-in for Photon Voice's Photon.Voice.PUN.PhotonVoiceNetwork: the voice connection that follows the PUN room.
// ConnectAndJoinRoom connects the voice client to the Photon server stand-in with the PUN client's settings (voice
// app id) and joins the voice room named after the PUN room.
using Photon.Pun;
using Photon.Realtime;
using Photon.Voice.Unity;
using UnityEngine;

namespace Photon.Voice.PUN
{
    public class PhotonVoiceNetwork : VoiceConnection
    {
        private static PhotonVoiceNetwork instance;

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

        public void Disconnect()
        {
            if (Client.IsConnected)
            {
                Client.Disconnect();
            }
        }
    }
}
