/*
 * Immutable message carrying a single string message, set once by the constructor.
 */
namespace VRMeeting.Events.PersonalOffice
{
	public class PersonalOfficeErrorEvent
	{
		public readonly string message;

		public PersonalOfficeErrorEvent(string message)
		{
			this.message = message;
		}
	}
}
