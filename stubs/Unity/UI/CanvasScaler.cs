// Stand-in for UnityEngine.UI.CanvasScaler (Unity UI): the canvas scaling settings.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// It only holds settings; unlike Unity, the canvas scale factor is never changed.
    /// </summary>
    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        public enum ScreenMatchMode
        {
            MatchWidthOrHeight = 0,
            Expand = 1,
            Shrink = 2
        }

        public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
        public ScreenMatchMode screenMatchMode { get; set; } = ScreenMatchMode.MatchWidthOrHeight;
        public float matchWidthOrHeight { get; set; }
    }
}
