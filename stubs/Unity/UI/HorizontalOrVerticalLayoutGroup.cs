// Stand-in for UnityEngine.UI.HorizontalOrVerticalLayoutGroup (Unity UI): children in a row or a column; preferred
// size along the axis is the sum of the children plus spacing and padding, across it the largest child.
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }

        protected abstract bool IsVertical { get; }

        protected override float PreferredSize(int axis)
        {
            List<RectTransform> children = rectChildren;
            bool along = (axis == 1) == IsVertical;
            float size = 0f;
            foreach (RectTransform child in children)
            {
                float s = LayoutUtility.GetPreferredSize(child, axis);
                size = along ? size + s : Mathf.Max(size, s);
            }
            if (along && children.Count > 1) size += spacing * (children.Count - 1);
            return size + (axis == 0 ? padding.horizontal : padding.vertical);
        }
    }
}
