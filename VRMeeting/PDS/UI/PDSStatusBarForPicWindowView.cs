/*
 * Drives the zoom controls of a picture window. Each zoom button is shown or hidden on its own,
 * and the zoom value is shown as a rounded whole percentage.
 */
using UnityEngine;
using qn = VRMeeting.Menu.InteractionMenu;

namespace VRMeeting.PDS.UI
{
    // The status bar of a picture window: the common bar plus the zoom in / zoom out buttons and the zoom value
    // (the scale in percent) the picture is shown at.
    public class PDSStatusBarForPicWindowView : PDSStatusBarBaseView
    {
        [SerializeField] private qn.InteractButton zoomInBtn;
        [SerializeField] private qn.InteractButton zoomOutBtn;
        [SerializeField] private TMPro.TextMeshProUGUI zoomValueText;

        /// <summary>
        /// Disabling hides the whole button object rather than greying it out.
        /// </summary>
        public void SetZoomInBtnEnable(bool inEnable)
        {
            if (null != zoomInBtn)
                zoomInBtn.gameObject.SetActive(inEnable);
        }

        public void SetZoomOutBtnEnable(bool inEnable)
        {
            if (null != zoomOutBtn)
                zoomOutBtn.gameObject.SetActive(inEnable);
        }

        /// <summary>
        /// A scale of 1 means 100%. For example, 1.256 gives 125.6, which rounds to 126%, and 0.5
        /// gives 50%.
        /// </summary>
        public void SetZoomValue(float inScale)
        {
            if (null != zoomValueText)
                zoomValueText.text = Mathf.RoundToInt(inScale * 100f).ToString() + "%";
        }
    }
}
