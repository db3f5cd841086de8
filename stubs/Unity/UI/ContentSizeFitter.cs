// Stand-in for UnityEngine.UI.ContentSizeFitter (Unity UI): sizes its RectTransform to the min or preferred size
// of its layout elements when the layout is rebuilt (LayoutRebuilder).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode
        {
            Unconstrained = 0,
            MinSize = 1,
            PreferredSize = 2
        }

        /// <summary>
        /// Changing a fit mode does not mark the layout for a rebuild here, as it does in Unity.
        /// </summary>
        public FitMode horizontalFit { get; set; } = FitMode.Unconstrained;
        public FitMode verticalFit { get; set; } = FitMode.Unconstrained;

        public virtual void SetLayoutHorizontal() { Fit(0, horizontalFit); }

        public virtual void SetLayoutVertical() { Fit(1, verticalFit); }

        private void Fit(int axis, FitMode mode)
        {
            var rt = transform as RectTransform;
            if (rt == null || mode == FitMode.Unconstrained) return;
            float size = mode == FitMode.MinSize ? LayoutUtility.GetMinSize(rt, axis) : LayoutUtility.GetPreferredSize(rt, axis);
            rt.SetSizeWithCurrentAnchors((RectTransform.Axis)axis, size);
        }
    }
}
