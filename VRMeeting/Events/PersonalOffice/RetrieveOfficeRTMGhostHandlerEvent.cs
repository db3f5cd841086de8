/*
 * Field-less message; its type alone is the request, and it carries no parameters.
 */
namespace VRMeeting.Events.PersonalOffice
{
	public class RetrieveOfficeRTMGhostHandlerEvent
	{
		public RetrieveOfficeRTMGhostHandlerEvent() { }
	}
}
