/*
 * Shows or hides the cursor object, scales its outline and tints its renderer. The scale passed in
 * is clamped between the serialized bounds, so with the defaults 5 becomes 1.0 and 0 becomes 0.2.
 * When no cursor root is set, the component's own object is toggled. The chosen colour is kept in
 * CursorColor even when no renderer is assigned.
 */
using UnityEngine;

namespace VRMeeting.Whiteboard
{
    /// <summary>
    /// The cursor a whiteboard shows where the pen points at it: a dot in the pen's colour (or the eraser's) with an
    /// outline that grows with the pen's distance to the board.
    /// </summary>
    public class WhiteboardCursorHelper : MonoBehaviour
    {
        [SerializeField] private GameObject cursorRoot;
        [SerializeField] private Renderer cursorRenderer;
        [SerializeField] private Transform outlineTransform;
        [SerializeField] private float minOutlineScale = 0.2f;
        [SerializeField] private float maxOutlineScale = 1.0f;

        public Color CursorColor { get; private set; } = Color.white;

        public void SetCursorActive(bool isActive)
        {
            GameObject target = null != cursorRoot ? cursorRoot : gameObject;
            // SetActive is only called when the state actually changes.
            if (target.activeSelf != isActive)
            {
                target.SetActive(isActive);
            }
        }

        public void SetOutlineScale(float scale)
        {
            if (null != outlineTransform)
            {
                float clamped = Mathf.Clamp(scale, minOutlineScale, maxOutlineScale);
                outlineTransform.localScale = new Vector3(clamped, clamped, 1.0f);
            }
        }

        public void SetCursorColor(Color color)
        {
            CursorColor = color;
            if (null != cursorRenderer && null != cursorRenderer.material)
            {
                cursorRenderer.material.color = color;
            }
        }
    }
}
