// Stand-in for UnityEngine.Canvas (Unity engine): a UI root's settings (sorting, camera); nothing is drawn.
namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
        public int sortingOrder { get; set; }
    }
}
