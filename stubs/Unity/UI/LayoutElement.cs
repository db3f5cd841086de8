// Stand-in for UnityEngine.UI.LayoutElement (Unity UI): sizes given to a layout group by hand (-1: not set).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class LayoutElement : UIBehaviour, ILayoutElement, ILayoutIgnorer
    {
        /// <summary>
        /// Changing these values triggers no layout rebuild here, unlike Unity.
        /// </summary>
        public virtual bool ignoreLayout { get; set; }
        public virtual float minWidth { get; set; } = -1f;
        public virtual float minHeight { get; set; } = -1f;
        public virtual float preferredWidth { get; set; } = -1f;
        public virtual float preferredHeight { get; set; } = -1f;
        public virtual int layoutPriority { get; set; } = 1;
    }
}
