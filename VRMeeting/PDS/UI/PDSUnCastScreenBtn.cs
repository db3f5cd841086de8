/*
 * Stops the cast of a content window to one numbered big screen, either from a button click or
 * through ForceUnCastToScreen. Both paths first release co-owner control when the published window
 * data lists co-owners and the status bar has a co-owner icon. They then ask the window to uncast.
 * Finally they have the submenu show the cast button again and return to its open-submenu button.
 */
using TMPro;
using UnityEngine;
using VRMeeting.Menu.InteractionMenu;
using VRMeeting.PDS.UI.ContentWindow;

namespace VRMeeting.PDS.UI
{
    public class PDSUnCastScreenBtn : MonoBehaviour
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
        /// The index is zero-based and the labels show it plus one, so index 2 displays "3".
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
        /// The click path passes true as the last UnCastToScreen argument, where
        /// ForceUnCastToScreen passes its inNeedToMoveToHmd value. The submenu is reset even when
        /// parentContentWindow is null.
        /// </summary>
        public void OnUnCastToScreenBtnClick()
        {
            Debug.Log("[PDSUnCastScreenBtn][OnUnCastToScreenBtnClick] screenIndex : " + screenIndex);

            if (null != parentContentWindow)
            {
                // Co-owner control is released before uncasting by invoking the same handler as
                // the co-owner icon's remove button. Every link in the chain is null-checked, and
                // an empty coOwnerIds string is treated as no co-owner.
                if (parentContentWindow.MyPublishedContentWindowData != null && 
                    !string.IsNullOrEmpty(parentContentWindow.MyPublishedContentWindowData.coOwnerIds) &&
                    null != parentContentWindow.StatusBar &&
                    null != parentContentWindow.StatusBar.CoOwnerIcon)
                {
                    Debug.Log("[PDSUnCastScreenBtn][OnUnCastToScreenBtnClick] has co-owner, release the co-owner control");
                    parentContentWindow.StatusBar.CoOwnerIcon.OnRemoveCoOwnerBtnClick();
                }

                parentContentWindow.UnCastToScreen(screenIndex, null, null, false, true);
            }
            else
            {
                Debug.LogError("[PDSUnCastScreenBtn][OnUnCastToScreenBtnClick] parentContentWindow is null!");
            }

            subMenuController.ShowCastBtn(screenIndex);
            subMenuController.SwitchToOpenCastToScreenSubMenuBtn();
        }

        /// <summary>
        /// Takes the same steps as a click, but inNeedToMoveToHmd defaults to false and is
        /// forwarded unchanged.
        /// </summary>
        public void ForceUnCastToScreen(bool inNeedToMoveToHmd = false)
        {
            if (null != parentContentWindow)
            {
                if (parentContentWindow.MyPublishedContentWindowData != null &&
                    !string.IsNullOrEmpty(parentContentWindow.MyPublishedContentWindowData.coOwnerIds) &&
                    null != parentContentWindow.StatusBar &&
                    null != parentContentWindow.StatusBar.CoOwnerIcon)
                {
                    Debug.Log("[PDSUnCastScreenBtn][ForceUnCastToScreen] has co-owner, release the co-owner control");
                    parentContentWindow.StatusBar.CoOwnerIcon.OnRemoveCoOwnerBtnClick();
                }

                parentContentWindow.UnCastToScreen(screenIndex, null, null, false, inNeedToMoveToHmd);
            }
            else
            {
                Debug.LogError("[PDSUnCastScreenBtn][ForceUnCastToScreen] parentContentWindow is null!");
            }

            subMenuController.ShowCastBtn(screenIndex);
            subMenuController.SwitchToOpenCastToScreenSubMenuBtn();
        }

        /// <summary>
        /// Lazily finds the InteractButton on this GameObject and does nothing if it is missing.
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
