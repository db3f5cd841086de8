/*
 * Turns hover and grab-button input into begin, update and end drag callbacks for subclasses,
 * using two input ways: a raycast pointer and a hand collider. Awake adds one HoverInteractable
 * for each way. Their enter, stay and exit events record which way each hand is hovering by, keep
 * the latest InputInfo, and register a grab command for that hand with
 * VRMeetingControllerHotKeyManager. When that command's press-down comes from a hovering hand, the
 * hover way becomes draggingBy, a controller object is taken from lastInputInfo, and the matching
 * begin callback fires. Update then feeds the update callback every frame until press-up or
 * OnDisable calls the end callback.
 */
using UnityEngine;
using CommonComponent;
using VRMeeting.Commands;

namespace VRMeeting.Gizmo3D
{
	public class Draggable : MonoBehaviour
    {
		// 드래그 방식. 
		public enum DraggingWay 
		{ 
			/// <summary>
			/// None means that hand is neither hovering nor dragging; IsHovering and IsDragging are
			/// true exactly when the matching field is not None.
			/// </summary>
			None,
			Pointer,
			Hand
		}

		// 드래그가 이동된 포인터 정보.
		public struct PointerDragEvent
		{
			/// <summary>
			/// pos and dir are read from the controller transform each time the event is built.
			/// </summary>
			public Vector3 pos;
			public Vector3 dir;
			/// <summary>
			/// dist is only overwritten by a non-zero raycast distance at press-down, so it keeps
			/// its value through the update and end events of that drag.
			/// </summary>
			public float dist;
		}

		// 드래그가 이동된 핸드(손 위치) 정보
		public struct HandDragEvent
		{
			public Vector3 pos;
		}

		/// <summary>
		/// It is set at press-down and cleared only in OnDisable; a normal press-up clears only
		/// draggingBy.
		/// </summary>
		protected WhichHand dragHand = WhichHand.None; // 어느 손으로 드래그 중인지

		private HoverInteractable pointerHoverInteractable; // 포인터 호버링 이벤트 얻어오기 용도
		private HoverInteractable handHoverInteractable; // Hand 호버링 이벤트 얻어오기 용도

		protected DraggingWay leftHoveringBy = DraggingWay.None; // 왼손이 어느 방식으로 호버링 중인지
		protected DraggingWay rightHoveringBy = DraggingWay.None; // 오른손이 어느 방식으로 호버링 중인지
		protected DraggingWay draggingBy = DraggingWay.None; // 어느 방식으로 드래그 중인지

		// lastInputInfo 내에 있는 컨트롤러 정보를 참고해서 어떤 컨트롤러에서 입력이 왔는지 구분. 
		protected GameObject dragControllerObj; // 트랜스폼을 드래그할 때 CurrentDragPointerPosition 및 CurrentDragPointerForward 를 계산하려면 어떤 트랜스폼을 기준으로 삼아야 하는지 알려주는 컨트롤러 오브젝트.

		/// <summary>
		/// Every hover enter, stay and exit from either interactable overwrites this. Press-down
		/// then reads it to choose the controller object and the raycast distance.
		/// </summary>
		private InputInfo lastInputInfo;

		/// <summary>
		/// Each hand has its own command, so its registration can be tracked on its own; both
		/// commands feed the same handlers, which tell the hands apart by the Hand argument.
		/// </summary>
		private Gizmo3DGrabCommand grabCommandRight = new Gizmo3DGrabCommand();
		private Gizmo3DGrabCommand grabCommandLeft = new Gizmo3DGrabCommand();

		private PointerDragEvent pointerDragEvent;
		private HandDragEvent handDragEvent;

		private bool IsLeftHovering => DraggingWay.None != leftHoveringBy;
		private bool IsRightHovering => DraggingWay.None != rightHoveringBy;
		public bool IsHovering => IsLeftHovering || IsRightHovering;
		public virtual bool IsDragging => DraggingWay.None != draggingBy;

