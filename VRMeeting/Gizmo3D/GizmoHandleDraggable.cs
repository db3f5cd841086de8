/*
 * Applies drags from the base class to the TransformControl on the same object. Begin records a
 * start point and calls StartMove, each update passes the offset from that point through
 * ConvertMoveDirection into ChangeTransform, and end calls StopMove and raises OnRelease. Pointer
 * drags cast the controller ray onto a plane in GetDragPos and damp the offset by settings for the
 * handle type, while hand drags use the hand position as it is. IsDragging follows the shared
 * gizmoManager, so a drag on any handle blocks hover registration and new drags on the others.
 */
using UnityEngine;
using VRMeeting.Commands;

namespace VRMeeting.Gizmo3D
{
	// 드래그 가능하게 하는 것은 항상 컨트롤러 기준으로 잡혀야 하므로. 왼손 오른손 상관없다. 
	[RequireComponent(typeof(TransformControl))]
	public class GizmoHandleDraggable : Draggable
	{
		// TransformControl 을 사용하는 GizmoManager 의 IsDragging 에서만 이걸 mask 시킨다. 
		public override bool IsDragging => null != tc.gizmoManager && tc.gizmoManager.IsDragging;

		/// <summary>
		/// Both events receive this handle's TransformControl.
		/// </summary>
		public delegate void GrabEvent(TransformControl grabObject);
		public event GrabEvent OnGrab;
		public event GrabEvent OnRelease;

		/// <summary>
		/// This is only valid after OnBeginPointerDrag has set currentDragPointerTransform.
		/// </summary>
		public Vector3 CurrentDragPointerPosition => currentDragPointerTransform.position; // grabber 의 currentDragPointerTransform 에 대응되는 값. 

		public Vector3 CurrentDragPointerForward => currentDragPointerTransform.forward; // grabber 의 currentDragPointerTransform 에 대응되는 값. 


		private TransformControl tc; // 이 스크립트에 대응되는 TransformControl 

		private Vector3 startGrabPos; // startDrag() 가 일어나는 시점.
		/// <summary>
		/// This holds the last plane hit, and GetDragPos returns it again when the raycast misses.
		/// </summary>
		private Vector3 currentDragPos;
		private bool hovered;

		private Transform currentDragPointerTransform; // 드래그의 소스. 
		private Vector3 startDragHandlePosition; // 드래그가 시작될 때의 GizmoPoint 의 포지션.

		// startDragRayDir 은 회전, 스케일일 때 쓰인다. startDragRayDir 은 쓰이지 않아도 동일함. 
		private Vector3 startDragRayDir;

		protected override void Awake()
		{
			base.Awake();

			tc = GetComponent<TransformControl>();
		}

		protected override void OnBeginPointerDrag(PointerDragEvent _dragEvent)
		{
			// 애초에 Raycast 되는 컨트롤러 부터가 drag 대상인지 확인해서 이 메소드가 호출된다. 
			// 그런데 다른 오브젝트가 이미 Drag 중이라면 아무일도 하지 않는다. 
			if (tc.gizmoManager.IsDragging)
				return;

			// HoverInteractable 은 한 번에 여러 개가 들어오는데, 들어오기 시작하는 시점부터 각각 다른 정보를 갖고 들어온다. 
			// 따라서 제일 먼저 들어오는 OnPointerHoverEnter 에서는 null 이 들어오지만, 첫 OnPointerHoverEnter 이후 2번째부터는 Raycast **되**는 것이 들어온다. 

			currentDragPointerTransform = dragControllerObj.transform;
			// The start direction and handle position are fixed here and define the plane used for
			// rotate and scale handles during the whole drag.
			startDragRayDir = CurrentDragPointerForward;
			startDragHandlePosition = transform.position;
			tc.IsDraggingByPointer = true;
			tc.StartMove(dragHand);

			// The pointer transform must be set before this call, because GetDragPos reads
			// CurrentDragPointerPosition and CurrentDragPointerForward.
			GetDragPos(out startGrabPos);
			if (null != OnGrab)
				OnGrab(tc);
		}

		protected override void OnUpdatePointerDrag(PointerDragEvent _dragEvent)
		{
			// The base Update calls this every frame, but it acts only while the manager reports a
			// drag.
			if (!IsDragging) return;

			Vector3 pos = currentDragPos;
			GetDragPos(out pos);

			Vector3 worldMove = pos - startGrabPos;
            Vector3 localDragged = tc.ConvertMoveDirection(worldMove);

			float valueFactor = 1.0f;
			float decayFactor = 1.0f;
			if (tc is PositionPoint)
			{
				valueFactor = Gizmo3D.Gizmo3DParamsSettings.Instance.inputSettings.valueFactorForMove;
				decayFactor = Gizmo3D.Gizmo3DParamsSettings.Instance.inputSettings.decayFactorForMove;
			}
			else if (tc is RotatePoint)
			{
				valueFactor = Gizmo3D.Gizmo3DParamsSettings.Instance.inputSettings.valueFactorForRotate;
				decayFactor = Gizmo3D.Gizmo3DParamsSettings.Instance.inputSettings.decayFactorForRotate;
			}
			else if (tc is ScalePoint)
			{
				valueFactor = Gizmo3D.Gizmo3DParamsSettings.Instance.inputSettings.valueFactorForScale;
				decayFactor = Gizmo3D.Gizmo3DParamsSettings.Instance.inputSettings.decayFactorForScale;
			}

            // The damped length is m / (1 + m·decay). For example, with m = 2 and decay = 0.5 the
            // factor is 0.5 and the length becomes 1, before scaling by valueFactor. As m grows
            // the length approaches 1/decay, and with decay = 0 it is m.
            float decayFactorResult = 1.0f / (1.0f + localDragged.magnitude * decayFactor);
            localDragged = localDragged.normalized * (localDragged.magnitude * decayFactorResult) * valueFactor;

			tc.ChangeTransform(localDragged, startGrabPos);
		}
		protected override void OnEndPointerDrag(PointerDragEvent _dragEvent)
		{
			// An end from a hand other than the one that started the move on tc is ignored.
			if (tc.CurrentDragHand != dragHand)
			{
				return;
			}

			tc.StopMove();

			if (null != OnRelease)
				OnRelease(tc);
		}


