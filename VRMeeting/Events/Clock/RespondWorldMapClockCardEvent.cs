/*
 * Event carrying one player's world map clock card: the sender id, country name, UTC offset as an
 * int, the map point as longitude and latitude floats, and whether to show time details. The
 * constructor takes longitude before latitude, so callers must pass them in that order; all fields
 * are read-only.
 */
namespace VRMeeting.Events.Clock
{
    /// <summary>Another player's world map clock card.</summary>
    public class RespondWorldMapClockCardEvent
    {
        public readonly string senderPlayerId;
        public readonly string countryName;
        public readonly int utcOffset;
        public readonly float longitude;
        public readonly float latitude;
        public readonly bool showTimeInfo;

        public RespondWorldMapClockCardEvent(string senderPlayerId, string countryName, int utcOffset, float longitude, float latitude, bool showTimeInfo)
        {
            this.senderPlayerId = senderPlayerId;
            this.countryName = countryName;
            this.utcOffset = utcOffset;
            this.longitude = longitude;
            this.latitude = latitude;
            this.showTimeInfo = showTimeInfo;
        }
    }
}
