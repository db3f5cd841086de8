/*
 * Immutable message carrying a single play-or-stop flag.
 */
namespace VRMeeting.Events.RoomControl
{
	public class HotSpotPlayStopEvent
	{
		public readonly bool toPlay;

		public HotSpotPlayStopEvent(bool toPlay)
		{
			this.toPlay = toPlay;
		}
	}
}
