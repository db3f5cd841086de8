// Stand-in for UnityEngine.UI.LayoutRebuilder (Unity UI): rebuilds a layout now: the size fitters in the subtree,
// innermost first, size their RectTransforms (a marked rebuild is done at once too).
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            if (layoutRoot == null) return;
            // Only ContentSizeFitters run here; Unity also recalculates every layout element and
            // lets layout groups place their children.
            var fitters = new List<ContentSizeFitter>(layoutRoot.GetComponentsInChildren<ContentSizeFitter>());
            fitters.Reverse();
            foreach (ContentSizeFitter fitter in fitters)
            {
                if (!fitter.isActiveAndEnabled) continue;
                fitter.SetLayoutHorizontal();
                fitter.SetLayoutVertical();
            }
        }

        public static void MarkLayoutForRebuild(RectTransform rect) { ForceRebuildLayoutImmediate(rect); }
    }
}
