// Stand-in for UnityEngine.RectTransform (Unity engine): a Transform with a UI rectangle (anchors, pivot, size).
// Basic layout: anchoredPosition is the local x/y, the size comes from sizeDelta plus the stretched share of the parent.
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1
        }

        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        internal override void CopyFrom(Transform other)
        {
            base.CopyFrom(other);
            CopyRect(other);
        }

        internal override void CopyLocal(Transform other)
        {
            base.CopyLocal(other);
            CopyRect(other);
        }

        private void CopyRect(Transform other)
        {
            if (other is RectTransform r)
            {
                anchorMin = r.anchorMin;
                anchorMax = r.anchorMax;
                pivot = r.pivot;
                sizeDelta = r.sizeDelta;
            }
        }

        /// <summary>
        /// Here this reads and writes the x and y of localPosition. Unity measures it from the
        /// anchor reference point, so the two differ unless the anchors meet at the parent's pivot.
        /// </summary>
        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        private Vector2 ParentSize => parent is RectTransform p ? p.rect.size : Vector2.zero;

        private Vector2 Size
        {
            get
            {
                Vector2 ps = ParentSize;
                return new Vector2(ps.x * (anchorMax.x - anchorMin.x) + sizeDelta.x, ps.y * (anchorMax.y - anchorMin.y) + sizeDelta.y);
            }
        }

        public Rect rect
        {
            get
            {
                Vector2 s = Size;
                return new Rect(-pivot.x * s.x, -pivot.y * s.y, s.x, s.y);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            Vector2 ps = ParentSize;
            Vector2 d = sizeDelta;
            if (axis == Axis.Horizontal) d.x = size - ps.x * (anchorMax.x - anchorMin.x);
            else d.y = size - ps.y * (anchorMax.y - anchorMin.y);
            sizeDelta = d;
        }

        private void GetLocalCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            fourCornersArray[0] = new Vector3(r.x, r.y, 0f);
            fourCornersArray[1] = new Vector3(r.x, r.y + r.height, 0f);
            fourCornersArray[2] = new Vector3(r.x + r.width, r.y + r.height, 0f);
            fourCornersArray[3] = new Vector3(r.x + r.width, r.y, 0f);
        }

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            GetLocalCorners(fourCornersArray);
            for (int i = 0; i < 4; i++) fourCornersArray[i] = TransformPoint(fourCornersArray[i]);
        }
    }
}
