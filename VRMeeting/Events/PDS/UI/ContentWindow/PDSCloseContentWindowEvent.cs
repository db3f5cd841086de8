/*
 * Groups the local content window events: one close event per window kind, all sharing a base that
 * holds the closing hand, the target GameObject and an untyped extra value, plus share to big
 * screen and share status messages.
 */
using UnityEngine;

namespace VRMeeting.Events.PDS.UI.ContentWindow
{
	/// <summary>
	/// The close subclasses add no fields; their type alone tells a listener which kind of window
	/// is closing.
	/// </summary>
	public class PDSCloseModelWindowEvent : PDSCloseContentWindowBaseEvent
	{
		public PDSCloseModelWindowEvent(CommonComponent.Hand inCloseHand, GameObject inTargetGo, object inOtherInfo) : base(inCloseHand, inTargetGo, inOtherInfo)
		{
		}
	}

	public class PDSCloseMovWindowEvent : PDSCloseContentWindowBaseEvent
	{
		public PDSCloseMovWindowEvent(CommonComponent.Hand inCloseHand, GameObject inTargetGo, object inOtherInfo) : base(inCloseHand, inTargetGo, inOtherInfo)
		{

		}
	}

	public class PDSClosePdfWindowEvent : PDSCloseContentWindowBaseEvent
	{
		public PDSClosePdfWindowEvent(CommonComponent.Hand inCloseHand, GameObject inTargetGo, object inOtherInfo) : base(inCloseHand, inTargetGo, inOtherInfo)
		{

		}
	}

	public class PDSClosePicWindowEvent : PDSCloseContentWindowBaseEvent
	{
		public PDSClosePicWindowEvent(CommonComponent.Hand inCloseHand, GameObject inTargetGo, object inOtherInfo) : base(inCloseHand, inTargetGo, inOtherInfo)
		{

		}
	}

	public class PDSClosePptWindowEvent : PDSCloseContentWindowBaseEvent
	{
		/// <summary>
		/// From here on the close events make inOtherInfo optional, defaulting it to null, while
		/// the model, movie, PDF and picture ones require it.
		/// </summary>
		public PDSClosePptWindowEvent(CommonComponent.Hand inCloseHand, GameObject inTargetGo, object inOtherInfo = null) : base(inCloseHand, inTargetGo, inOtherInfo)
		{

		}
	}

	public class PDSCloseVirtualDesktopWindowEvent : PDSCloseContentWindowBaseEvent
	{
		public PDSCloseVirtualDesktopWindowEvent(CommonComponent.Hand inCloseHand, GameObject inTargetGo, object inOtherInfo = null) : base(inCloseHand, inTargetGo, inOtherInfo)
		{

		}
	}

	public class PDSCloseWebPageWindowEvent : PDSCloseContentWindowBaseEvent
	{
		public PDSCloseWebPageWindowEvent(CommonComponent.Hand inCloseHand, GameObject inTargetGo, object inOtherInfo = null) : base(inCloseHand, inTargetGo, inOtherInfo)
		{

		}
	}

	public class PDSContentWindowShareToBigScreenEvent : MonoBehaviour
	{
		/// <summary>
		/// Identifies the window to share by a long id rather than by GameObject.
		/// </summary>
		public readonly long goId;

		public PDSContentWindowShareToBigScreenEvent(long inGoId)
		{
			goId = inGoId;
		}
	}

	public class PDSContentWindowShareToBigScreenWithIndexEvent : MonoBehaviour
	{
		public readonly long goId;
		/// <summary>
		/// Unlike goId, screenIndex is not readonly and can be changed after construction.
		/// </summary>
		public int screenIndex;

		public PDSContentWindowShareToBigScreenWithIndexEvent(long inGoId, int inScreenIndex)
		{
			goId = inGoId;
			screenIndex = inScreenIndex;
		}
	}

	/// <summary>
	/// Carries no data; it only asks for the current share status to be sent.
	/// </summary>
	public class PDSContentWindowUiRequestShareStatusEvent
	{
		public PDSContentWindowUiRequestShareStatusEvent() { }
	}

	public class PDSContentWindowUiUpdateShareStatusEvent
	{
		/// <summary>
		/// The share lock state, answering the request share status event.
		/// </summary>
		public readonly bool isLock;

		public PDSContentWindowUiUpdateShareStatusEvent(bool inLock)
		{
			isLock = inLock;
		}
	}
}
