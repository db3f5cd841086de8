/*
 * Shows a release note and passes the confirm click to a callback set by the opener. While enabled
 * it reports the menu as focused, and each time it is shown it refreshes the confirm button's
 * language.
 */
using System;
using UnityEngine;
// using VRMeeting.BridgeAPI;
using VRMeeting.Events.UI;

namespace VRMeeting.Menu
{
    public class ReleaseNoteController : MenuController
    {
        private ReleaseNoteView releaseNoteView;
        private Action confirmedCallback = null;

        protected override void SetMenuView(MenuView view)
        {
            this.releaseNoteView = view as ReleaseNoteView;
        }

        protected override void CreateMenuModel()
        {
        }

        private void OnEnable()
        {
            CommonComponent.EventBus.TriggerEvent(new MenuFocusEvent(gameObject.name));

            // The view is set through SetMenuView, which must happen before the object is enabled.
            releaseNoteView.ChangeLanguage();
        }

        private void OnDisable()
        {
            CommonComponent.EventBus.TriggerEvent(new MenuLeaveFocusEvent(gameObject.name));
        }

        public void OnConfirmedButtonClicked()
        {
            // Only the latest callback is kept. With none set the click does nothing, and the menu
            // never closes itself here.
            if (confirmedCallback != null)
                confirmedCallback();
        }

        public void SetReleaseNoteMessage(string message)
        {
            releaseNoteView.SetNoteMessage(message);
        }

        public void SetConfirmedCallback(Action confirmedCallback)
        {
            this.confirmedCallback = confirmedCallback;
        }
    }
}
