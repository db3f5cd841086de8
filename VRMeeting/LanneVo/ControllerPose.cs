/*
 * Carries one controller's input state in three fields, one each for touchpad, trigger and grip
 * designs; a reader should use only the field that matches the controller's design.
 */
using UnityEngine;

namespace LanneVo
{
    public struct ControllerPose
    {
        /// <summary>
        /// Avaliable for trackpad version
        /// </summary>
        public bool isTouchPadTouched;
        /// <summary>
        /// Avaliable for trigger version
        /// </summary>
        public float triggerValue;
        /// <summary>
        /// Avaliable for grip version
        /// </summary>
        public bool isGripPressed;
    }
}