		/// <summary>
		/// These mirror whether each hand's command is currently registered. They stop
		/// RegisterCommand from registering twice and make UnregisterCommand a no-op when nothing
		/// is registered.
		/// </summary>
		private bool isLeftGrabCommandRegistered = false;
		private bool isRightGrabCommandRegistered = false;

		protected virtual void Awake()
		{
			// Raycast 방식 컨트롤러 찾기용. 
			pointerHoverInteractable = gameObject.AddComponent<HoverInteractable>();
			// Every event slot gets its own object before OnEnable attaches listeners, though only
			// the everySingleHand enter, stay and exit events are subscribed.
			pointerHoverInteractable.everySingleHandHoverEnterEvents = new HoverEvent();
			pointerHoverInteractable.everySingleHandHoverStayEvents = new HoverEvent();
			pointerHoverInteractable.everySingleHandHoverExitEvents = new HoverEvent();
			pointerHoverInteractable.firstHandHoverEnterEvents = new HoverEvent();
			pointerHoverInteractable.lastHandHoverEnterEvents = new HoverEvent();
			pointerHoverInteractable.singleHandHoverStayEvents = new HoverEvent();
			pointerHoverInteractable.bothHandHoverStayEvents = new BothHoverEvent();
			pointerHoverInteractable.firstHandHoverExitEvents = new HoverEvent();
			pointerHoverInteractable.lastHandHoverExitEvents = new HoverEvent();
			pointerHoverInteractable.rightInfo.enabled = true;
			pointerHoverInteractable.leftInfo.enabled = true;
			pointerHoverInteractable.userControlWay = UserSelectedControlWay.Raycast;    // Raycast를 기준으로 검사하려면 이걸 꼭 해줘야 함. 

			// 핸드 방식 컨트롤러 찾기용. 
			handHoverInteractable = gameObject.AddComponent<HoverInteractable>();
			handHoverInteractable.everySingleHandHoverEnterEvents = new HoverEvent();
			handHoverInteractable.everySingleHandHoverStayEvents = new HoverEvent();
			handHoverInteractable.everySingleHandHoverExitEvents = new HoverEvent();
			handHoverInteractable.firstHandHoverEnterEvents = new HoverEvent();
			handHoverInteractable.lastHandHoverEnterEvents = new HoverEvent();
			handHoverInteractable.singleHandHoverStayEvents = new HoverEvent();
			handHoverInteractable.bothHandHoverStayEvents = new BothHoverEvent();
			handHoverInteractable.firstHandHoverExitEvents = new HoverEvent();
			handHoverInteractable.lastHandHoverExitEvents = new HoverEvent();
			handHoverInteractable.rightInfo.enabled = true;
			handHoverInteractable.leftInfo.enabled = true;
			handHoverInteractable.userControlWay = UserSelectedControlWay.ColliderTrigger;

			// 핸드 방식, 포인터 방식 모두 Hover 여부는 HoverInterecatable 를 이용하기 때문에 rigidbody 필요.
			Rigidbody _rigidBody = gameObject.GetComponent<Rigidbody>();
			// An existing Rigidbody is left as it is; a new one is kinematic and ignores gravity,
			// so the object only moves through its transform.
			if (null == _rigidBody)
			{
				_rigidBody = gameObject.AddComponent<Rigidbody>();
				_rigidBody.useGravity = false;
				_rigidBody.isKinematic = true;
			}
			
			// Subscribed once in Awake, not in OnEnable, so the command handlers stay attached
			// across disable and enable.
			grabCommandRight.OnPressDown += OnButtonPressDown;
			grabCommandRight.OnPressUp += OnButtonPressUp;

			grabCommandLeft.OnPressDown += OnButtonPressDown;
			grabCommandLeft.OnPressUp += OnButtonPressUp;
		}

