/*
 * Sets the name, colour and scale of a cursor made of a renderer and a name label. Missing
 * references are skipped, so each setter still works with a partial prefab.
 */
using TMPro;
using UnityEngine;
using VRMeeting.Events.LaserPen;

namespace VRMeeting.NoneVR.UICanvas
{
    /// <summary>
    /// Another user's laser pen cursor drawn over the content window the 2D viewer looks at: a dot in the pen's
    /// colour with the user's name, sized to the window's scale.
    /// </summary>
    public class ViewerContentWindowCursor : MonoBehaviour
    {
        [SerializeField]
        private Renderer cursorRenderer;
        [SerializeField]
        private TextMeshPro nameText;
        [SerializeField]
        private Vector3 baseScale = Vector3.one;

        public void SetName(string userName)
        {
            if (nameText != null)
            {
                nameText.text = userName;
            }
        }

        public void SetCursorColor(LaserPenColor penColor)
        {
            Color color = ToColor(penColor);
            if (cursorRenderer != null)
            {
                // Renderer.material gives this renderer its own material instance, so the colour
                // does not spread to other cursors sharing the asset.
                cursorRenderer.material.SetColor("_Color", color);
            }
            if (nameText != null)
            {
                nameText.color = color;
            }
        }

        /// <summary>
        /// The cursor keeps its size on the window: it grows with the window's scale.
        /// </summary>
        public void SetSize(float windowScale)
        {
            // With baseScale (1, 1, 1) and a window scale of 2, the cursor's local scale becomes
            // (2, 2, 2).
            transform.localScale = baseScale * windowScale;
        }

        private static Color ToColor(LaserPenColor penColor)
        {
            switch (penColor)
            {
                // Every pen colour, orange or not, falls to this case and yields orange.
                case LaserPenColor.Orange:
                default:
                    return new Color32(255, 132, 0, 255);
            }
        }
    }
}
