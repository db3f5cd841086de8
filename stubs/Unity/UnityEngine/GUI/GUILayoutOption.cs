// Stand-in for UnityEngine.GUILayoutOption (Unity engine): a layout hint (width/height) for GUILayout.
namespace UnityEngine
{
    public sealed class GUILayoutOption
    {
        internal GUILayoutOption()
        {
        }
    }
}