		protected virtual void OnEnable()
		{
			// Each AddListener is paired with a RemoveListener in OnDisable, so enabling again
			// does not double the callbacks.
			pointerHoverInteractable.everySingleHandHoverEnterEvents.AddListener(OnPointerHoverEnter);
			pointerHoverInteractable.everySingleHandHoverExitEvents.AddListener(OnPointerHoverExit);
			pointerHoverInteractable.everySingleHandHoverStayEvents.AddListener(OnPointerHoverStay);

			handHoverInteractable.everySingleHandHoverEnterEvents.AddListener(OnHandHoverEnter);
			handHoverInteractable.everySingleHandHoverExitEvents.AddListener(OnHandHoverExit);
			handHoverInteractable.everySingleHandHoverStayEvents.AddListener(OnHandHoverStay);
		}

		protected virtual void OnDisable()
		{
			// Disable 때 떨어뜨려야 하는 경우가 Grab 중인 경우. 
			if (IsDragging)
			{
				// Press-up runs the end callback, clears draggingBy and unregisters the command.
				// The (Hand) cast relies on WhichHand and Hand sharing numeric values, as the
				// reverse cast at press-down does.
				if(WhichHand.None != dragHand)
					OnButtonPressUp((Hand)dragHand); // 강제로 드래그 끝낸다.
				draggingBy = DraggingWay.None;
				dragHand = WhichHand.None;
			}

			// This runs after draggingBy is cleared, because UnregisterCommand returns early while
			// IsDragging is true.
			StopHover(); // 호버 상태 초기화.

			pointerHoverInteractable.everySingleHandHoverEnterEvents.RemoveListener(OnPointerHoverEnter);
			pointerHoverInteractable.everySingleHandHoverExitEvents.RemoveListener(OnPointerHoverExit);
			pointerHoverInteractable.everySingleHandHoverStayEvents.RemoveListener(OnPointerHoverStay);

			handHoverInteractable.everySingleHandHoverEnterEvents.RemoveListener(OnHandHoverEnter);
			handHoverInteractable.everySingleHandHoverExitEvents.RemoveListener(OnHandHoverExit);
			handHoverInteractable.everySingleHandHoverStayEvents.RemoveListener(OnHandHoverStay);
		}

		protected virtual void Update()
		{
			// 드래그 중이면 계속해서 드래깅 이벤트 발생시키기. 
			if (IsDragging)
			{
				if (DraggingWay.Hand == draggingBy)
				{
					MakeHandDragEvent();
					OnUpdateHandDrag(handDragEvent);
				}
				else if (DraggingWay.Pointer == draggingBy) // 포인터 드래그는 Distance 정보가 매 프레임이 계속해서 바뀌므로 매번 계속해서 업데이트.
				{
					// Passing 0 keeps the dist stored at press-down while pos and dir follow the
					// controller.
					MakePointerDragEvent(0);
					OnUpdatePointerDrag(pointerDragEvent);
				}
			}
		}

		// 포인터 방식 핸드 방식이 번갈아가며 여러번 왔다갔다 했을 수 있으니, 삭제됐을 때 커맨드를 직접 지워주는 것을 잊지 말자. 
		protected virtual void OnDestroy()
		{
			// UnregisterCommand calls into the hotkey manager instance, so both calls are skipped
			// when that singleton no longer exists.
			if (null != VRMeetingControllerHotKeyManager.instance)
			{
				UnregisterCommand(Hand.LEFT);
				UnregisterCommand(Hand.RIGHT);
			}
        }


		void MakeHandDragEvent()
		{
			// dragControllerObj is chosen at press-down; before the first drag it has no value.
			handDragEvent.pos = dragControllerObj.transform.position;
		}

