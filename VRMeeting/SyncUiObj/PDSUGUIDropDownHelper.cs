/*
 * Drives a TMP dropdown from a separate button and keeps the button's pressed look in step with
 * whether the list is open. Opening forces the button pressed, and closing or picking a value
 * releases it. The option helpers pass lists straight to the dropdown. RefreshUI waits for the end
 * of the frame and then forces layout rebuilds under a chosen rect.
 */
using CommonComponent;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using VRMeeting.Menu.InteractionMenu;

namespace VRMeeting.SyncUiObj
{
    public class PDSUGUIDropDownHelper : MonoBehaviour
    {
        public RectTransform refreshTargetRectTransform;

        public TMP_Dropdown dropDown;
        public InteractButton effectButton;

        public bool IsExpanded()
        {
            if (dropDown == null)
            {
                return false;
            }

            return dropDown.IsExpanded;
        }

        public void OnDropDownPressed()
        {
            if(dropDown == null)
            {
                return;
            }

            // This toggles the list. The button is set pressed before Show and released after
            // Hide, so its look always matches the new state.
            if (dropDown.IsExpanded)
            {
                dropDown.Hide();
                effectButton.ForceBtnStateToPressed(false);
            }
            else
            {
                effectButton.ForceBtnStateToPressed(true);
                dropDown.Show();
            }
        }

        public void OnDropDownValueChanged(int index)
        {
            // The picked index is not used; any change only releases the button.
            effectButton.ForceBtnStateToPressed(false);
        }

        public void SetValueWithoutNotify(int index)
        {
            // This changes the selection without raising onValueChanged, so OnDropDownValueChanged
            // does not run and the button state stays as it is.
            dropDown.SetValueWithoutNotify(index);
        }

        public void HideDropDown()
        {
            dropDown.Hide();
            effectButton.ForceBtnStateToPressed(false);
        }

        public void AddOptions(List<string> options)
        {
            if (dropDown != null)
            {
                // The options are appended to the existing ones; call ClearOptions first to
                // replace them.
                dropDown.AddOptions(options);
            }
        }

        public void ClearOptions()
        {
            if (dropDown != null)
            {
                dropDown.ClearOptions();
            }
        }

        #region Refresh UI
        public void RefreshUI()
        {
            if (refreshTargetRectTransform != null)
            {
                Debug.Log($"[PDSUGUIDropDownHelper][RefreshUI]");

                StartCoroutine(TestEnumerator());
            }
        }

        IEnumerator TestEnumerator()
        {
            yield return new WaitForEndOfFrame();

            // The search includes inactive children and the target itself, so a layout group on
            // the target can be rebuilt here and again below.
            var layouts = refreshTargetRectTransform.GetComponentsInChildren<LayoutGroup>(true);
            if (layouts != null)
            {
                foreach (var item in layouts)
                {
                    LayoutRebuilder.ForceRebuildLayoutImmediate(item.GetComponent<RectTransform>());
                }
            }

            var myLayout = refreshTargetRectTransform.GetComponent<LayoutGroup>();
            if (myLayout != null)
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate(myLayout.GetComponent<RectTransform>());
            }
        }
        #endregion
    }
}
