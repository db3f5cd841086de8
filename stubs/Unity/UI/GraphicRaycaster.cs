// Stand-in for UnityEngine.UI.GraphicRaycaster (Unity UI): finds the graphics of its canvas under a screen point.
// For a screen-space overlay canvas the point is tested against the graphics' rectangles (top-most last drawn
// first); other canvases need a renderer's camera view and find nothing.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        public enum BlockingObjects
        {
            None = 0,
            TwoD = 1,
            ThreeD = 2,
            All = 3
        }

        private Canvas canvas { get { return GetComponent<Canvas>(); } }

        public override Camera eventCamera
        {
            get
            {
                Canvas c = canvas;
                if (c == null || c.renderMode == RenderMode.ScreenSpaceOverlay) return null;
                return c.worldCamera != null ? c.worldCamera : Camera.main;
            }
        }

        public override void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList)
        {
            Canvas c = canvas;
            if (c == null || c.renderMode != RenderMode.ScreenSpaceOverlay) return;
            Graphic[] graphics = GetComponentsInChildren<Graphic>();
            var corners = new Vector3[4];
            for (int i = graphics.Length - 1; i >= 0; i--)
            {
                Graphic g = graphics[i];
                if (!g.isActiveAndEnabled || !g.raycastTarget || g.rectTransform == null) continue;
                g.rectTransform.GetWorldCorners(corners);
                Vector2 p = eventData.position;
                if (p.x < corners[0].x || p.x > corners[2].x || p.y < corners[0].y || p.y > corners[2].y) continue;
                resultAppendList.Add(new RaycastResult
                {
                    gameObject = g.gameObject,
                    module = this,
                    distance = 0f,
                    index = resultAppendList.Count,
                    depth = graphics.Length - i,
                    sortingOrder = c.sortingOrder,
                    screenPosition = p
                });
            }
        }
    }
}
