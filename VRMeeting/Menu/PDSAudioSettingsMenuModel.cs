/*
 * Holds the volume values shown in the audio settings menu. The speaker, microphone,
 * streaming-audio and speaking-voice volumes live only in this instance and start at 0. The
 * environment sound volume and mute flag are read from and saved to PDSSettingsUtils on every
 * access, so they outlast the object.
 */
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.Settings;
using VRMeeting.SavedData;

namespace VRMeeting.Menu
{
    public class PDSAudioSettingsMenuModel
    {
        /// <summary>
        /// These four volumes are kept in memory only; a new model starts them again at 0. No range
        /// is enforced on set.
        /// </summary>
        private int speakerVolume = 0;
        private int microphoneVolume = 0;

        private int streamingAudioVolume = 0;
        private int speakingVoiceVolume = 0;

        public int SpeakerVolume
        {
            get
            {
                return speakerVolume;
            }
            set
            {
                speakerVolume = value;
            }
        }

        public int MicrophoneVolume
        {
            get
            {
                return microphoneVolume;
            }
            set
            {
                microphoneVolume = value;
            }
        }

        /// <summary>
        /// Nothing is cached: each get asks PDSSettingsUtils, and each set saves at once, passing
        /// true as the second argument.
        /// </summary>
        public int EnvironmentSoundVolume
        {
            get
            {
                return PDSSettingsUtils.GetEnvironmentSoundVolume();
            }
            set
            {
                PDSSettingsUtils.SaveEnvironmentSoundVolume(value, true);
            }
        }

        /// <summary>
        /// Mute is stored apart from the volume, so muting leaves the saved volume value unchanged.
        /// </summary>
        public bool EnvironmentSoundMute
        {
            get
            {
                return PDSSettingsUtils.GetEnvironmentSoundMute();
            }
            set
            {
                PDSSettingsUtils.SaveEnvironmentSoundMute(value, true);
            }
        }

        public int StreamingAudioVolume
        {
            get
            {
                return streamingAudioVolume;
            }
            set
            {
                streamingAudioVolume = value;
            }
        }

        public int SpeakingVoiceVolume
        {
            get
            {
                return speakingVoiceVolume;
            }
            set
            {
                speakingVoiceVolume = value;
            }
        }


        public PDSAudioSettingsMenuModel()
        {
        }

        ~PDSAudioSettingsMenuModel()
        {
        }
    }
}
