// Stand-in for UnityEngine.UI.LayoutUtility (Unity UI): the min/preferred size of a RectTransform from its layout
// elements (the one with the highest priority that sets the size wins; otherwise its current size for preferred).
namespace UnityEngine.UI
{
    public static class LayoutUtility
    {
        private static float Get(RectTransform rect, System.Func<ILayoutElement, float> pick, float fallback)
        {
            if (rect == null) return 0f;
            float best = -1f;
            int priority = int.MinValue;
            foreach (Component c in rect.GetComponents<Component>())
            {
                var e = c as ILayoutElement;
                if (e == null) continue;
                var b = c as Behaviour;
                if (b != null && !b.isActiveAndEnabled) continue;
                float v = pick(e);
                if (v < 0f) continue;
                if (e.layoutPriority > priority || (e.layoutPriority == priority && v > best))
                {
                    priority = e.layoutPriority;
                    best = v;
                }
            }
            return best >= 0f ? best : fallback;
        }

        public static float GetMinWidth(RectTransform rect) { return Get(rect, e => e.minWidth, 0f); }
        public static float GetMinHeight(RectTransform rect) { return Get(rect, e => e.minHeight, 0f); }
        /// <summary>
        /// Unity takes the larger of min and preferred width and falls back to 0: a 200-wide rect
        /// whose only element sets a min width of 50 gives 50 there and 200 here.
        /// </summary>
        public static float GetPreferredWidth(RectTransform rect) { return Get(rect, e => e.preferredWidth, rect != null ? rect.rect.width : 0f); }
        public static float GetPreferredHeight(RectTransform rect) { return Get(rect, e => e.preferredHeight, rect != null ? rect.rect.height : 0f); }

        public static float GetPreferredSize(RectTransform rect, int axis) { return axis == 0 ? GetPreferredWidth(rect) : GetPreferredHeight(rect); }
        public static float GetMinSize(RectTransform rect, int axis) { return axis == 0 ? GetMinWidth(rect) : GetMinHeight(rect); }
    }
}