		void MakePointerDragEvent(float _dist)
		{
			pointerDragEvent.pos = dragControllerObj.transform.position;
			pointerDragEvent.dir = dragControllerObj.transform.forward;

			// A zero distance means keep the previous value. A raycast that missed at press-down
			// therefore leaves the dist from an earlier drag, or 0 if there was none.
			if (0 != _dist) // Update 중에 호출되지 않는 OnBeginPointerDrag 에서 이걸 해준다. 
				pointerDragEvent.dist = _dist;
		}



		// 호버를 강제로 멈추게 합니다. 호버 상태를 강제로 리셋 시키는 것. 
		public void StopHover()
		{
			// The commands are unregistered before the hover state is cleared. Both calls return
			// early while dragging, so an active drag keeps its command.
			UnregisterCommand(Hand.LEFT);
			UnregisterCommand(Hand.RIGHT);

			leftHoveringBy = DraggingWay.None;
			rightHoveringBy = DraggingWay.None;
		}



		#region Hover Event
		/// <summary>
		/// The hover way is stored before RegisterCommand is called. If both interactables report
		/// the same hand, the later enter decides whether a drag starts as Pointer or Hand.
		/// </summary>
		void OnPointerHoverEnter(Hand _hand, InputInfo _inputInfo)
		{
			if (Hand.LEFT == _hand)
				leftHoveringBy = DraggingWay.Pointer;
			if (Hand.RIGHT == _hand)
				rightHoveringBy = DraggingWay.Pointer;

			lastInputInfo = _inputInfo;

			RegisterCommand(_hand);
		}

		void OnPointerHoverExit(Hand _hand, InputInfo _inputInfo)
		{
			// The command is dropped when the hover ends, unless a drag is active; in that case
			// the press-up still reaches OnButtonPressUp.
			UnregisterCommand(_hand);

			if (Hand.LEFT == _hand)
				leftHoveringBy = DraggingWay.None;
			if (Hand.RIGHT == _hand)
				rightHoveringBy = DraggingWay.None;

			lastInputInfo = _inputInfo;
		}

		void OnPointerHoverStay(Hand _hand, InputInfo _inputInfo)
		{
			// ControllerDraggable 스크립트가 사용 중일 경우에는 이벤트 무시. 
			if (IsDragging)
				return;

			// Stay registers again in case an enter came while a drag was active and was skipped,
			// or a press-up unregistered the command while the hover went on.
			RegisterCommand(_hand);

			lastInputInfo = _inputInfo;
		}

		void OnHandHoverEnter(Hand _hand, InputInfo _inputInfo)
		{
			if (Hand.LEFT == _hand)
				leftHoveringBy = DraggingWay.Hand;
			if (Hand.RIGHT == _hand)
				rightHoveringBy = DraggingWay.Hand;

			lastInputInfo = _inputInfo;

			RegisterCommand(_hand);
		}

		void OnHandHoverExit(Hand _hand, InputInfo _inputInfo)
		{
			UnregisterCommand(_hand);

			if (Hand.LEFT == _hand)
				leftHoveringBy = DraggingWay.None;
			if (Hand.RIGHT == _hand)
				rightHoveringBy = DraggingWay.None;

			lastInputInfo = _inputInfo;
		}

		void OnHandHoverStay(Hand _hand, InputInfo _inputInfo)
		{
			// ControllerDraggable 스크립트가 사용 중일 경우에는 이벤트 무시. 
			if (IsDragging)
				return;

			RegisterCommand(_hand);

			lastInputInfo = _inputInfo;
		}
		#endregion

