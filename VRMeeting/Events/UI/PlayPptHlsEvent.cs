/*
 * Wraps the stream's PptHlsData in one readonly field for listeners to start playback.
 */
using VRMeeting.Data;
namespace VRMeeting.Events.UI
{
    /// <summary>
    /// A presentation converted to an HLS stream is to be played.
    /// </summary>
    public class PlayPptHlsEvent
    {
        /// <summary>
        /// Set once by the constructor.
        /// </summary>
        public readonly PptHlsData pptHlsData;

        public PlayPptHlsEvent(PptHlsData pptHlsData)
        {
            this.pptHlsData = pptHlsData;
        }
    }
}
