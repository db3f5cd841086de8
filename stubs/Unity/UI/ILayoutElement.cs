// Stand-in for UnityEngine.UI.ILayoutElement (Unity UI): something with min/preferred/flexible sizes.
namespace UnityEngine.UI
{
    public interface ILayoutElement
    {
        float minWidth { get; }
        float preferredWidth { get; }
        float flexibleWidth { get; }
        float minHeight { get; }
        float preferredHeight { get; }
        float flexibleHeight { get; }
        int layoutPriority { get; }

        void CalculateLayoutInputHorizontal();
        void CalculateLayoutInputVertical();
    }
}
