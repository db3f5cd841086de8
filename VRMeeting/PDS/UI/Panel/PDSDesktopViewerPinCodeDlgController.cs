/*
 * Drives a PIN entry dialog. When enabled, it waits one frame and opens a private English in-room
 * keyboard, and an OUTPUT or ENTER key writes the typed text, checks it and closes the keyboard.
 * The check needs exactly four characters with at least one digit and one ASCII letter, and stores
 * its result in isPinCodeValid. The Access button hands the text to the callback injected by
 * SetOnAccessBtnClickCallback only when the last check passed. The keyboard also closes when the
 * component is disabled or a desktop viewer PDSClosePanelEvent arrives.
 */
using System.Collections;
using System.Text.RegularExpressions;
using CommonComponent;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using VRMeeting;
using VRMeeting.Events;
using VRMeeting.Events.SyncMenu;
using VRMeeting.Menu;

namespace VRMeeting.PDS.UI.Panel
{
    public class PDSDesktopViewerPinCodeDlgController : MonoBehaviour
    {
        /// <summary>
        /// Null until injected; the Access handler calls it with a null-conditional, so an unset
        /// callback is skipped.
        /// </summary>
        private System.Action<string> pinCodeVaildCallback = null;

        [SerializeField]
        private GameObject errorPinCodeMsgObj;      //文件夹的pinCode輸入錯誤提示

        [SerializeField]
        private TextMeshProUGUI pinCodeErrorText;

        [SerializeField]
        private TextMeshProUGUI pinCodeInputText;

        [SerializeField]
        private Image inputBorder;

        [SerializeField]
        private VerticalLayoutGroup contentLayout;      //對應keyboard的排版

        [SerializeField]
        private BaseKeyBoardSpawner keyboardSpawner;

        /// <summary>
        /// Written only by CheckIsInputValid. Access clicks are ignored while it is false.
        /// </summary>
        private bool isPinCodeValid = false;

        #region Initial
        private void OnEnable()
        {
            // The listener added here is removed in OnDisable, so each enable holds exactly one
            // subscription.
            StartCoroutine(AutoOpenKeyboard());
            EventBus.StartListeningEvent<PDSClosePanelEvent>(OnClosePanel);        //關面板時順便關掉keyboard
        }

        private void OnDisable()
        {
            // Closes the keyboard on every disable, whatever panel event came before.
            keyboardSpawner.CloseInRoomKeyboard();
            EventBus.StopListeningEvent<PDSClosePanelEvent>(OnClosePanel);
        }

        private void OnClosePanel(PDSClosePanelEvent theEvent)
        {
            // Close events for other panel types leave the keyboard open.
            if (theEvent.panelType == PDSClosePanelEvent.PanelType.DesktopViewer)
            {
                Debug.Log("[PDSDesktopViewerPinCodeDlgController::OnClosePanel] Close desktop viewer");
                keyboardSpawner.CloseInRoomKeyboard();
            }
        }

        #endregion Initial

        //自動開鍵盤的定型化流程
        private IEnumerator AutoOpenKeyboard()
        {
            Debug.Log("[PDSDesktopViewerPinCodeDlgController][AutoOpenKeyboard]");
            // Resumes on the next frame, so the keyboard opens after this enable has finished.
            yield return null;
            OnPinCodeInputClick();
        }

        /// <summary>
        /// Each call replaces the stored callback; only the last one is kept.
        /// </summary>
        public void SetOnAccessBtnClickCallback(System.Action<string> successCallback)
        {
            Debug.Log("[PDSDesktopViewerPinCodeDlgController][SetOnAccessBtnClickCallback]");
            pinCodeVaildCallback = successCallback;     //openFileBrowser那邊注入登入進去的callback
        }


        /// <summary>
        /// Gives the same red border and message as a failed local check, for a caller whose own
        /// verification rejected the code.
        /// </summary>
        public void ShowPinCodeErrorMsg()
        {
            Debug.Log("[PDSDesktopViewerPinCodeDlgController][ShowPinCodeErrorMsg]");
            SetPinCodeErrTextByKey("STRING_ContentWindow_ErrorMessage_Incorrect_Code");
            ShowHideErrorMsg(true);
        }

