/*
 * Completes the pages of the settings menu loaded from Resources. Each page's controller is found
 * by its child name and given the UI parts it needs, all of them looked up by name. Two-state
 * settings have two button objects, the off look and the on look, both wired to the same handler.
 * Dropdowns come from DropDown, whose helper is stored on the page. The upload-log menu is taken
 * from the common prefab settings under the given folder, and a new web dialog prefab is built and
 * handed to the help page.
 */
using TMPro;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using VRMeeting.CommonPrefabs;
using VRMeeting.Menu;
using VRMeeting.SyncUiObj;
using static VRMeeting.Start.SyncMenuFunctionsPrefab;

namespace VRMeeting.Start
{
    /// <summary>
    /// What the settings menu's pages hold beyond their scripts: the privacy page's scroll view with its safe zone
    /// section, the VR dropdowns of the language and general pages (a TMP dropdown and the button that opens it), and
    /// the upload-log menu the help page's "send log" opens (common prefab set) and the web dialog its FAQ, user guide,
    /// third party, service agreement and contact us open (its web view made as the legal web view's).
    /// </summary>
    internal static class SettingsMenuPagesPrefab
    {
        public static void Fill(string settingsFolder)
        {
            GameObject menu = Resources.Load<GameObject>("PDSGlobalSettingsMenu");

            // Transform.Find returns null for a missing child, and GetComponent on it then throws,
            // so the menu must hold all four page names used here.
            PDSPrivacySettingsMenuController privacy = menu.transform.Find("PrivacySettings").GetComponent<PDSPrivacySettingsMenuController>();
            ScrollRect scrollRect = Child(privacy.transform, "Scroll View").AddComponent<ScrollRect>();
            RectTransform content = Child(scrollRect.transform, "Content").AddComponent<RectTransform>();
            // The content is 800 by 2000 units. The safe zone section is anchored 1200 units down,
            // inside that height.
            content.sizeDelta = new Vector2(800f, 2000f);
            scrollRect.content = content;
            RectTransform safeZoneSection = Child(content, "SafeZoneSection").AddComponent<RectTransform>();
            safeZoneSection.anchoredPosition = new Vector2(0f, -1200f);
            VRMeetingStart.Wire(privacy, "scrollRect", scrollRect);
            VRMeetingStart.Wire(privacy, "safeZoneSection", safeZoneSection);

            PDSLanguageSettingsMenuController language = menu.transform.Find("LanguageSettings").GetComponent<PDSLanguageSettingsMenuController>();
            // The helpers are set straight into the page's public fields, not through Wire. Each
            // page handler receives the picked option's index.
            language.languageDropDown = DropDown(language.transform, "LanguageDropDown", language.OnLanguageDropDownValueChanged);
            language.stickyNoteLanguageDropDown = DropDown(language.transform, "StickyNoteLanguageDropDown", language.OnStickyNoteLanguageDropDownValueChanged);
            // The keyboard language check boxes, shown unchecked or checked, switch Zhuyin and Pinyin.
            foreach (var (box, press) in new (string, UnityAction)[] { ("ZhuyinCheckbox", language.OnKeyboardZhuyinPressed), ("PinyinCheckbox", language.OnKeyboardPinyinPressed) })
            {
                // Both looks of a check box are made buttons before WireClicks finds them by name.
                // A press on either look calls the same handler, which gets no argument saying
                // which look was pressed.
                VRMeetingStart.Button(language.transform.Find(box + "Unchecked").gameObject);
                VRMeetingStart.Button(language.transform.Find(box + "Checked").gameObject);
                VRMeetingStart.WireClicks(language.transform, (box + "Unchecked", press), (box + "Checked", press));
            }

            PDSGeneralSettingsMenuController general = menu.transform.Find("GeneralSettings").GetComponent<PDSGeneralSettingsMenuController>();
            general.nameCardDropDown = DropDown(general.transform, "NameCardDropDown", general.OnNameplateCardSettingChanged);
            general.visualQualityDropDown = DropDown(general.transform, "VisualQualityDropDown", general.OnVisualQualityChanged);
            general.whiteboardSensitivityDropDown = DropDown(general.transform, "WhiteboardSensitivityDropDown", general.OnWhiteboardSensitivityChanged);
            general.screenshotResolutionDropDown = DropDown(general.transform, "ScreenshotResolutionDropDown", general.OnScreenshotResolutionChanged);
            // Each toggle, shown off or on (its pressed look), switches its setting.
            foreach (var (toggle, press) in new (string, UnityAction)[]
            {
                ("participantActivityNotificationButton", general.OnParticipantActivityNotificationPressed), ("alwaysAskWhenLeaveMeetingButton", general.OnAlwaysAskWhenLeaveMeetingPressed),
                ("alwaysAskWhenQuittingAppButton", general.OnAlwaysAskWhenQuittingAppPressed), ("alwaysAskWhenDetectDifferentHeightButton", general.OnAlwaysAskWhenDetectDifferentHeightPressed),
                ("facialTrackingButton", general.OnFacialTrackingPressed), ("alwaysAskVersionCheckButton", general.OnAlwaysAskVersionCheckPressed),
                ("alwaysAskWhenClearWhiteboardCanvasButton", general.OnAlwaysAskWhenClearWhiteboardCanvasPressed), ("alwaysAskWhenDeleteWhiteboardButton", general.OnAlwaysAskWhenDeleteWhiteboardPressed),
                ("handTrackingButton", general.OnHandTrackingressed), ("podButton", general.OnPodressed),
            })
            {
                // Each toggle name has a twin with the suffix Pressed. For example, podButton and
                // podButtonPressed both call OnPodressed.
                VRMeetingStart.Button(general.transform.Find(toggle).gameObject);
                VRMeetingStart.Button(general.transform.Find(toggle + "Pressed").gameObject);
                VRMeetingStart.WireClicks(general.transform, (toggle, press), (toggle + "Pressed", press));
            }

            // The enum value joins the string by its name, so the path is settingsFolder followed
            // by CommonPrefabSettings. The folder must therefore end with its own separator.
            GameObject uploadLogMenu = Resources.Load<CommonPrefabSettings>(settingsFolder + PrefabSourceType.CommonPrefab + "Settings").MenuPrefabsCategory.uploadLogMenuPrefab;
            uploadLogMenu.AddComponent<CameraRigTracker>();
            uploadLogMenu.AddComponent<UploadLogMenuController>();

            PDSHelpSettingsMenuController help = menu.transform.Find("HelpSettings").GetComponent<PDSHelpSettingsMenuController>();
            // The help page's controller hint and guided tutorial toggles, shown off or on, switch them.
            foreach (var (toggle, press) in new (string, UnityAction)[] { ("controllerHintButton", help.OnControllerHintPressed), ("guidedTutorialButton", help.OnGuidedTutorialPressed) })
            {
                VRMeetingStart.Button(help.transform.Find(toggle).gameObject);
                VRMeetingStart.Button(help.transform.Find(toggle + "Pressed").gameObject);
                VRMeetingStart.WireClicks(help.transform, (toggle, press), (toggle + "Pressed", press));
            }
            // Its FAQ, user guide, send log, third party, privacy policy, EULA, service agreement, reset and first-time tutorial cards buttons.
            foreach (var (button, press) in new (string, UnityAction)[] { ("faqButton", help.OnFaqPressed), ("userGuideButton", help.OnUserGuidePressed), ("sendLogButton", help.OnSendLogPressed),
                ("thirdPartyButton", help.OnThirdPartyPressed), ("privacyPolicyButton", help.OnPrivacyPolicyPressed), ("eulaButton", help.OnEulaPressed),
                ("serviceAgreementButton", help.OnServiceAgreementPressed), ("resetButton", help.OnResetPressed), ("enableFirstTimeTutorialCardButton", help.OnEnableFirstTimeTutorialCardPressed) })
            {
                // These buttons have a single look each, so only the named child itself is made a
                // button.
                VRMeetingStart.Button(Child(help.transform, button));
                VRMeetingStart.WireClicks(help.transform, (button, press));
            }
            GameObject webBrowse = UnityHost.NewPrefab("WebViewDialog");
            // FillWebView, shared with the login prefabs, adds the dialog controller and its web
            // view. The actions controller is then taken with GetComponent from the web view's
            // object, which yields null if that object lacks one.
            VRMeetingWebViewDialogController webDialog = LoginPrefabs.FillWebView<VRMeetingWebViewDialogController>(webBrowse);
            VRMeetingStart.Wire(webDialog, "actionsController", webDialog.GetWebView().GetComponent<SelteRen.WebViewActionsController>());
            // The web dialog's close button (its view names the button's text) closes it.
            VRMeetingStart.WireClicks(AvatarServices.Buttons(webBrowse, "closeBtn"), ("closeBtn", webDialog.OnCloseBtnClicked));
            // The help page holds the prefab itself, not an instance of it.
            VRMeetingStart.Wire(help, "webBrowsePrefab", webBrowse);
        }

