// Stand-in for UnityEngine.UI.ILayoutElement (Unity UI): something with min/preferred/flexible sizes.
namespace UnityEngine.UI
{
    /// <summary>
    /// Unlike Unity's interface, this one declares no flexible sizes and no CalculateLayoutInput
    /// methods.
    /// </summary>
    public interface ILayoutElement
    {
        float minWidth { get; }
        float preferredWidth { get; }
        float minHeight { get; }
        float preferredHeight { get; }
        int layoutPriority { get; }
    }
}
