/*
 * Holds the context menu's button and label references and turns a model's state into their look:
 * which buttons are enabled, which toggles appear pressed, and the scale percentage text. It reads
 * everything from the ModelControl passed in and keeps no state of its own between calls.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using VRMeeting.Menu.InteractionMenu;

namespace VRMeeting.Menu.ContextMenu {
    public class ModelContextMenuView : MenuView {
        #region Public Member
        public GameObject CloseContextMenuBtn;
        public GameObject UnloadBtn;
        public GameObject HideGizmoBtn;
        public GameObject ResetBtn;
        public GameObject AutoRotateBtn;
        public GameObject SnapGridBtn;
        public GameObject WorldSpaceBtn;
        public GameObject Scale_1_16_Btn;
        public GameObject Scale_1_2_Btn;
        public GameObject Scale_1_Btn;
        public GameObject Scale_2_Btn;

        public TextMeshProUGUI ratioText;
        #endregion


        #region Public Function
        /// <summary>
        /// Unload is enabled only for the user's own model, and auto-rotate only when the model has
        /// no co-owners. The hide-gizmo, world-space and snap toggles just show their flags as
        /// pressed or released.
        /// </summary>
        public void RefreshButtonStatus(Gizmo3D.ModelControl modelControl) {
            RefreshUnloadBtnStatus(modelControl);
            RefreshAutoRotateBtnStatus(modelControl);
            this.SetButtonPressedState(this.HideGizmoBtn, modelControl.isHideGizmo);
            this.SetButtonPressedState(this.WorldSpaceBtn, modelControl.gizmoManager.isUseWorldSpace);
            this.SetButtonPressedState(this.SnapGridBtn, modelControl.gizmoManager.isSpanToGrid);
        }
        #endregion

        #region Private Function
        private void RefreshUnloadBtnStatus(Gizmo3D.ModelControl modelControl) {
            bool isMyOwnModel = modelControl.IsMyOwnModel();
            UnloadBtn.GetComponent<InteractButton>().SetBtnEnable(isMyOwnModel);
        }

        private void RefreshAutoRotateBtnStatus(
            Gizmo3D.ModelControl modelControl
        ) {
            bool isOnwerEmpty = modelControl.modelCoOwnerData.IsCoOwnerEmpty();
            InteractButton btn = AutoRotateBtn.GetComponent<InteractButton>();
            btn.SetBtnEnable(isOnwerEmpty);
            btn.ForceBtnStateToPressed(modelControl.IsAutoRotating);
        }

        private void SetButtonPressedState(GameObject btn, bool pressed) {
            btn.GetComponent<InteractButton>().ForceBtnStateToPressed(pressed);
        }

        public void SetRatioText(float ratio) {
            if (null != ratioText) {
                string label = string.Empty;
                // Exact 2, 1 and 0.5 get fixed labels. Above 1 the percentage is truncated, so 1.5
                // gives 150 and 2.345 gives 234. From 0.1 up to below 1 it shows one decimal, so
                // 0.25 gives 25.0. Anything smaller, including 1/16 and zero, shows two decimals,
                // so 0.0625 gives 6.25.
                if(2 == ratio) {
                    label = "200";
                } else if(1 == ratio) {
                    label = "100";
                } else if(0.5f == ratio) {
                    label = "50";
                }else if (ratio > 1) {
                    label = ((int)(ratio * 100)).ToString();
                } else if(ratio < 1 & ratio >= 0.1f) {
                    label = string.Format("{0:0.0}", ratio * 100);
                }else {
                    label = string.Format("{0:0.00}", ratio * 100);
                }
                ratioText.text = string.Format("{0}%", label);
            }
        }
        #endregion
    }
}
