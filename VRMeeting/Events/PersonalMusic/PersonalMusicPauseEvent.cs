/*
 * Message holding a string key in a public field that can be reassigned.
 */
namespace VRMeeting.Events.PersonalMusic
{
	public class PersonalMusicPauseEvent
	{
		public string PauseKey;

		public PersonalMusicPauseEvent(string pauseKey)
		{
			PauseKey = pauseKey;
		}
	}
}
