/*
 * Drags the scrollbar handle with a controller ray. Press-down records the hit point in the
 * scrollbar rect's local space and the current value. It also enlarges the handle collider by 200
 * units in x and y so the ray stays on it while moving. Each press then sets the value from the
 * vertical distance moved, scaled by the helper's measured height. Press-up clears the start point
 * and lets the helper re-measure, which returns the collider to its rect-based size.
 */
using CommonComponent;
using UnityEngine;
using UnityEngine.UI;
using VRMeeting.Menu;

namespace VRMeeting.SyncUiObj
{
    /// <summary>
    /// Handle user touch box colider
    /// box collider event has to set outside
    /// </summary>
    public class VRMeetingUGUIScrollBarHandleColliderHandler : MonoBehaviour
    {
        [SerializeField]
        private PDSUGUIScrollBarBoxColliderSizeHelper helper;

        [SerializeField]
        private RectTransform scrollbarRectTrans;

        [SerializeField]
        private Scrollbar scrollBar;

        /// <summary>
        /// Vector3.zero marks that no drag has started, and OnPress checks for it before moving
        /// anything.
        /// </summary>
        private Vector3 pressDownhitPosCanvas;

        private float nowScrollBarValue;
        private Vector3 operBoxSize;

        /// <summary>
        /// PressDown
        /// </summary>
        /// <param name="hand"></param>
        /// <param name="info"></param>
        public void OnPressDown(CommonComponent.Hand hand, CommonComponent.InputInfo info)
        {

            ControllerInfo controllerInfo = MenuUtil.GetControlOfHand(hand, info);
            if (controllerInfo.raycastHit != null)
            {
                var hitPos = controllerInfo.raycastHit.Value.point;

                pressDownhitPosCanvas = scrollbarRectTrans.InverseTransformPoint(hitPos);
                nowScrollBarValue = scrollBar.value;
                operBoxSize = helper.GetBoxSize();
                // The enlargement is in the collider's local units and is undone only by the
                // re-measure on press-up.
                operBoxSize = new Vector3(operBoxSize.x + 200, operBoxSize.y + 200, operBoxSize.z);
                helper.SetBoxSize(operBoxSize);
            }
        }

        /// <summary>
        /// PressUp
        /// </summary>
        /// <param name="hand"></param>
        /// <param name="info"></param>
        public void OnPressUp(CommonComponent.Hand hand, CommonComponent.InputInfo info)
        {
            pressDownhitPosCanvas = Vector3.zero;
            helper.UpdateBoxColliderSize();
        }

        /// <summary>
        /// Pressed
        /// </summary>
        /// <param name="hand"></param>
        /// <param name="info"></param>
        public void OnPress(CommonComponent.Hand hand, CommonComponent.InputInfo info)
        {
            ControllerInfo controllerInfo = MenuUtil.GetControlOfHand(hand, info);
            if (controllerInfo.raycastHit != null)
            {
                var hitPos = controllerInfo.raycastHit.Value.point;
                Vector3 localHitPos = scrollbarRectTrans.InverseTransformPoint(hitPos);

                // If a press arrives with no start recorded, for example when press-down missed,
                // the drag starts here and nothing moves on this call.
                if (pressDownhitPosCanvas == Vector3.zero)
                {
                    pressDownhitPosCanvas = localHitPos;
                    nowScrollBarValue = scrollBar.value;

                    operBoxSize = helper.GetBoxSize();
                    operBoxSize = new Vector3(operBoxSize.x + 200, operBoxSize.y + 200, operBoxSize.z);
                    helper.SetBoxSize(operBoxSize);

                    return;
                }
                Vector3 moveDiff = pressDownhitPosCanvas - localHitPos;

                // For example, a Height of 300, a start value of 0.5 and a hit moving from y 10 to
                // y −50 give a moveDiff.y of 60 and a value of 0.5 − 0.2 = 0.3. Moving up raises
                // the value.
                scrollBar.value = nowScrollBarValue - (moveDiff.y / helper.Height);
            }
        }
    }
}
