// Stand-in for UnityEngine.UI.ILayoutIgnorer (Unity UI): an element a layout group leaves out.
namespace UnityEngine.UI
{
    public interface ILayoutIgnorer
    {
        bool ignoreLayout { get; }
    }
}
