/*
 * Positions and labels a board. SetName stores and shows a name. SetFacingTarget gives the
 * transform to face. SetFloorPosition moves the board and turns it about the vertical axis toward
 * that target. Set the target before the position, or no turn happens.
 */
using TMPro;
using UnityEngine;

namespace VRMeeting.Menu
{
    /// <summary>
    /// The board standing where another user's avatar is still being made: the user's name, on the floor under the
    /// user's headset, turned to face the viewer.
    /// </summary>
    public class AvatarLoadingBoardMenuController : MonoBehaviour
    {
        [SerializeField] private TextMeshPro nameText = default;

        private Transform facingTarget;

        public string UserName { get; private set; }

        public void SetName(string name)
        {
            UserName = name;
            if (nameText != null) {
                nameText.text = name;
            }
        }

        public void SetFacingTarget(Transform target)
        {
            facingTarget = target;
        }

        public void SetFloorPosition(Vector3 position)
        {
            transform.position = position;
            if (facingTarget != null) {
                Vector3 toTarget = facingTarget.position - position;
                // Flattening the direction keeps the board upright. When the target is straight
                // above or at the same point, the zero vector is skipped and the board keeps its
                // old rotation.
                toTarget.y = 0f;
                if (toTarget.sqrMagnitude > 0f) {
                    transform.rotation = Quaternion.LookRotation(toTarget);
                }
            }
        }
    }
}
