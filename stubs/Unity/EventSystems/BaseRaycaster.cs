// Stand-in for UnityEngine.EventSystems.BaseRaycaster (Unity UI): finds what a pointer is over.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class BaseRaycaster : UIBehaviour
    {
    }
}
