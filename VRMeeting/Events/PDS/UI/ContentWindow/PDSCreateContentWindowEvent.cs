/*
 * Defines the messages for creating and closing content windows, plus several smaller messages in
 * the same namespace. Every creation message derives from one base class. That base records the
 * opening hand, an optional extra object, and either a reference GameObject or an explicit pose
 * with a publish flag. The two base constructors are exclusive: one fills RefGameObject and leaves
 * the pose at origin and identity, while the other forces RefGameObject to null and takes the
 * pose. Subclasses add no state except the fixed-point web page message, which also carries a
 * button controller and an optional creation callback.
 */
using UnityEngine;
using VRMeeting.Menu;
using VRMeeting.PDS.UI.ContentWindow;

namespace VRMeeting.Events.PDS.UI.ContentWindow
{
	public class PDSCreateContentWindowBaseEvent
	{
		public readonly CommonComponent.Hand OpenHand;
		/// <summary>
		/// Null whenever the pose constructor built the message, so a receiver can test it to tell
		/// which anchoring mode applies.
		/// </summary>
		public readonly GameObject RefGameObject;
		/// <summary>
		/// Extra data passed through unchanged; receivers must cast it to whatever type they
		/// expect.
		/// </summary>
		public readonly object OtherInfo;
		/// <summary>
		/// Only meaningful with the pose constructor; otherwise it is Vector3.zero, which cannot be
		/// told apart from an explicit origin pose.
		/// </summary>
		public readonly Vector3 TargetPosition;
		public readonly Quaternion TargetRotation;
		/// <summary>
		/// False unless the pose constructor was given true.
		/// </summary>
		public readonly bool SetPublicByDefault;

		/// <summary>
		/// Anchors the window on a reference GameObject and fills every pose field with a neutral
		/// default.
		/// </summary>
		public PDSCreateContentWindowBaseEvent(CommonComponent.Hand inHand, GameObject inRefGo, object inOtherInfo) 
		{
			OpenHand = inHand;
			RefGameObject = inRefGo;
			OtherInfo = inOtherInfo;

			TargetPosition = Vector3.zero;
			// Set explicitly because a default Quaternion is all zeros rather than identity, so
			// leaving it unset would give an invalid rotation.
			TargetRotation = Quaternion.identity;
			SetPublicByDefault = false;
		}

		/// <summary>
		/// Places the window at an explicit pose, and nulls RefGameObject so that a message from
		/// this constructor never carries both anchors.
		/// </summary>
		public PDSCreateContentWindowBaseEvent(CommonComponent.Hand inHand, object inOtherInfo, Vector3 targetPosition, Quaternion targetRotation, bool setPublicByDefault)
		{
			OpenHand = inHand;
			RefGameObject = null;
			OtherInfo = inOtherInfo;

			TargetPosition = targetPosition;
			TargetRotation = targetRotation;
			SetPublicByDefault = setPublicByDefault;
		}
	}

	/// <summary>
	/// Adds no fields; only its type differs, and it exposes only the reference-object constructor.
	/// </summary>
	public class PDSCreateModelFileWindowEvent : PDSCreateContentWindowBaseEvent
	{
		public PDSCreateModelFileWindowEvent(CommonComponent.Hand inHand, GameObject inGo, object inOtherInfo) : base(inHand, inGo, inOtherInfo)
		{

		}
	}

	/// <summary>
	/// Adds no fields and exposes only the reference-object constructor.
	/// </summary>
	public class PDSCreateMovFileWindowEvent : PDSCreateContentWindowBaseEvent
	{
		public PDSCreateMovFileWindowEvent(CommonComponent.Hand inHand, GameObject inGo, object inOtherInfo) : base(inHand, inGo, inOtherInfo)
		{

		}
	}

