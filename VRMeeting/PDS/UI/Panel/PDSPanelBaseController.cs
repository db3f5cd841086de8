/*
 * Opening a panel announces focus by object name and activates it, while closing announces the
 * focus loss and destroys the whole panel object instead of hiding it.
 */
using CommonComponent;
using UnityEngine;
using UnityEngine.UI;
using VRMeeting.Events.UI;

namespace VRMeeting.PDS.UI.Panel
{
    public class PDSPanelBaseController : PDSUiStackObj
    {

        public virtual void Open()
        {
            EventBus.TriggerEvent(new MenuFocusEvent(gameObject.name));
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }
        }

        public virtual void Close()
        {
            EventBus.TriggerEvent(new MenuLeaveFocusEvent(gameObject.name));
            Destroy(this.gameObject);
        }
    }
}
