using CommonComponent;
using UnityEngine;
using UnityEngine.EventSystems;
using VRMeeting.Events.ContextMenu;

namespace VRMeeting.Gizmo3D
{
    /// <summary>
    /// On a gizmo handle: clicking it opens (or closes) the context menu of the model it belongs to.
    /// </summary>
    public class ModelContextMenuAvailable : MonoBehaviour, IPointerClickHandler
    {
        public GameObject ModelObject { get; set; }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (null != ModelObject)
            {
                EventBus.TriggerEvent(new ToggleModelContextMenuEvent(ModelObject));
            }
        }
    }
}
