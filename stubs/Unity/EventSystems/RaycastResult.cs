// Stand-in for UnityEngine.EventSystems.RaycastResult (Unity UI): what a UI raycast hit.
namespace UnityEngine.EventSystems
{
    public struct RaycastResult
    {
    }
}
