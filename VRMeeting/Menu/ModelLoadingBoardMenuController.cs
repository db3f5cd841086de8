/*
 * Keeps a board turned toward a target transform and passes the requester's name, the progress,
 * the position validity and the loading animation to its view. Every setter that moves the board
 * or changes the target aims the board again at once, and Update does the same every frame, so the
 * board follows a moving headset. Each call to the view is skipped when no view is found.
 */
using UnityEngine;

namespace VRMeeting.Menu
{
    /// <summary>
    /// Keeps the model loading board on the floor under the model's spot, turned to the user, and shows on it who
    /// asked for the model, the load progress and whether the spot is valid.
    /// </summary>
    public class ModelLoadingBoardMenuController : MonoBehaviour
    {
        [SerializeField]
        private ModelLoadingBoardMenuView view = null;

        private Transform facingTarget;
        private bool isValidPosition = true;
        private string requestByName = string.Empty;

        private void Awake()
        {
            // Falls back to a view on the same object when none is assigned in the inspector.
            if (null == view)
            {
                view = GetComponent<ModelLoadingBoardMenuView>();
            }
        }

        public void SetFacingTarget(Transform target)
        {
            facingTarget = target;
            FaceTarget();
        }

        public void SetFloorPosition(Vector3 floorPosition)
        {
            transform.position = floorPosition;
            FaceTarget();
        }

        public void SetRequestByName(string name)
        {
            requestByName = name;
            if (null != view) view.SetRequestByName(name);
        }

        public void ChangeProgress(float inProgress)
        {
            if (null != view) view.SetProgress(inProgress);
        }

        public void SetValidPositionState()
        {
            isValidPosition = true;
            if (null != view) view.ShowInvalidPosition(false);
        }

        public void SetInvalidPositionState()
        {
            isValidPosition = false;
            if (null != view) view.ShowInvalidPosition(true);
        }

        public void StartLoadingAnimation()
        {
            if (null != view) view.ShowLoadingAnimation(true);
        }

        public void StopLoadingAnimation()
        {
            if (null != view) view.ShowLoadingAnimation(false);
        }

        private void Update()
        {
            FaceTarget();
        }

        // Turn round the vertical axis only, so the board stays upright.
        private void FaceTarget()
        {
            if (null == facingTarget)
            {
                return;
            }
            Vector3 toTarget = facingTarget.position - transform.position;
            // The vertical difference is removed so the board turns only about the vertical axis.
            toTarget.y = 0f;
            // The turn is skipped when the target is nearly straight above or below, with a
            // horizontal distance under 0.01, because the direction is then undefined.
            if (toTarget.sqrMagnitude > 0.0001f)
            {
                // The negated vector makes the board's forward axis point away from the target,
                // the same facing MenuUtil.FaceHmd gives menus.
                transform.rotation = Quaternion.LookRotation(-toTarget);
            }
        }
    }
}