	/// <summary>
	/// Adds no fields and exposes only the reference-object constructor.
	/// </summary>
	public class PDSCreatePdfFileWindowEvent : PDSCreateContentWindowBaseEvent
	{
		public PDSCreatePdfFileWindowEvent(CommonComponent.Hand inHand, GameObject inGo, object inOtherInfo) : base(inHand, inGo, inOtherInfo)
		{

		}
	}

	/// <summary>
	/// Unlike the other file-type messages, this one also offers the pose constructor.
	/// </summary>
	public class PDSCreatePicFileWindowEvent : PDSCreateContentWindowBaseEvent
	{
		public PDSCreatePicFileWindowEvent(CommonComponent.Hand inHand, GameObject inGo, object inOtherInfo) : base(inHand, inGo, inOtherInfo)
		{

		}

		public PDSCreatePicFileWindowEvent(CommonComponent.Hand inHand, object inOtherInfo, Vector3 targetPosition, Quaternion targetRotation, bool setPublicByDefault) : base(inHand, inOtherInfo, targetPosition, targetRotation, setPublicByDefault)
		{
		}
	}

	/// <summary>
	/// Adds no fields and exposes only the reference-object constructor.
	/// </summary>
	public class PDSCreatePptFileWindowEvent : PDSCreateContentWindowBaseEvent
	{
		public PDSCreatePptFileWindowEvent(CommonComponent.Hand inHand, GameObject inGo, object inOtherInfo) : base(inHand, inGo, inOtherInfo)
		{

		}
	}

	/// <summary>
	/// Adds no fields and exposes only the reference-object constructor.
	/// </summary>
	public class PDSCreateVirtualDesktopWindowEvent : PDSCreateContentWindowBaseEvent
	{
		public PDSCreateVirtualDesktopWindowEvent(CommonComponent.Hand inHand, GameObject inGo, object inOtherInfo) : base(inHand, inGo, inOtherInfo)
		{

		}
	}

	/// <summary>
	/// The only creation message with extra state. It always goes through the pose constructor, so
	/// RefGameObject is always null.
	/// </summary>
	public class PDSCreateWebPageWindowAtFixedPointEvent : PDSCreateContentWindowBaseEvent
	{
		public readonly ChurchWebPageButtonController webPanelButtonController;
		/// <summary>
		/// Optional and null by default, so a receiver must null-check it before invoking it with
		/// the created controller.
		/// </summary>
		public readonly System.Action<PDSContentWindowWebPageMenuController> OnCreated;

		public PDSCreateWebPageWindowAtFixedPointEvent(CommonComponent.Hand inHand, object inOtherInfo, Vector3 targetPosition, Quaternion targetRotation,
			bool setPublicByDefault, ChurchWebPageButtonController webPanelButtonController, System.Action<PDSContentWindowWebPageMenuController> onCreated = null)
			: base(inHand, inOtherInfo, targetPosition, targetRotation, setPublicByDefault)
		{
			this.webPanelButtonController = webPanelButtonController;
			OnCreated = onCreated;
		}

	}

	/// <summary>
	/// Adds no fields and exposes only the reference-object constructor.
	/// </summary>
	public class PDSCreateWebPageWindowEvent : PDSCreateContentWindowBaseEvent
	{
		public PDSCreateWebPageWindowEvent(CommonComponent.Hand inHand, GameObject inGo, object inOtherInfo) : base(inHand, inGo, inOtherInfo)
		{

		}
	}

	/// <summary>
	/// Adds no fields and uses the reference-object constructor.
	/// </summary>
	public class PDSCreateWhiteboardWindowEvent : PDSCreateContentWindowBaseEvent
	{
		public PDSCreateWhiteboardWindowEvent(CommonComponent.Hand inHand, GameObject inRefGo, object inOtherInfo) : base(inHand, inRefGo, inOtherInfo)
		{

		}
	}

