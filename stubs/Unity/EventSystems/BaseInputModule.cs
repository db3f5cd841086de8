// Stand-in for UnityEngine.EventSystems.BaseInputModule (Unity UI): turns device input into UI events; the
// stand-in has no device, so a module does nothing by itself (a test sends events with ExecuteEvents).
namespace UnityEngine.EventSystems
{
    public abstract class BaseInputModule : UIBehaviour
    {
    }
}
