using UnityEngine;

namespace VRMeeting.Menu.MultiLangKeyboard
{
    /// <summary>
    /// The multi-language keyboard with voice typing (VOT): dictated text fills the input with the cursor at its end,
    /// a mark shows while voice is heard, and the ENG key leaves voice typing for the English keys.
    /// </summary>
    public class VOTKeyboardController : MultiLanguageKeyboardBaseController
    {
        [SerializeField] private GameObject votPanel;
        [SerializeField] private GameObject engKeysPanel;
        [SerializeField] private GameObject voiceDetectedMark;

        public override void OnSwitchVOTBtnClicked()
        {
            engKeysPanel.SetActive(false);
            votPanel.SetActive(true);
        }

        public void OnSwitchENGBtnClicked()
        {
            votPanel.SetActive(false);
            voiceDetectedMark.SetActive(false);
            engKeysPanel.SetActive(true);
            SwitchToLowerCase();
        }

        public void OnRecognizeVOTText(string text)
        {
            SetInputStringAndCursorIndex(text, (uint)text.Length);
            inputStringChangedCallback?.Invoke(text);
        }

        public void SetIsDetectVoice(bool isDetectVoice)
        {
            voiceDetectedMark.SetActive(isDetectVoice);
        }

        public bool IsCusorAtBegin()
        {
            return GetCursorPosition() == 0;
        }
    }
}
