// Stand-in for UnityEngine.UI.RectMask2D (Unity UI): clips its children to its rectangle (nothing is drawn).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class RectMask2D : UIBehaviour
    {
        public Vector4 padding { get; set; }
        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }
}