		#region Register/Unregister Command
		/// <summary>
		/// Pinch is chosen if the hand is tracked, otherwise the trigger if a controller manager
		/// exists. The choice is made at registration time.
		/// </summary>
		void RegisterCommand(Hand _hand)
		{
			// ControllerDraggable 스크립트가 사용 중일 경우에는 이벤트 무시. 
			if (IsDragging)
				return; //unregister 해준다고 해도 PressDown 이벤트가 전이되어 여기 드래그되는 로직이 실행되지 않도록.

			if (Hand.LEFT == _hand && isLeftGrabCommandRegistered)
				return;
			if (Hand.RIGHT == _hand && isRightGrabCommandRegistered)
				return;

			if (Hand.LEFT == _hand)
			{
				if (CommonComponent.HandTracking.HandTrackingSystem.instance.LeftHandManager.IsHandDetected)
				{
					VRMeetingControllerHotKeyManager.instance.RegisterHandPinchCommand(grabCommandLeft, Command.TriggerHand.LeftOnly);
				}
				else if (null != VRSystem.instance.LeftControllerManager)
				{
					VRMeetingControllerHotKeyManager.instance.RegisterTriggerButtonCommand(grabCommandLeft, Command.TriggerHand.LeftOnly);
				}
				// The flag is set even when neither branch registered anything, so later calls
				// treat the hand as registered.
				isLeftGrabCommandRegistered = true;
			}

			if (Hand.RIGHT == _hand)
			{
				if (CommonComponent.HandTracking.HandTrackingSystem.instance.RightHandManager.IsHandDetected)
				{
					VRMeetingControllerHotKeyManager.instance.RegisterHandPinchCommand(grabCommandRight, Command.TriggerHand.RightOnly);
				}
				else if (null != VRSystem.instance.RightControllerManager)
				{
					VRMeetingControllerHotKeyManager.instance.RegisterTriggerButtonCommand(grabCommandRight, Command.TriggerHand.RightOnly);
				}
				isRightGrabCommandRegistered = true;
			}
		}

		/// <summary>
		/// Whether the pinch or trigger command is removed depends on hand detection at the time of
		/// this call.
		/// </summary>
		void UnregisterCommand(Hand _hand)
		{
			// ControllerDraggable 스크립트가 사용 중일 경우에는 이벤트 무시. 
			if (IsDragging)
				return;

			if (Hand.LEFT == _hand && !isLeftGrabCommandRegistered)
				return;
			if (Hand.RIGHT == _hand && !isRightGrabCommandRegistered)
				return;

			if (Hand.LEFT == _hand)
			{
				if (CommonComponent.HandTracking.HandTrackingSystem.instance.LeftHandManager.IsHandDetected)
				{
					VRMeetingControllerHotKeyManager.instance.UnregisterHandPinchCommand(grabCommandLeft, Command.TriggerHand.LeftOnly);
				}
				else if (null != VRSystem.instance.LeftControllerManager)
				{
					VRMeetingControllerHotKeyManager.instance.UnregisterTriggerButtonCommand(grabCommandLeft, Command.TriggerHand.LeftOnly);
				}
				isLeftGrabCommandRegistered = false;
			}

			if (Hand.RIGHT == _hand)
			{
				if (CommonComponent.HandTracking.HandTrackingSystem.instance.RightHandManager.IsHandDetected)
				{
					VRMeetingControllerHotKeyManager.instance.UnregisterHandPinchCommand(grabCommandRight, Command.TriggerHand.RightOnly);
				}
				else if (null != VRSystem.instance.RightControllerManager)
				{
					VRMeetingControllerHotKeyManager.instance.UnregisterTriggerButtonCommand(grabCommandRight, Command.TriggerHand.RightOnly);
				}
				isRightGrabCommandRegistered = false;
			}
		}
		#endregion

