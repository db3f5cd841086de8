/*
 * Builds and toggles the cast and uncast buttons of the cast sub menu. The two lists grow together
 * and never shrink. CreateCastScreenBtns creates pairs only for indices not yet built, so index i
 * in both lists always belongs to screen i, and it hides the buttons of screens beyond the current
 * count. Every other method takes a screen index and does nothing when it falls outside the built
 * buttons.
 */
using System.Collections.Generic;
using UnityEngine;
using VRMeeting.PDS.UI.ContentWindow;

namespace VRMeeting.PDS.UI
{
    /// <summary>
    /// The buttons of the cast-to-big-screen sub menu: for each big screen of the room a cast button and, in its
    /// place while the window is cast there, an uncast button
    /// </summary>
    public class PDSSelectCastScreenSubMenuView : MonoBehaviour
    {
        /// <summary>
        /// Parent for new buttons; when it is unassigned, this object's own transform is used.
        /// </summary>
        [SerializeField] private Transform btnRoot = null;
        [SerializeField] private PDSCastScreenBtn castBtnTemplate = null;
        [SerializeField] private PDSUnCastScreenBtn unCastBtnTemplate = null;

        /// <summary>
        /// Parallel to unCastBtns: both lists are filled in the same loop and always have equal
        /// counts.
        /// </summary>
        private readonly List<PDSCastScreenBtn> castBtns = new List<PDSCastScreenBtn>();
        private readonly List<PDSUnCastScreenBtn> unCastBtns = new List<PDSUnCastScreenBtn>();

        public void CreateCastScreenBtns(int inScreenNum, PDSContentWindowBaseController inParentContentWindow)
        {
            Transform tempRoot = null != btnRoot ? btnRoot : transform;
            // Starts at the number already built, so repeated calls reuse buttons. Example: with 2
            // built and 3 screens, only index 2 is created. With 2 built and 1 screen, nothing is
            // created, and the loop below hides index 1.
            for (int i = castBtns.Count; i < inScreenNum; i++)
            {
                PDSCastScreenBtn tempCastBtn = Instantiate(castBtnTemplate, tempRoot);
                tempCastBtn.SetScreenIndex(i);
                castBtns.Add(tempCastBtn);

                PDSUnCastScreenBtn tempUnCastBtn = Instantiate(unCastBtnTemplate, tempRoot);
                tempUnCastBtn.SetScreenIndex(i);
                unCastBtns.Add(tempUnCastBtn);
            }

            // Runs over every built button, not just inScreenNum of them, so leftovers from a
            // larger room are hidden. It also re-points each button at the given window. Every
            // uncast button ends hidden here.
            for (int i = 0; i < castBtns.Count; i++)
            {
                castBtns[i].SetParentContentWindow(inParentContentWindow);
                unCastBtns[i].SetParentContentWindow(inParentContentWindow);
                bool tempExists = i < inScreenNum;
                castBtns[i].gameObject.SetActive(tempExists);
                unCastBtns[i].gameObject.SetActive(false);
            }
        }

        public void ShowUnCastBtn(int inScreenIndex)
        {
            if (inScreenIndex >= 0 && inScreenIndex < castBtns.Count)
            {
                castBtns[inScreenIndex].gameObject.SetActive(false);
                unCastBtns[inScreenIndex].gameObject.SetActive(true);
            }
        }

        public void ShowCastBtn(int inScreenIndex)
        {
            if (inScreenIndex >= 0 && inScreenIndex < castBtns.Count)
            {
                castBtns[inScreenIndex].gameObject.SetActive(true);
                unCastBtns[inScreenIndex].gameObject.SetActive(false);
            }
        }

        public void SetCastToScreenBtnToNormal(int inScreenIndex)
        {
            // The normal state is the cast button shown in place of the uncast one and enabled
            // again.
            ShowCastBtn(inScreenIndex);
            SetBtnEnable(inScreenIndex, true);
        }

        public void SetBtnEnable(int inScreenIndex, bool inEnable)
        {
            // Only cast buttons take an enable state; uncast buttons are left as they are.
            if (inScreenIndex >= 0 && inScreenIndex < castBtns.Count)
            {
                castBtns[inScreenIndex].SetBtnEnable(inEnable);
            }
        }

        public void ForceClickUnCastToScreenBtn(int inScreenIndex, bool inNeedToMoveToHmd)
        {
            // Checked against the uncast list, whose count always equals the cast list's.
            if (inScreenIndex >= 0 && inScreenIndex < unCastBtns.Count)
            {
                unCastBtns[inScreenIndex].ForceUnCastToScreen(inNeedToMoveToHmd);
            }
        }
    }
}
