using UnityEngine;

namespace VRMeeting.Gizmo3D
{
    /// <summary>
    /// One handle of the gizmo (move, rotate or scale): tells the model control when the user starts and stops moving it.
    /// </summary>
    public class TransformControl : MonoBehaviour
    {
        public delegate void TransformControlEvent(TransformControl transformControl);

        public event TransformControlEvent OnStartMove;
        public event TransformControlEvent OnEndMove;

        private bool isMoving = false;

        public bool IsMoving
        {
            get { return isMoving; }
        }

        public void StartMove()
        {
            isMoving = true;
            if (null != OnStartMove)
            {
                OnStartMove(this);
            }
        }

        public void StopMove()
        {
            isMoving = false;
            if (null != OnEndMove)
            {
                OnEndMove(this);
            }
        }
    }
}