	/// <summary>
	/// The close-side counterpart to the whiteboard creation message; it adds nothing to the close
	/// base class.
	/// </summary>
	public class PDSCloseWhiteboardWindowEvent : PDSCloseContentWindowBaseEvent
	{
		public PDSCloseWhiteboardWindowEvent(CommonComponent.Hand inHand, GameObject inRefGo, object inOtherInfo) : base(inHand, inRefGo, inOtherInfo)
		{

		}
	}

	/// <summary>
	/// Carries no data; the message type alone is the signal.
	/// </summary>
	public class PDSForcedClearAllPublishContentWindowEvent
	{
		public PDSForcedClearAllPublishContentWindowEvent() { }
	}

	/// <summary>
	/// Carries a screen index, which is not range-checked here.
	/// </summary>
	public class PDSForcedClearBigScreenDataEvent
	{
		public readonly int screenIndex;

		public PDSForcedClearBigScreenDataEvent(int inIndex) 
		{
			screenIndex = inIndex;
		}
	}

	/// <summary>
	/// Carries a screen index, which is not range-checked here.
	/// </summary>
	public class PDSOtherUserChangeBigScreenStatusEvent
	{
		public readonly int ScreenIndex;

		public PDSOtherUserChangeBigScreenStatusEvent(int inScreenIndex)
		{
			ScreenIndex = inScreenIndex;
		}
	}

	/// <summary>
	/// Holds both the world (lossy) scale and the local scale for the object keyed by guid.
	/// </summary>
	public class PDSOtherUserChangeUiScaleEvent
	{
		public readonly string guid;
		public readonly Vector3 lossyScale;
		public readonly Vector3 localScale;

		public PDSOtherUserChangeUiScaleEvent(string inGuid, Vector3 lossyValue, Vector3 localValue)
		{
			guid = inGuid;
			lossyScale = lossyValue;
			localScale = localValue;
		}
	}

	/// <summary>
	/// Identifies a window only by a guid string.
	/// </summary>
	public class PDSPublishSelfWindowEvent
	{
		public readonly string guid;

		public PDSPublishSelfWindowEvent(string inGuid)
		{
			guid = inGuid;
		}
	}

	/// <summary>
	/// Pairs an int object id with a screen index; its fields match the start message field for
	/// field.
	/// </summary>
	public class PDSSelfWindowEndToCastToBigScreenEvent
	{
		public readonly int gameObjId;
		public readonly int screenIndex;

		public PDSSelfWindowEndToCastToBigScreenEvent(int inGameObjId, int inScreenIndex)
		{
			gameObjId = inGameObjId;
			screenIndex = inScreenIndex;
		}
	}

	/// <summary>
	/// Pairs an int object id with a screen index.
	/// </summary>
	public class PDSSelfWindowStartToCastToBigScreenEvent
	{
		public readonly int gameObjId;
		public readonly int screenIndex;

		public PDSSelfWindowStartToCastToBigScreenEvent(int inGameObjId, int inScreenIndex)
		{
			gameObjId = inGameObjId;
			screenIndex = inScreenIndex;
		}
	}

	/// <summary>
	/// Carries a single pause flag.
	/// </summary>
	public class PDSStackUiDeviceApplicationPauseEvent
	{
		public readonly bool isPause;

		public PDSStackUiDeviceApplicationPauseEvent(bool inPause)
		{
			isPause = inPause;
		}
	}

	/// <summary>
	/// Unlike most fields here, monitorId is not readonly, so any holder of the message can
	/// reassign it.
	/// </summary>
	public class PDSSwitchToConCallWindowEvent
	{
		public int monitorId;

		public PDSSwitchToConCallWindowEvent(int monitorId)
		{
			this.monitorId = monitorId;
		}
	}

	/// <summary>
	/// Identifies a window only by a guid string.
	/// </summary>
	public class PDSUnPublishSelfWindowEvent
	{
		public readonly string guid;

		public PDSUnPublishSelfWindowEvent(string inGuid)
		{
			guid = inGuid;
		}
	}
}
