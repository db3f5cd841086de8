/*
 * Keeps two mute values: the setting saved in PlayerPrefs and a live flag, which Awake starts from
 * the saved setting and which SetEnvironmentSoundMute changes on its own, so callers can return to
 * the setting by reading IsEnvironmentSoundSettingsMute. Mixer volumes are recorded in a
 * dictionary by parameter name. GetMixerGroup searches the serialized group array by name. The
 * instance getter finds a scene instance or, if there is none, creates one on a new object that
 * survives scene loads.
 */
using UnityEngine;

namespace VRMeeting
{
    /// <summary>
    /// The environment sound of the rooms: the user's mute setting (kept in the player prefs) and whether the
    /// environment sound is muted now (the viewer and the lobby mute it for a while whatever the setting).
    /// </summary>
    public class VRMeetingAudioMixerManager : MonoBehaviour
    {
        private const string EnvironmentSoundMuteKey = "EnvironmentSoundMute";
        private const string EnvironmentSoundVolumeKey = "EnvironmentSoundVolume";

        #region Singleton
        private static VRMeetingAudioMixerManager audioMixerManager;

        public static VRMeetingAudioMixerManager instance
        {
            get
            {
                if (!audioMixerManager)
                {
                    // The overloaded Unity check treats a destroyed manager as missing, so it is
                    // searched for or created again.
                    audioMixerManager = FindObjectOfType(typeof(VRMeetingAudioMixerManager)) as VRMeetingAudioMixerManager;
                    if (!audioMixerManager)
                    {
                        GameObject managerObj = new GameObject("VRMeetingAudioMixerManager");
                        DontDestroyOnLoad(managerObj);
                        // AddComponent runs Awake at once, so the created manager's live flag
                        // already matches the saved setting.
                        audioMixerManager = managerObj.AddComponent<VRMeetingAudioMixerManager>();
                    }
                }
                return audioMixerManager;
            }
        }
        #endregion Singleton

        private bool environmentSoundMute;

        private void Awake()
        {
            environmentSoundMute = IsEnvironmentSoundSettingsMute();
        }

        /// <summary>The user's setting.</summary>
        public bool IsEnvironmentSoundSettingsMute()
        {
            // Stored as 1 for muted and 0 for not; a missing key reads as 0, so sound is on by
            // default.
            return PlayerPrefs.GetInt(EnvironmentSoundMuteKey, 0) == 1;
        }

        /// <summary>Whether the environment sound is muted now.</summary>
        public bool IsEnvironmentSoundMute()
        {
            return environmentSoundMute;
        }

        /// <summary>Mutes or unmutes the environment sound now, leaving the user's setting as it is.</summary>
        public void SetEnvironmentSoundMute(bool mute)
        {
            environmentSoundMute = mute;
        }

        // Volumes of the mixer's exposed parameters (the mixer groups), as last set.
        private readonly System.Collections.Generic.Dictionary<string, float> volumes = new System.Collections.Generic.Dictionary<string, float>();

        /// <summary>Sets the volume of the mixer parameter (a mixer group such as "Sound2D-2"); 0 silences it.</summary>
        public void SetVolume(string parameterName, float volume)
        {
            // A later call for the same name overwrites the value, e.g. SetVolume("Sound2D-2", 0)
            // makes GetVolume return 0.
            volumes[parameterName] = volume;
            Debug.Log("[VRMeetingAudioMixerManager] " + parameterName + " volume: " + volume);
        }

        /// <summary>The volume of the mixer parameter (full volume, 1, until set).</summary>
        public float GetVolume(string parameterName)
        {
            float volume;
            // A name never set gives 1.
            return volumes.TryGetValue(parameterName, out volume) ? volume : 1f;
        }

        /// <summary>Mutes or unmutes the environment sound and keeps it as the user's setting.</summary>
        public void SetEnvironmentSoundMuteAndSavePlayerPrefs(bool mute)
        {
            environmentSoundMute = mute;
            // Unlike SetEnvironmentSoundMute, both the live flag and the saved setting change.
            PlayerPrefs.SetInt(EnvironmentSoundMuteKey, mute ? 1 : 0);
            // Save writes the PlayerPrefs to disk at once rather than waiting for the app to quit.
            PlayerPrefs.Save();
        }

        /// <summary>Sets the environment sound volume (0-100) and keeps it as the user's setting.</summary>
        public void SetEnvironmentSoundVolumeAndSavePlayerPrefs(float volume)
        {
            // The volume is stored as given under its own key and saved at once.
            PlayerPrefs.SetFloat(EnvironmentSoundVolumeKey, volume);
            PlayerPrefs.Save();
        }

        // The mixer's groups an audio source can be routed to (found by name).
        [SerializeField]
        private UnityEngine.Audio.AudioMixerGroup[] mixerGroups = new UnityEngine.Audio.AudioMixerGroup[0];

        /// <summary>The mixer group of the name ("Sound2D", "Audio3D"); null when the mixer has none.</summary>
        public UnityEngine.Audio.AudioMixerGroup GetMixerGroup(string groupName)
        {
            foreach (UnityEngine.Audio.AudioMixerGroup group in mixerGroups)
            {
                // Null entries are skipped, the name must match exactly, and when two groups share
                // a name the first one wins.
                if (group != null && group.name == groupName)
                {
                    return group;
                }
            }
            return null;
        }
    }
}