        public void OnPinCodeInputClick()
        {
            Debug.Log("[PDSDesktopViewerPinCodeDlgController][OnPinCodeInputClick]");
            // The keyboard is created only when not already enabled, but the text reset and error
            // clearing below run on every click.
            if (!keyboardSpawner.IsKeyboardEnabled())
            {
                CreatOrOpenKeyboard();
            }

            // CreatOrOpenKeyboard has just set the text to empty, and this overwrites it, so after
            // a click the field holds one space.
            SetInputText(" ");      //如果空字串會有layout亂跳的問題
            ShowHideErrorMsg(false);
        }

        /// <summary>
        /// 設定輸入時的錯誤提示並調整layout
        /// </summary>
        private void ShowHideErrorMsg(bool isShow)
        {
            string hexColor = "#00B4E1";
            // If parsing ever failed, the border would keep its previous colour.
            if (isShow)
            {
                hexColor = "#E84F61";
            }

            Color newColor;
            if (ColorUtility.TryParseHtmlString(hexColor, out newColor))
            {
                inputBorder.color = newColor;       //沒有提示錯誤時要是藍色，有時則紅色
            }

            errorPinCodeMsgObj.SetActive(isShow);
            LayoutRebuilder.MarkLayoutForRebuild(contentLayout.GetComponent<RectTransform>());      //開啟關閉錯誤提示時會讓layout跳動需要用此做處理 
        }

        /// <summary>
        /// 產生或開啟keyboard並設定相關參數
        /// </summary>
        private void CreatOrOpenKeyboard()
        {
            Debug.Log("[PDSDesktopViewerPinCodeDlgController][CreatOrOpenKeyboard]");
            MultiKeyboardTransHandler.Reset();      //keyboard先移動到最下面

            // Registers OnKeyPress as the key handler each time the keyboard is created or
            // reopened.
            keyboardSpawner.CreateOrReOpenInRoomKeyboard(OnKeyPress, CurrentKeyboardPlace.Lobby);
            // OnKeyboardClose unregisters this callback when it runs.
            keyboardSpawner.AddOnCloseBtnClickedCallback(OnKeyboardClose);
            ManagerComponent<MultiLanguageKeyboardManager>.Instance.SetKeyboardLanguage(KeyboardLanguageType.ENG);        //only EN, 不要用device的語言
            ManagerComponent<MultiLanguageKeyboardManager>.Instance.SetPrivate(true);       //set to private text input field for pin code panel
            ManagerComponent<MultiLanguageKeyboardManager>.Instance.SetPrivateTextVisible(false);      // Show blank for input field
            SetInputText(string.Empty);     //clear textField as empty string
        }

