/*
 * Sizes a RectTransform's width to its text so that longer translations are not clipped.
 */
using TMPro;
using UnityEngine;

namespace VRMeeting
{
    /// <summary>
    /// Layout helpers for uGUI texts whose length changes with the language.
    /// </summary>
    public static class UGuiTextUtil
    {
        /// <summary>Widens (or narrows) the rect to the text's preferred width plus the padding on both sides.</summary>
        public static void UpdateRectToFitText(RectTransform rect, TMP_Text text, float padding)
        {
            // With a preferred width of 120 and padding of 10, the rect becomes 140 wide, and its
            // height is left alone.
            rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, text.preferredWidth + padding * 2f);
        }
    }
}
