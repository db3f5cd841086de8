/*
 * Read-only telemetry payload carrying the name of the background music that started playing.
 */
using UnityEngine;

namespace VRMeeting.Events.TelemetryEvents
{
    public class TelemetryStartPlayBackgroundMusicEvent
    {
        public readonly string musicName;
        public TelemetryStartPlayBackgroundMusicEvent(string musicName)
        {
            this.musicName = musicName;
        }
    }
}
