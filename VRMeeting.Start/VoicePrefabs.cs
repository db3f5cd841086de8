using CommonComponent;
using Photon.Pun;
using Photon.Voice.Unity;
using UnityEngine;

namespace VRMeeting.Start
{
    /// <summary>
    /// The voice object prefab PhotonVoiceChat instantiates for the local player when the voice session starts
    /// (Resources "PhotonVoice"): a network view, the audio source its speaker plays into, and PhotonVoiceHelper.
    /// </summary>
    internal static class VoicePrefabs
    {
        public static void Register()
        {
            GameObject voice = UnityHost.NewPrefab("PhotonVoice");
            voice.AddComponent<PhotonView>();
            voice.AddComponent<AudioSource>();
            voice.AddComponent<Speaker>();
            voice.AddComponent<PhotonVoiceHelper>();
            Resources.Register("PhotonVoice", voice);
        }
    }
}
