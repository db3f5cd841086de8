/*
 * Sets a button's label and turns its collider on or off to enable or disable it. Without an
 * assigned collider, enabling is skipped, but the label text field must be assigned.
 */
using TMPro;
using UnityEngine;

namespace VRMeeting.Menu
{
    /// <summary>
    /// A VR menu button: its label and whether it can be pressed (a disabled button ignores its collider).
    /// </summary>
    public class CustomVRButton : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI buttonText;
        [SerializeField]
        private Collider buttonCollider;

        public void SetButtonText(string text)
        {
            buttonText.text = text;
        }

        public void SetEnableBtn(bool enable)
        {
            if (buttonCollider != null)
            {
                buttonCollider.enabled = enable;
            }
        }
    }
}
