/*
 * Event carrying one player's clock card: who sent it, the country name, the UTC offset as a whole
 * int, and whether to show time details. All fields are read-only once built.
 */
namespace VRMeeting.Events.Clock
{
    /// <summary>Another player's clock card.</summary>
    public class RespondClockCardEvent
    {
        public readonly string senderPlayerId;
        public readonly string countryName;
        public readonly int utcOffset;
        public readonly bool showTimeInfo;

        public RespondClockCardEvent(string senderPlayerId, string countryName, int utcOffset, bool showTimeInfo)
        {
            this.senderPlayerId = senderPlayerId;
            this.countryName = countryName;
            this.utcOffset = utcOffset;
            this.showTimeInfo = showTimeInfo;
        }
    }
}
