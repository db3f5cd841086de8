/*
 * Lets the user cast their content window to one numbered big screen. A button gets its index
 * through SetScreenIndex and its window through SetParentContentWindow. On click it freezes window
 * dragging, uncasts every screen the window is already on through the shared submenu controller,
 * raises a start event, and asks the window to cast. The result callbacks then update the
 * submenu's cast and uncast buttons and raise the matching end event.
 */
using System.Collections.Generic;
using CommonComponent;
using TMPro;
using UnityEngine;
using VRMeeting.Menu.InteractionMenu;
using VRMeeting.PDS.UI.ContentWindow;

namespace VRMeeting.PDS.UI
{
    public class PDSCastScreenBtn : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI[] screenIndexTexts;
        [SerializeField]
        private PDSSelectCastScreenSubMenuController subMenuController;

        private PDSContentWindowBaseController parentContentWindow;
        private InteractButton interactBtn;

        private int screenIndex;
        public int ScreenIndex
        {
            get
            {
                return screenIndex;
            }
        }

        /// <summary>
        /// Stores the zero-based index and writes the one-based number to every assigned label, so
        /// index 0 shows "1". Null array entries are skipped.
        /// </summary>
        public void SetScreenIndex(int inScreenIndex)
        {
            screenIndex = inScreenIndex;

            if (screenIndexTexts != null)
            {
                for (int i = 0; i < screenIndexTexts.Length; i++)
                {
                    if (null != screenIndexTexts[i])
                    {
                        screenIndexTexts[i].text = (screenIndex + 1).ToString();
                    }
                }
            }
        }

        public void SetParentContentWindow(PDSContentWindowBaseController inParentContentWindow)
        {
            parentContentWindow = inParentContentWindow;
        }

        /// <summary>
        /// SetParentContentWindow must have run first, because the window is used here without a
        /// null check. Drag is stopped and disabled before the cast, and only the failure callback
        /// turns it back on.
        /// </summary>
        public void OnCastToScreenBtnClick()
        {
            Debug.Log("[PDSCastScreenBtn][OnCastToScreenBtnClick] screenIndex : " + screenIndex);

            parentContentWindow.StatusBar.StopDragging();
            parentContentWindow.StatusBar.SetEnableDrag(false);

            // Every screen this window is already on is uncast through the submenu before the new
            // cast starts, so after a successful cast the window is on this one screen only.
            List<int> castingIndice = parentContentWindow.GetCastingToBigScreenIndice();
            if (castingIndice.Count > 0)
            {
                for (int i = 0; i < castingIndice.Count; i++)
                {
                    Debug.Log("[PDSCastScreenBtn][OnCastToScreenBtnClick] Try to uncast screen : " + castingIndice[i] +
                        " first");
                    subMenuController.ForceClickUnCastToScreenBtnAndNoMoveBack(castingIndice[i], false);
                }
            }

            // To Make sure the main cam is on hmd view when casting
            EventBus.TriggerEvent(new Events.PDS.UI.ContentWindow.PDSSelfWindowStartToCastToBigScreenEvent(parentContentWindow.gameObject.GetInstanceID(), screenIndex));

            // Both callbacks read the screenIndex field at the moment they run. Each one ends by
            // raising the end event paired with the start event above, so listeners see a start
            // followed by an end on success and on failure.
            parentContentWindow.CastToScreen(screenIndex,
                (inData) =>
                {
                    Debug.Log("[PDSCastScreenBtn][OnCastToScreenBtnClick] Cast to big screen : " + screenIndex);
                    subMenuController.ShowUnCastBtn(screenIndex);
                    subMenuController.SwitchToOpenCastToScreenSubMenuBtn();

                    // To back to the mirror mode after setPresenterData
                    EventBus.TriggerEvent(new Events.PDS.UI.ContentWindow.PDSSelfWindowEndToCastToBigScreenEvent(parentContentWindow.gameObject.GetInstanceID(), screenIndex));
                },
                (inError) =>
                {
                    Debug.LogError("[PDSCastScreenBtn][OnCastToScreenBtnClick] Cast to big screen : " + 
                        screenIndex + ", failed : " + inError);

                    // A screen that already has a presenter gets its cast button disabled rather
                    // than shown again. Any other error restores the cast button so the user can
                    // retry.
                    if (inError.Contains("ERROR_SET_PRESENTER_DATA_PRESENTER_ALREADY_EXISTED"))
                    {
                        subMenuController.SetCastToScreenBtnEnable(screenIndex, false);
                    }
                    else
                    {
                        subMenuController.ShowCastBtn(screenIndex);
                    }

                    subMenuController.SwitchToOpenCastToScreenSubMenuBtn();

                    // To back to the mirror mode after setPresenterData
                    EventBus.TriggerEvent(new Events.PDS.UI.ContentWindow.PDSSelfWindowEndToCastToBigScreenEvent(parentContentWindow.gameObject.GetInstanceID(), screenIndex));
                    parentContentWindow.StatusBar.SetEnableDrag(true);
                }
            );
        }

        /// <summary>
        /// The InteractButton is looked up lazily on this GameObject, so this can be called before
        /// any other setup. If none is found, the call does nothing.
        /// </summary>
        public void SetBtnEnable(bool inEnable)
        {
            // Make sure the btn has got its interactBtn ref before using it
            if (null == interactBtn)
            {
                interactBtn = gameObject.GetComponent<InteractButton>();
            }

            if (null != interactBtn)
            {
                interactBtn.SetBtnEnable(inEnable);
            }
        }
    }
}
