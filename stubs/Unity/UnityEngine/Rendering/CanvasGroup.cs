// Stand-in for UnityEngine.CanvasGroup (Unity engine): alpha/interactable/raycast settings for a UI subtree.
namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool ignoreParentGroups { get; set; }
    }
}
