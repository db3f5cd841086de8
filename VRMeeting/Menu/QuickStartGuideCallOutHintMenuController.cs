/*
 * Extends the call-out hint menu: it keeps the view cast to the quick start guide type and
 * refreshes that view each time the menu is enabled, after the base enable logic has run.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using VRMeeting.Controller;

namespace VRMeeting.Menu
{
    public class QuickStartGuideCallOutHintMenuController : CallOutHintMenuController
    {
        private QuickStartGuideCallOutHintView quickStartGuideCallOutHintView;

        protected override void SetMenuView(MenuView view)
        {
            base.SetMenuView(view);

            quickStartGuideCallOutHintView = view as QuickStartGuideCallOutHintView;
        }

        protected override void OnEnable()
        {
            base.OnEnable();

            quickStartGuideCallOutHintView.UpdateView();
        }

        protected override void CreateMenuModel()
        {
        }
    }
}