        // The helper's button opens (or closes) the list; a pick in the dropdown goes to the page's handler of that setting
        // and lets the helper's button up.
        private static PDSUGUIDropDownHelper DropDown(Transform page, string name, UnityAction<int> onPick)
        {
            GameObject holder = Child(page, name);
            // The holder carries the helper and its RectTransform, set as the helper's refresh
            // target. The TMP dropdown sits on the holder's Dropdown child.
            PDSUGUIDropDownHelper helper = holder.AddComponent<PDSUGUIDropDownHelper>();
            helper.refreshTargetRectTransform = holder.AddComponent<RectTransform>();
            helper.dropDown = Child(holder.transform, "Dropdown").AddComponent<TMP_Dropdown>();
            // Its list's template: a canvas drawn over the page (its canvas helper), a viewport bounding the items the
            // pointer reaches and the item (its helper), whose VR button turns the item's toggle on.
            RectTransform template = Child(helper.dropDown.transform, "Template").AddComponent<RectTransform>();
            // The template is kept inactive; the dropdown instantiates copies of it to build the
            // list it shows.
            template.gameObject.SetActive(false);
            template.gameObject.AddComponent<PDSUGUIDropDownCanvasHelper>().targetCanvas = template.gameObject.AddComponent<Canvas>();
            GameObject viewport = Child(template, "Viewport");
            GameObject item = Child(viewport.transform, "Item");
            PDSUGUIDropDownItemHelper itemHelper = item.AddComponent<PDSUGUIDropDownItemHelper>();
            // The viewport's box bounds the items and the item's box is its own hit area. Both go
            // to the item helper with the item's Toggle.
            itemHelper.boundaryCollider = viewport.AddComponent<BoxCollider>();
            itemHelper.itemCollider = item.AddComponent<BoxCollider>();
            itemHelper.toggle = item.AddComponent<Toggle>();
            Child(item.transform, "Item Label").AddComponent<TextMeshProUGUI>();
            VRMeetingStart.Button(item);
            // Pressing the Item child under the viewport calls OnDropDownItemSelected on the item
            // helper.
            VRMeetingStart.WireClicks(viewport.transform, ("Item", itemHelper.OnDropDownItemSelected));
            helper.dropDown.template = template;
            helper.effectButton = VRMeetingStart.Button(Child(holder.transform, "Button"));
            // The holder's Button child is both the helper's effect button and the press that
            // calls OnDropDownPressed.
            VRMeetingStart.WireClicks(holder.transform, ("Button", helper.OnDropDownPressed));
            // Persistent listeners run in the order added, so on a pick the page's handler gets
            // the index before the helper's own OnDropDownValueChanged.
            UnityEventTools.AddPersistentListener(helper.dropDown.onValueChanged, onPick);
            UnityEventTools.AddPersistentListener(helper.dropDown.onValueChanged, helper.OnDropDownValueChanged);
            return helper;
        }
    }
}
