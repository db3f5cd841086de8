/*
 * Menu controller that binds a PDSDesktopAioDisableMenuView and has it refresh its text on Awake
 * and on each language change.
 */
using CommonComponent;
using SmartLocalization;
using TMPro;
using UnityEngine;
using VRMeeting.Events.PDS;
using VRMeeting.Menu;

namespace VRMeeting.SyncMenu.Upsell
{

    public class PDSDesktopAioDisableMenuController : MenuController
    {
        PDSDesktopAioDisableMenuView messageMenuView;

        protected override void SetMenuView(MenuView view)
        {
            // The as cast leaves the field null for any other view type, and the later
            // ChangeLanguage calls then throw.
            messageMenuView = view as PDSDesktopAioDisableMenuView;
        }

        protected override void CreateMenuModel()
        {
            
        }

        protected override void Awake()
        {
            // base.Awake runs first; the view must be set by then for the next line.
            base.Awake();
            messageMenuView.ChangeLanguage();
            EventBus.StartListeningEvent<PDSSettingsChangedEvent>(OnLanguageSettingsChanged);
        }

        private void OnDestroy()
        {
            EventBus.StopListeningEvent<PDSSettingsChangedEvent>(OnLanguageSettingsChanged);
        }

        private void OnLanguageSettingsChanged(PDSSettingsChangedEvent theEvent)
        {
            if (theEvent.settingItemId == SettingsItemId.Language)
            {
                messageMenuView.ChangeLanguage();
            }
        }
    }
}
