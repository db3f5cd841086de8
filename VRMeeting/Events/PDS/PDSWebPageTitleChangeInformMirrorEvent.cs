/*
 * Immutable message pairing an int window id with a title string, both set once by the
 * constructor.
 */
namespace VRMeeting.Events.PDS
{
	public class PDSWebPageTitleChangeInformMirrorEvent
	{
		public readonly int windowGoId;
		public readonly string title;

		public PDSWebPageTitleChangeInformMirrorEvent(int inWindowGoId, string inTitle)
		{
			windowGoId = inWindowGoId;
			title = inTitle;
		}
	}
}
