/*
 * Each time this component is enabled, it sets the assigned canvas's sorting order to
 * targetSortingOrder; with no canvas it does nothing.
 */
using UnityEngine;

namespace VRMeeting.SyncUiObj
{
    public class PDSUGUIDropDownCanvasHelper : MonoBehaviour
    {
        public Canvas targetCanvas;

        #region canvas Sorting
        public int targetSortingOrder = 5;

        private void OnEnable()
        {
            if (targetCanvas != null)
            {
                targetCanvas.sortingOrder = targetSortingOrder;
            }
        }
        #endregion
    }
}
