/*
 * Tests the upsell button in a picture window's status bar inside a WindowsRoom. Field reads the
 * button's private GameObjects and text through reflection, so the tests can see what a hover and
 * a press turn on. The first test treats Ann as a Free user, whose hover shows the button's own
 * hint and whose press adds one upsell dialog to the status bar's panel. The second makes her an
 * XR Suite user: she publishes the window, and the hover shows the sharing time she has left. Both
 * tests put the process-wide account state back in finally.
 */
using CommonComponent;
using UnityEngine;
using VRMeeting.Menu.InteractionMenu;
using VRMeeting.PDS.UI;
using VRMeeting.PDS.UI.ContentWindow;
using VRMeeting.Tests.Windows;
using Xunit;

namespace VRMeeting.Tests.Shell
{
    public class UpsellTests
    {
        [Fact]
        public void AFreeUsersUpsellPublishButtonShowsItsHintAndItsPressOpensTheUpsellDialogInTheWindow()
        {
            using (var room = new WindowsRoom())
            {
                // The paid type as the personal resource state asks it: the billing service knows Ann's account as unpaid.
                SocialManager.instance.AddAccount("ann@example.com", "secret1", "Ann", "ann");
                // The result callback is ignored, and the next step takes the paid type of the
                // account signed in here.
                SocialManager.instance.SigninByMailAsync("ann@example.com", "secret1", r => { });
                try
                {
                    // GerUserPaidType, as it is named, asks for the paid type; the next line reads
                    // what it stored on Me.
                    VRMeetingUserLoginManager.instance.GerUserPaidType();
                    Assert.Equal(ESyncPaidType.Free, VRMeetingDataManager.instance.UsersData.Me.UserPaidType);
                    PDSContentWindowPicMenuController window = room.OpenPictureWindow("cat.png");
                    // Passing true also finds the handler when it sits under inactive objects.
                    VRMeetingUpsellBtnHandler upsellButton = window.GetComponentInChildren<VRMeetingUpsellBtnHandler>(true);
                    // Kept so that after the hover the same object can be checked again.
                    GameObject hint = Field<GameObject>(upsellButton, "oriBtnHint");
                    // The new window's button shows no lock, quota message or hint before a hover.
                    foreach (string piece in new[] { "lockObj", "castLimitedMsg", "castLimitedMsgWhenSharing", "oriBtnHint" })
                    {
                        // The field name is passed as the assertion message, so a failure shows
                        // which piece was active.
                        Assert.False(Field<GameObject>(upsellButton, piece).activeInHierarchy, piece);
                    }
                    // The hint for the disabled state, on the parent InteractButton, is hidden
                    // too.
                    Assert.False(Field<GameObject>(upsellButton.GetComponentInParent<InteractButton>(), "hintObjWhenDisabled").activeInHierarchy);

                    // A free user's pointer on the button shows its own hint (an XR Suite user's would show his sharing quota instead).
                    upsellButton.transform.parent.GetComponent<HoverInteractable>().HoverEnter(Hand.RIGHT, new InputInfo());
                    Assert.True(hint.activeSelf);

                    // The press opens the upsell dialog inside the window, once.
                    InteractButton press = upsellButton.GetComponentInParent<InteractButton>();
                    // The press is only meaningful on an active, enabled button, so this is
                    // checked first.
                    Assert.True(press.gameObject.activeInHierarchy && press.IsEnable);
                    press.OnPressDown(Hand.RIGHT, new InputInfo());
                    // The upsell dialog is counted as a child of the status bar's panelRoot.
                    RectTransform panelRoot = Field<RectTransform>(window.StatusBar, "panelRoot");
                    Assert.Equal(1, panelRoot.childCount);
                    // A second press leaves the count at 1, so the dialog isn't opened twice.
                    press.OnPressDown(Hand.RIGHT, new InputInfo());
                    Assert.Equal(1, panelRoot.childCount);
                }
                finally
                {
                    SocialManager.instance.AccountSignOut();
                }
            }
        }

        [Fact]
        public void AnXrSuiteUsersHoverOnHisPublishedWindowsButtonShowsTheSharingTimeHeHasLeft()
        {
            using (var room = new WindowsRoom())
            {
                // The language is process-wide: an earlier test may have left another one.
                SmartLocalization.LanguageManager.Instance.ChangeLanguage("en-US");
                // The paid type as a test sets it: Ann's account is an XR Suite one.
                VRMeetingDataManager.instance.UsersData.Me.UserPaidType = ESyncPaidType.XR_Suite;
                try
                {
                    PDSContentWindowPicMenuController window = room.OpenPictureWindow("cat.png");
                    VRMeetingUpsellBtnHandler upsellButton = window.GetComponentInChildren<VRMeetingUpsellBtnHandler>(true);
                    // Presses the status bar's publishBtn; the window becomes published over later
                    // frames, up to 60 of them.
                    window.GetComponentInChildren<PDSStatusBarBaseView>(true).transform.Find("publishBtn").GetComponent<InteractButton>().OnPressDown(Hand.RIGHT, new InputInfo());
                    Assert.True(UnityHost.RunUntil(() => window.IsPublished, 60));

                    upsellButton.transform.parent.GetComponent<HoverInteractable>().HoverEnter(Hand.RIGHT, new InputInfo());
                    Assert.True(Field<GameObject>(upsellButton, "castLimitedMsgWhenSharing").activeSelf);
                    // A window that was just published has its full 30:00 left; only the end of
                    // the text is compared.
                    Assert.EndsWith("30:00 left in your trial", Field<TMPro.TextMeshProUGUI>(upsellButton, "castLimitedMsgWhenSharingText").text);
                    // The hover ends: the message goes, its text with it.
                    upsellButton.transform.parent.GetComponent<HoverInteractable>().HoverExit(Hand.RIGHT, new InputInfo());
                    // The text object itself must be out of the hierarchy once the hover ends.
                    Assert.False(Field<TMPro.TextMeshProUGUI>(upsellButton, "castLimitedMsgWhenSharingText").gameObject.activeInHierarchy);
                }
                finally
                {
                    // Restores Free, because the paid type on Me is read by every later test.
                    VRMeetingDataManager.instance.UsersData.Me.UserPaidType = ESyncPaidType.Free;
                }
            }
        }

        /// <summary>
        /// Walks from the runtime type up through its base types, because private fields are only
        /// found on the type that declares them (DeclaredOnly at each level). Returns the first
        /// match, cast to T; a cast fails if the field has another type. An unknown name returns
        /// default(T), usually null, so the caller's member access throws instead of this method.
        /// </summary>
        private static T Field<T>(object owner, string name)
        {
            for (System.Type t = owner.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly);
                if (f != null) return (T)f.GetValue(owner);
            }
            return default(T);
        }
    }
}