        /// <summary>
        /// 點keyboard上的按鈕時會觸發的callback
        /// </summary>
        private void OnKeyPress(MultiLanguageKeyboardBaseController.KeyType type, string text)
        {
            // Only OUTPUT and ENTER act here; every other key type is ignored. For example, typing
            // "ab12" and pressing ENTER shows it, passes the check and closes the keyboard.
            switch (type)
            {
                case MultiLanguageKeyboardBaseController.KeyType.OUTPUT:
                case MultiLanguageKeyboardBaseController.KeyType.ENTER:
                    SetInputText(text);
                    CheckIsInputValid(text);
                    // Closes even for invalid input; clicking the input field reopens the
                    // keyboard.
                    keyboardSpawner.CloseInRoomKeyboard();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 按下ACCESS時，若輸入有效則回呼
        /// </summary>
        public void OnAccessBtnClick()
        {
            // The PIN goes through SyncRTMUtils.GetHideString before it is logged, not as raw
            // text.
            Debug.Log($"[PDSDesktopViewerPinCodeDlgController][OnAccessBtnClick] {isPinCodeValid} {SyncRTMUtils.GetHideString(pinCodeInputText.text)}");
            if (!isPinCodeValid)
                return;
            // Sends the displayed text, which OnKeyPress copied from the keyboard.
            pinCodeVaildCallback?.Invoke(pinCodeInputText.text);
        }

        /// <summary>
        /// 打完pin按下ok時的輸入檢核
        /// </summary>
        private void CheckIsInputValid(string nowPinCode)
        {
            Debug.Log("[PDSDesktopViewerPinCodeDlgController][CheckIsInputValid]");

            #region Initial
            // Cleared first, so every early return below leaves the code marked invalid.
            isPinCodeValid = false;     //將紀錄改為輸入錯誤
            // Counts UTF-16 characters; "12345" or "ab1" fail here.
            if (nowPinCode.Length != 4)     //剛好四碼
            {
                Debug.Log("[PDSDesktopViewerPinCodeDlgController][CheckIsInputValid] Length != 4");
                SetPinCodeErrTextByKey("STRING_ContentWindow_ErrorMessage_Incorrect_Code");
                ShowHideErrorMsg(true);
                return;
            }
            #endregion

            #region Check Number
            // Only whether a match exists matters, so one digit anywhere is enough: "abc1" passes
            // this step.
            Regex hasDigit = new Regex(@"[0-9]");
            var hasDigitMatches = hasDigit.Matches(nowPinCode);         //至少要有一個數字
            Debug.Log($"[PDSDesktopViewerPinCodeDlgController][CheckIsInputValid] hasDigitMatches {hasDigitMatches.Count}");
            if (hasDigitMatches.Count == 0)
            {
                Debug.Log($"[PDSDesktopViewerPinCodeDlgController][CheckIsInputValid] no digit");
                SetPinCodeErrTextByKey("STRING_ContentWindow_ErrorMessage_Incorrect_Code");
                ShowHideErrorMsg(true);
                return;
            }
            #endregion

            #region Check Char
            // "1234" fails here because it has no letter. Only ASCII letters count, so "é123"
            // fails too, while "a1b2" passes.
            Regex hasCharacter = new Regex(@"[a-zA-Z]");
            var hasCharMatches = hasCharacter.Matches(nowPinCode);
            Debug.Log($"[PDSDesktopViewerPinCodeDlgController][CheckIsInputValid] hasCharMatches {hasCharMatches.Count}");
            if (hasCharMatches.Count == 0)     //但至少要有一個a-z或A-Z的字母
            {
                Debug.Log($"[PDSDesktopViewerPinCodeDlgController][CheckIsInputValid] no a-z,A-Z");
                SetPinCodeErrTextByKey("STRING_ContentWindow_ErrorMessage_Incorrect_Code");
                ShowHideErrorMsg(true);
                return;
            }
            #endregion

            // Reached only after all three checks, so a valid code also clears any earlier error.
            isPinCodeValid = true;
            ShowHideErrorMsg(false);
        }

        /// <summary>
        /// keyboard關閉時的callback
        /// </summary>
        private void OnKeyboardClose()
        {
            // Removes itself, so the next keyboard creation registers it once more rather than
            // stacking it.
            keyboardSpawner.RemoveOnCloseBtnClickedCallback(OnKeyboardClose);
        }

        /// <summary>
        /// 設定alphanumeric輸入的文字
        /// </summary>
        private void SetInputText(string text)    //強制更新，避免文字閃爍
        {
            // Disabling, writing, forcing a mesh rebuild and re-enabling makes the new text appear
            // in one step.
            pinCodeInputText.enabled = false;
            pinCodeInputText.text = text;
            pinCodeInputText.ForceMeshUpdate(true);
            pinCodeInputText.enabled = true;
        }

        private void SetPinCodeErrTextByKey(string key)
        {
            pinCodeErrorText.enabled = false;
            // When the lookup is null or empty, the key itself is shown.
            string tmpTextValue = SmartLocalization.LanguageManager.Instance.GetTextValue(key);
            pinCodeErrorText.text = string.IsNullOrEmpty(tmpTextValue) ? key : tmpTextValue;
            pinCodeErrorText.ForceMeshUpdate(true);
            pinCodeErrorText.enabled = true;
        }
    }
}
