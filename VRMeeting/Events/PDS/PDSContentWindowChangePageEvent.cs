/*
 * Immutable message pairing a window GameObject with a page text string; both fields are set once
 * in the constructor.
 */
using UnityEngine;

namespace VRMeeting.Events.PDS
{
	public class PDSContentWindowChangePageEvent
	{
		public readonly GameObject pdsWindowGo;
		public readonly string pageText;

		public PDSContentWindowChangePageEvent(GameObject inPdsWindowGo, string inPageText)
		{
			pdsWindowGo = inPdsWindowGo;
			pageText = inPageText;
		}
	}
}
