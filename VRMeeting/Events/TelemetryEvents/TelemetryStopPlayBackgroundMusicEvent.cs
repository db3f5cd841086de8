/*
 * Read-only telemetry payload carrying the name of the background music that stopped playing.
 */
using UnityEngine;

namespace VRMeeting.Events.TelemetryEvents
{
    public class TelemetryStopPlayBackgroundMusicEvent
    {
        public readonly string musicName;

        public TelemetryStopPlayBackgroundMusicEvent(string musicName)
        {
            this.musicName = musicName;
        }
    }
}
