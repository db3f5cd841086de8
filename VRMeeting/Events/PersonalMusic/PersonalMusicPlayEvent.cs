/*
 * Message holding a string key in a public field that can be reassigned.
 */
namespace VRMeeting.Events.PersonalMusic
{
	public class PersonalMusicPlayEvent
	{
		public string PauseKey;

		public PersonalMusicPlayEvent(string pauseKey)
		{
			PauseKey = pauseKey;
		}
	}
}
