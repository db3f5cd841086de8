/*
 * A button variant whose only visual feedback is its text colour: appearance requests are ignored,
 * and while forced pressed any request for the normal colour uses the pressed colour.
 */
using CommonComponent;
using SmartLocalization;
using UnityEngine;

namespace VRMeeting.Menu.InteractionMenu
{
    public class InteractTextButton : IVRButton
    {
        private bool bForcePressed;//是否强制按钮显示为被点击的外观
        public bool IsForcePressed { get { return bForcePressed; } }

        protected override void Start()
        {
            base.Start();
        }

        private void OnDisable()
        {
            ChangeButtonAppearance(ButtonState.Normal);
        }

        protected override void ChangeTextColor(Color newColor)
        {
            // So a hover exit asking for normalTextColor keeps the pressed colour while forced.
            if (bForcePressed && newColor == normalTextColor)
            {
                newColor = pressedTextColor;
            }
            base.ChangeTextColor(newColor);
        }

        public void ForceBtnStateToPressed(bool bForce)
        {
            bForcePressed = bForce;
            ChangeTextColor(bForce ? pressedTextColor : normalTextColor);
        }

        protected override void ChangeButtonAppearance(ButtonState buttonState)
        {

        }
    }
}
