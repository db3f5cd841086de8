/*
 * Field-less message; its type alone is the request, and it carries no parameters.
 */
namespace VRMeeting.Events.PDS.UI
{
	public class PDSQueryPrivatePdfWindowNumEvent
	{
		public PDSQueryPrivatePdfWindowNumEvent() { }
	}
}
