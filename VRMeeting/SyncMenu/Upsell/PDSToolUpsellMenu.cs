/*
 * Menu controller that binds a PDSToolUpsellMenuView and has it refresh its message on Awake and
 * whenever the language setting changes; the listener lives from Awake to OnDestroy.
 */
using CommonComponent;
using SmartLocalization;
using TMPro;
using UnityEngine;
using VRMeeting.Events.PDS;
using VRMeeting.Menu;

namespace VRMeeting.SyncMenu.Upsell
{

    public class PDSToolUpsellMenuController : MenuController
    {
        PDSToolUpsellMenuView upSellMenuView;

        protected override void SetMenuView(MenuView view)
        {
            // The as cast leaves the field null for any other view type, and the ChangeLanguage
            // calls then throw.
            upSellMenuView = view as PDSToolUpsellMenuView;
        }

        protected override void CreateMenuModel()
        {
            
        }

        protected override void Awake()
        {
            // base.Awake runs first; the view must be set by then.
            base.Awake();
            upSellMenuView.ChangeLanguage();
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
                upSellMenuView.ChangeLanguage();
            }
        }
    }
}
