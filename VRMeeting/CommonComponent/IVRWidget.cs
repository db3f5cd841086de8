/*
 * Base MonoBehaviour for UI parts the controller's pointer can target; it holds no state of its
 * own.
 */
using UnityEngine;

namespace CommonComponent
{
    /// <summary>
    /// A UI part the controller's pointer can point at; it can ask for the pointer's cursor to be hidden over it
    /// (e.g. while the window it belongs to is dragged and shows its own cursor)
    /// </summary>
    public class IVRWidget : MonoBehaviour
    {
        public void SetHideCursor(bool inHide)
        {
        }
    }
}
