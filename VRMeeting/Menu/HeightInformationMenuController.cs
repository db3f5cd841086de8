/*
 * Collects the user's height from the on-screen keyboard and reports it in metres together with
 * the unit chosen. A typed number is converted at once, using the unit selected at that moment.
 * Switching the unit later changes only the unit reported, not the stored metres.
 */
using System;
using System.Globalization;
using CommonComponent;
using UnityEngine;
using VRMeeting.SavedData;

namespace VRMeeting.Menu
{
    /// <summary>
    /// The menu where the user enters the standing height, in centimetres (metric) or in inches (imperial); confirm
    /// gives the height in metres and the unit chosen.
    /// </summary>
    public class HeightInformationMenuController : MenuController
    {
        private const float MetresPerInch = 0.0254f;

        public event Action<float, CalibrationUnit> ConfirmButtonCallback;

        [SerializeField]
        private GameObject backButton;

        private CalibrationUnit unit = CalibrationUnit.Metric;
        /// <summary>
        /// Height in metres; zero until it is set or typed.
        /// </summary>
        private float metricHeight;

        protected override void SetMenuView(MenuView view)
        {
        }

        protected override void CreateMenuModel()
        {
        }

        public void SetBackButtonActive(bool active)
        {
            if (backButton != null)
            {
                backButton.SetActive(active);
            }
        }

        // Shows the height saved before, in the unit it was entered in.
        public void SetUnitAndHeight(CalibrationUnit calibrationUnit, float height)
        {
            unit = calibrationUnit;
            // The height is stored as given, as metres, whatever the unit.
            metricHeight = height;
        }

        // The unit switch.
        public void OnUnitBtnClick(CalibrationUnit calibrationUnit)
        {
            unit = calibrationUnit;
        }

        // The height text box: the keyboard opens below the menu for the number.
        public void OnHeightTextboxClicked()
        {
            // Opens the keyboard under this object's instance id, the same id used to close it. It
            // sits 0.4 units below the menu, tilted 30 degrees about x and turned to the menu's
            // yaw.
            ManagerComponent<MultiLanguageKeyboardManager>.Instance.CreateOrReOpenKeyboard(GetInstanceID(),
                transform.position + Vector3.down * 0.4f, Vector3.one * 0.0015f, new Vector3(30f, transform.eulerAngles.y, 0f),
                CurrentKeyboardPlace.Lobby, true, null, OnKeyboardKeyPressed, null);
        }

        // Enter on the keyboard: the number the user typed, in the unit shown.
        private void OnKeyboardKeyPressed(MultiLanguageKeyboardBaseController.KeyType keyType, string text)
        {
            if (keyType == MultiLanguageKeyboardBaseController.KeyType.OUTPUT && float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float value))
            {
                // Converts at the Enter key: 170 in metric gives 1.70, and 67 in imperial gives 67
                // × 0.0254 = 1.7018. Parsing uses a dot as the decimal point; text that fails to
                // parse leaves the height and the open keyboard unchanged.
                metricHeight = unit == CalibrationUnit.Metric ? value / 100f : value * MetresPerInch;
                ManagerComponent<MultiLanguageKeyboardManager>.Instance.CloseKeyboard(GetInstanceID());
            }
        }

        // Confirm is taken only once a height is entered.
        public void OnConfirmBtnClick()
        {
            // A zero or negative height, including a typed negative number, is ignored.
            if (metricHeight <= 0f)
            {
                return;
            }
            ConfirmButtonCallback?.Invoke(metricHeight, unit);
        }
    }
}
