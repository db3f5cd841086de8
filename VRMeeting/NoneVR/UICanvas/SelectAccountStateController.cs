/*
 * Decides on enable whether the account-selection canvas should appear. It asks SocialManager
 * whether the last login has expired, shows the canvas only in that case, and otherwise shows the
 * sync logo instead. The two buttons either raise an external login event or ask for a state
 * change. A fast-pass ticket from the launch arguments triggers the login button's action at once.
 */
using CommonComponent;
using static CommonComponent.EventBus;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VRMeeting.Events.UerLoginEvent;
using VRMeeting.Menu;
//using VRMeeting.DataStructure;
//using VRMeeting.Settings;
using VRMeeting.Events.PDS;
//using VRMeeting.Events.DocShare;
using VRMeeting.Events.AppEvents;

namespace VRMeeting.NoneVR.UICanvas
{
    public class SelectAccountStateController : MenuController
    {
        private SelectAccountStateView selectAccountStateView;

        private void OnEnable()
        {
            // The root is hidden first so the texts and the public name are filled in before the
            // canvas can become visible; the check below is what sets the name.
            selectAccountStateView.EnableUIRoot(false);
            selectAccountStateView.OnLanguageChange();
            bool isNeedShow = CheckNeedToShowSelectAccountUI();
            selectAccountStateView.EnableUIRoot(isNeedShow);
            VRMeeting2DMenuManager.instance.ShowSyncLogo(!isNeedShow);

            // This runs after the visibility decision, so with a fast-pass ticket the login event
            // is raised whether or not the canvas was shown.
            if (ExtendArgumentUtils.BHasFastPassTicket)
            {
                OnViveportAccountClicked();
            }
        }

        protected override void SetMenuView(MenuView view)
        {
            selectAccountStateView = view as SelectAccountStateView;
        }

        protected override void CreateMenuModel()
        {
        }

        public void OnViveportAccountClicked()
        {
            EventBus.TriggerEvent(new UserExternalViveportLoginEvent());
        }

        public void OnAnotherAccountClicked()
        {
            // Leaves this canvas by asking for a state change rather than logging in here; the
            // state number is passed as it stands.
            EventBus.TriggerEvent(new StateToChangeEvent(4));
        }

        private bool CheckNeedToShowSelectAccountUI()
        {
            List<AccountProfile> allSavedAccount = new List<AccountProfile>();
            AccountProfile lastLoginAccount = null;
            bool signInstate = false;
            // The out values replace the locals above; only the expired flag and the last account
            // are used here.
            bool isExpired = SocialManager.instance.IsLastLoginExpired(out allSavedAccount, out lastLoginAccount, out signInstate);

            // The name is set whenever a last account exists, expired or not; with no last account
            // the text keeps whatever it held.
            if (lastLoginAccount != null)
            {
                selectAccountStateView.SetPublicName(lastLoginAccount.PublicName);
            }

            if (isExpired)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
