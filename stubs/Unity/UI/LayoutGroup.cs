// Stand-in for UnityEngine.UI.LayoutGroup (Unity UI): lays out its active children; a group's preferred size is
// worked out from the children's preferred sizes (LayoutUtility), its padding and spacing.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour, ILayoutElement
    {
        private RectOffset m_Padding = new RectOffset();

        public RectOffset padding { get { return m_Padding; } set { m_Padding = value ?? new RectOffset(); } }

        protected List<RectTransform> rectChildren
        {
            get
            {
                var list = new List<RectTransform>();
                foreach (Transform child in transform)
                {
                    var rt = child as RectTransform;
                    if (rt == null || !child.gameObject.activeInHierarchy) continue;
                    bool ignored = false;
                    foreach (Component c in child.GetComponents<Component>())
                    {
                        var ig = c as ILayoutIgnorer;
                        var b = c as Behaviour;
                        if (ig != null && ig.ignoreLayout && (b == null || b.isActiveAndEnabled)) ignored = true;
                    }
                    if (!ignored) list.Add(rt);
                }
                return list;
            }
        }

        /// <summary>The group's preferred size along an axis (0: horizontal, 1: vertical) from its children.</summary>
        protected abstract float PreferredSize(int axis);

        /// <summary>
        /// Min sizes here are only the padding; Unity adds the children's min sizes.
        /// </summary>
        public virtual float minWidth { get { return padding.horizontal; } }
        public virtual float preferredWidth { get { return PreferredSize(0); } }
        public virtual float minHeight { get { return padding.vertical; } }
        public virtual float preferredHeight { get { return PreferredSize(1); } }
        public virtual int layoutPriority { get { return 0; } }

        /// <summary>
        /// These are empty here, so the group never moves or sizes its children as Unity does.
        /// </summary>
        public virtual void CalculateLayoutInputVertical() { }
        public virtual void SetLayoutVertical() { }
    }
}
