/*
 * Jumps the scrollbar to the point where a controller ray hits its track. The hit point is taken
 * into the track rect's local space. Its vertical distance from the pivot is turned into a value,
 * using the height measured by the collider size helper.
 */
using CommonComponent;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using VRMeeting.Menu;
using VRMeeting.Menu.InteractionMenu;

namespace VRMeeting.SyncUiObj
{
    /// <summary>
    /// Handle user touch box colider
    /// box collider event has to set outside
    /// </summary>
    public class VRMeetingUGUIScrollBarColliderHandler : MonoBehaviour
    {
        [SerializeField]
        private PDSUGUIScrollBarBoxColliderSizeHelper helper;

        [SerializeField]
        private RectTransform targetRectTrans;

        [SerializeField]
        private Scrollbar scrollBar;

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
                Vector3 localHitPos = targetRectTrans.InverseTransformPoint(hitPos);

                // For example, a Height of 200 and a hit 50 units below the pivot give (200 − 50)
                // / 200 = 0.75. With the pivot on the top edge, the top maps to 1 and the bottom
                // to 0.
                scrollBar.value = (helper.Height - Mathf.Abs(localHitPos.y)) / helper.Height;
            }
        }
    }
}
