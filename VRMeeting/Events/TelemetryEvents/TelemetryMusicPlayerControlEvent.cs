/*
 * Read-only telemetry payload describing one music player interaction: button, song, volume, mute
 * state, teleport spot, scene and which control panel was used.
 */
using UnityEngine;

namespace VRMeeting.Events.TelemetryEvents
{
    public class TelemetryMusicPlayerControlEvent
    {
        public enum ControlPanel
        {
            MusicControlMenu,
            SettingsMenu
        }
        /// <summary>
        /// Expected button name strings; the constructor takes any string.
        /// </summary>
        public const string ButtonNameVolume = "Volume";
        public const string ButtonNameMute = "Mute";
        public const string ButtonNameUnmute = "Unmute";
        public const string ButtonNamePlay = "Play";
        public const string ButtonNamePause = "Pause";
        public const string ButtonNameNext = "Next";
        public const string ButtonNamePrevious = "Previous";

        /// <summary>
        /// Mute state is an enum while the button name is a string, so the two can be logged
        /// independently.
        /// </summary>
        public enum MuteStatus
        {
            Mute,
            Unmute
        }


        public readonly string buttonName;
        public readonly string songName;
        /// <summary>
        /// Volume is carried as a string, not a number, so no formatting or range is imposed here.
        /// </summary>
        public readonly string volume;
        public readonly MuteStatus muteStatus;
        public readonly string teleportSpotName;
        public readonly string sceneName;
        public readonly ControlPanel controlPanelType;

        public TelemetryMusicPlayerControlEvent(string buttonName, string songName, string volume, MuteStatus muteStatus, string teleportSpotName, string sceneName, ControlPanel controlPanelType)
        {
            this.buttonName=buttonName;
            this.songName = songName;
            this.volume = volume;
            this.muteStatus = muteStatus;
            this.teleportSpotName = teleportSpotName;
            this.sceneName = sceneName;
            this.controlPanelType = controlPanelType;

        }
    }
}
