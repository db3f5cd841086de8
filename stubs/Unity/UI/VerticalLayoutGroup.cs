// Stand-in for UnityEngine.UI.VerticalLayoutGroup (Unity UI): children in a column.
namespace UnityEngine.UI
{
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        protected override bool IsVertical { get { return true; } }
    }
}
