using System;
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
            metricHeight = height;
        }

        // The unit switch.
        public void OnUnitBtnClick(CalibrationUnit calibrationUnit)
        {
            unit = calibrationUnit;
        }

        // The number the user typed, in the unit shown.
        public void OnHeightEntered(float value)
        {
            metricHeight = unit == CalibrationUnit.Metric ? value / 100f : value * MetresPerInch;
        }

        // Confirm is taken only once a height is entered.
        public void OnConfirmBtnClick()
        {
            if (metricHeight <= 0f)
            {
                return;
            }
            ConfirmButtonCallback?.Invoke(metricHeight, unit);
        }
    }
}
