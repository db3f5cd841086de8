/*
 * Field-less message; its type alone is the signal, and it carries no parameters.
 */
namespace VRMeeting.Events.PersonalOffice
{
	public class PersonalOfficePrepareSendRequestEvent
	{
		public PersonalOfficePrepareSendRequestEvent() { }
	}
}