		#region Hand To Handle Drag Interaction
		/// <summary>
		/// Here OnGrab is raised before StartMove, the opposite order to the pointer path.
		/// </summary>
		protected override void OnBeginHandDrag(HandDragEvent _dragEvent)
		{
			// 혹시 다른 Gizmo Point 가 이미 Drag 중인지 확인. 
			if (tc.gizmoManager.IsDragging)
				return;

			// 애초에 Raycast 되는 컨트롤러 부터가 drag 대상인지 확인해서 이 메소드가 호출된다. 
			// 그런데 다른 오브젝트가 이미 Drag 중이라면 아무일도 하지 않는다. 
			if (null != OnGrab)
				OnGrab(tc);

			tc.IsDraggingByPointer = false;
			tc.StartMove(dragHand);
			// Hand drags measure from the hand position at the start, with no plane projection.
			startGrabPos = _dragEvent.pos;
		}

		protected override void OnUpdateHandDrag(HandDragEvent _dragEvent)
		{
			// Hand motion is applied without the value and decay factors used for pointer drags.
			Vector3 worldMove = _dragEvent.pos - startGrabPos;

            Vector3 localDragged = tc.ConvertMoveDirection(worldMove);

            tc.ChangeTransform(localDragged, startGrabPos);		
		}

        protected override void OnEndHandDrag(HandDragEvent _dragEvent)
        {
            tc.StopMove();

            if (null != OnRelease)
                OnRelease(tc);
        }
        #endregion

        #region Helper Functions
		/// <summary>
		/// 평면에서 Pointer의 위치를 계산해 _dragPos 에 담아준다. 
		/// </summary>
		/// <param name="_dragPos">평면에서 Pointer 가 가리키는 point </param>
		/// <returns>_dragPos 가 정상적으로 담겼으면 true 를 리턴. </returns>
		private bool GetDragPos(out Vector3 _dragPos)
		{
			bool success = false;
			if (tc is PositionPoint)
			{
				// The plane faces -forward of this handle and passes through the manager's
				// position. It is rebuilt on every call, so it follows the handle's current
				// rotation.
				Plane plane = new Plane(-gameObject.transform.forward, tc.gizmoManager.gameObject.transform.position);
				Ray ray = new Ray(CurrentDragPointerPosition, CurrentDragPointerForward);

				// When the pointer is on the back side of the plane, the normal part of the ray
				// direction is flipped. For example, with normal (0,0,1) the direction (0.6,0,0.8)
				// becomes (0.6,0,-0.8).
				if (!plane.GetSide(CurrentDragPointerPosition))
				{
					Vector3 compensation = -Vector3.Project(ray.direction, plane.normal) * 2.0f;
					ray.direction += compensation;
					Debug.DrawLine(ray.origin, ray.origin + ray.direction, Color.yellow);
				}

				float distance = 0;
				// On a miss, success stays false and currentDragPos keeps its previous value.
				if (plane.Raycast(ray, out distance))
				{
					currentDragPos = ray.GetPoint(distance);
					success =  true;
				}
			}
			else if((tc is RotatePoint) || (tc is ScalePoint))
			{
				// 회전, 스케일 기즈모 포인트는 시작 위치에서의 Pointer RayDirection 기준으로 Plane 을 형성해야 중간에 위치가 바뀌어도 이 Plane 을 빠져나가지 않아 정상적으로 UpdatePosition 이 실행된다. 
				// startDragDirection 가 normal 벡터이고 startDragPos(startDragHandlePosition) 가 point 인 plane 을 형성. 
				Plane plane = new Plane(-startDragRayDir, startDragHandlePosition);
				Ray ray = new Ray(CurrentDragPointerPosition, CurrentDragPointerForward);

				if (!plane.GetSide(CurrentDragPointerPosition))
				{
					Vector3 compensation = -Vector3.Project(ray.direction, plane.normal) * 2.0f;
					ray.direction += compensation;
					Debug.DrawLine(ray.origin, ray.origin + ray.direction, Color.yellow);
				}

				float distance = 0;
				if (plane.Raycast(ray, out distance))
				{
					currentDragPos = ray.GetPoint(distance);
					success = true;
				}
			}

			// For other handle types, and on a miss, the previous currentDragPos is returned.
			_dragPos = currentDragPos;

			return success;
		}
		#endregion
	}
}