		#region Command Callback
		/// <summary>
		/// Only a hand that is hovering can start a drag. Its hover way becomes the drag way, and
		/// the ray object of a tracked hand or the controller object becomes the source of the drag
		/// position.
		/// </summary>
		void OnButtonPressDown(Hand hand)
		{
			// 이미 드래그 중인데 또 드래그 시작하는 경우는 없다. 
			if (IsDragging)
				return;

			if ( (Hand.LEFT == hand && IsLeftHovering) || (Hand.RIGHT == hand && IsRightHovering))
			{
				dragHand = (WhichHand)hand;

				if (WhichHand.Left == dragHand)
				{
					draggingBy = leftHoveringBy;

					// trigger 가 Draggable 오브젝트에 부착되어 있으므로 트랜스폼 기준 찾으려면 다른 방식으로 찾아가야 한다. 
					// 왼손 트리거로 시작했으니 왼손부터 조사. 
					if (CommonComponent.HandTracking.HandTrackingSystem.instance.LeftHandManager.IsHandDetected)
						dragControllerObj = lastInputInfo.LeftControl.handManager.HandRayObj;
					else
						dragControllerObj = lastInputInfo.LeftControl.controlManager.ControllerObj;
				}
				else if (WhichHand.Right == dragHand)
				{
					draggingBy = rightHoveringBy;

					// 오른손 트리거로 시작. 
					if (CommonComponent.HandTracking.HandTrackingSystem.instance.RightHandManager.IsHandDetected)
						dragControllerObj = lastInputInfo.RightControl.handManager.HandRayObj;
					else
						dragControllerObj = lastInputInfo.RightControl.controlManager.ControllerObj;
				}

				// 포인터 방식의 경우에는 드래그 시작할 때의 위치를 기준으로 dist 값을 별도로 가지고 있어 알고리즘을 다르게 한다. 
				if (DraggingWay.Pointer == draggingBy)
				{
					// 아직은 graber 가 손을 스쳐지나가며 많이 호버 이벤트 발생시킴. 선택될 때마다 dist 을 갱신시켜준다. 
					float _dist = 0;
					// Without a raycast hit the distance stays 0, which MakePointerDragEvent
					// treats as keeping the previous dist.
					if (WhichHand.Left == dragHand && lastInputInfo.LeftControl.raycastHit.HasValue)
						_dist = lastInputInfo.LeftControl.raycastHit.Value.distance;
					else if (WhichHand.Right == dragHand && lastInputInfo.RightControl.raycastHit.HasValue)
						_dist = lastInputInfo.RightControl.raycastHit.Value.distance;
					MakePointerDragEvent(_dist);
					OnBeginPointerDrag(pointerDragEvent);
				}
				else if (DraggingWay.Hand == draggingBy)
				{
					MakeHandDragEvent();
					OnBeginHandDrag(handDragEvent);
				}
			}
		}
		/// <summary>
		/// A release from the hand that is not dragging is ignored.
		/// </summary>
		void OnButtonPressUp(Hand hand)
		{
			if (IsDragging && (int)dragHand == (int)hand)
			{
				// 포인터 방식의 경우에는 드래그 시작할 때의 위치를 기준으로 dist 값을 별도로 가지고 있어 알고리즘을 다르게 한다. 
				if (DraggingWay.Pointer == draggingBy)
				{
					MakePointerDragEvent(0);
					OnEndPointerDrag(pointerDragEvent);
				}
				else if (DraggingWay.Hand == draggingBy)
				{
					MakeHandDragEvent();
					OnEndHandDrag(handDragEvent);
				}

				// draggingBy is cleared before UnregisterCommand, because that call does nothing
				// while IsDragging is true.
				draggingBy = DraggingWay.None;

				UnregisterCommand(hand);
			}
		}
		#endregion

		/// <summary>
		/// These hooks are empty by default; subclasses override only the ones they need.
		/// </summary>
		protected virtual void OnBeginPointerDrag(PointerDragEvent _dragEvent)
		{
		}

		protected virtual void OnUpdatePointerDrag(PointerDragEvent _dragEvent)
		{
		}

		protected virtual void OnEndPointerDrag(PointerDragEvent _dragEvent)
		{
		}

		protected virtual void OnBeginHandDrag(HandDragEvent _dragEvent)
		{
		}

		protected virtual void OnUpdateHandDrag(HandDragEvent _dragEvent)
		{
		}

		protected virtual void OnEndHandDrag(HandDragEvent _dragEvent)
		{
		}
	}
}
