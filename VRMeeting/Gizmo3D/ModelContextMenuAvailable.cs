/*
 * Start adds a PressInteractable, relays this handle's hover-stay events to it, and listens for
 * trigger down and up. A press counts as a click only if the model's pose is unchanged when the
 * trigger is released. Every click, from the trigger or from a UI pointer, posts a
 * toggle-context-menu event for ModelObject.
 */
using CommonComponent;
using UnityEngine;
using UnityEngine.EventSystems;
using VRMeeting.Events.ContextMenu;

namespace VRMeeting.Gizmo3D
{
    /// <summary>
    /// On a gizmo handle: clicking it opens (or closes) the context menu of the model it belongs to. A laser pointer
    /// clicks it when its hand's trigger is pressed on the handle (whose hover, which its draggable adds, the pointer
    /// raises) and let go without the model having been moved, turned or scaled by the handle.
    /// </summary>
    public class ModelContextMenuAvailable : MonoBehaviour, IPointerClickHandler
    {
        public GameObject ModelObject { get; set; }

        private Vector3 pressedPosition;
        private Quaternion pressedRotation;
        private Vector3 pressedScale;

        private void Start()
        {
            PressInteractable press = gameObject.AddComponent<PressInteractable>();
            // Needs a HoverInteractable already on this object; without one this line throws and
            // no press handling is set up.
            GetComponent<HoverInteractable>().everySingleHandHoverStayEvents.AddListener(press.OnHoverStay);
            press.triggerPressDownEvents.AddListener((hand, info) =>
            {
                // ModelObject must be set before the first press. CreateGizmo assigns it right
                // after adding this component.
                pressedPosition = ModelObject.transform.position;
                pressedRotation = ModelObject.transform.rotation;
                pressedScale = ModelObject.transform.localScale;
            });
            press.triggerPressUpNoMatterHoverEvents.AddListener(hand =>
            {
                Transform model = ModelObject.transform;
                // Unity's == on Vector3 and Quaternion tolerates tiny float differences, so small
                // jitter during a press does not block the click. The release is handled even
                // after the pointer has left the handle.
                if (model.position == pressedPosition && model.rotation == pressedRotation && model.localScale == pressedScale)
                {
                    OnPointerClick(null);
                }
            });
        }

        /// <summary>
        /// Also reached with null event data from the trigger path; the argument is never read.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (null != ModelObject)
            {
                EventBus.TriggerEvent(new ToggleModelContextMenuEvent(ModelObject));
            }
        }
    }
}
