/*
 * Base for hint balloons: SetMenuView stores the view in hintView, and enabling or disabling the
 * object raises focus and leave-focus events keyed by its GameObject name; overrides of OnEnable
 * or OnDisable must call base to keep the two paired.
 */
using CommonComponent;
using VRMeeting.Events.UI;
using VRMeeting.Menu;

namespace VRMeeting.Controller
{
    /// <summary>
    /// Base of the call-out hints (a balloon telling the user what to do next): while shown it holds the menu focus.
    /// </summary>
    public abstract class CallOutHintMenuController : MenuController
    {
        protected MenuView hintView;

        protected override void SetMenuView(MenuView view)
        {
            hintView = view;
        }

        protected virtual void OnEnable()
        {
            EventBus.TriggerEvent(new MenuFocusEvent(gameObject.name));
        }

        protected virtual void OnDisable()
        {
            EventBus.TriggerEvent(new MenuLeaveFocusEvent(gameObject.name));
        }
    }
}
