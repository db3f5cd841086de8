/*
 * Immutable flag message; isQueryServer is false when the constructor gets no argument.
 */
namespace VRMeeting.Events.PersonalOffice
{
	public class PersonalOfficeRefreshEvent
	{
		public readonly bool isQueryServer;

		public PersonalOfficeRefreshEvent(bool isQueryServer = false)
		{
			this.isQueryServer = isQueryServer;
		}
	}
}
