/*
 * Shows text with a placeholder that appears only while the text is empty. The border colour
 * follows a flag: alwaysHighlight picks the highlight colour, otherwise the normal colour is used,
 * and the menu can change the normal colour.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace VRMeeting.Menu
{
    /// <summary>
    /// A VR menu text field: its text and placeholder, whether it takes input, and its border (normal, highlighted
    /// while focused, or in the colour the menu sets, e.g. for an error).
    /// </summary>
    public class CustomVRTextField : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI inputText;
        [SerializeField]
        private TextMeshProUGUI placeHolderText;
        [SerializeField]
        private Image border;
        [SerializeField]
        private Collider fieldCollider;
        [SerializeField]
        private Color normalColor = Color.white;
        [SerializeField]
        private Color highlightColor = Color.cyan;

        private bool alwaysHighlight;

        public void SetText(string text)
        {
            inputText.text = text;
            // For example, SetText("") or SetText(null) shows the placeholder, and "abc" hides it.
            placeHolderText.gameObject.SetActive(string.IsNullOrEmpty(text));
        }

        public void SetPlaceHolderText(string text)
        {
            placeHolderText.text = text;
        }

        public void SetEnableTextField(bool enable)
        {
            if (fieldCollider != null)
            {
                fieldCollider.enabled = enable;
            }
        }

        public void SetAlwaysHightligh(bool enable)
        {
            alwaysHighlight = enable;
            // Turning highlight off returns to the current normal colour, which SetDefaultColor
            // may have changed.
            border.color = enable ? highlightColor : normalColor;
        }

        public Color GetDefaultColor()
        {
            return normalColor;
        }

        public void SetDefaultColor(Color color)
        {
            normalColor = color;
            // While highlighted, the new colour is only stored and shows once the highlight ends.
            if (!alwaysHighlight)
            {
                border.color = normalColor;
            }
        }

        public void SetBorderNormal()
        {
            // Clears the flag and repaints in one step. The colour used is the normal colour last
            // set, not necessarily the serialized default.
            alwaysHighlight = false;
            border.color = normalColor;
        }
    }
}
