/*
 * Carries a dictionary of PDSUiStackObj keyed by string. The reference is stored, not copied, so
 * later changes by the sender stay visible.
 */
using System.Collections.Generic;
using VRMeeting.PDS.UI;

namespace VRMeeting.Events.PDS.UI
{
	public class PDSReturnPublishedWindowEvent
	{
		public readonly Dictionary<string, PDSUiStackObj> publishedUis;

		public PDSReturnPublishedWindowEvent(Dictionary<string, PDSUiStackObj> inUis)
		{
			publishedUis = inUis;
		}
	}
}
