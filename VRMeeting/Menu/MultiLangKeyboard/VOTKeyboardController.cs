/*
 * Voice typing inserts dictated text at the keyboard's cursor. When a recording-start event
 * arrives, the input is split at the cursor into the text before and after it. Each recognized
 * text is then placed between those two parts and reported through the input-changed callback. The
 * VOT and ENG buttons switch which panel is shown, and leaving voice typing also hides the voice
 * mark and returns the keys to lower case.
 */
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.MultiLangKeyboard;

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

        // The text around the cursor when the dictation started: the dictated text goes between.
        private string textBeforeVOT = "";
        private string textAfterVOT = "";

        /// <summary>
        /// Subscribes after the base enable and unsubscribes before the base disable, so the
        /// handler is only live while the base keyboard is set up.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            EventBus.StartListeningEvent<KeyboardStartRecordingEvent>(OnKeyboardStartRecording);
        }

        protected override void OnDisable()
        {
            EventBus.StopListeningEvent<KeyboardStartRecordingEvent>(OnKeyboardStartRecording);
            base.OnDisable();
        }

        /// <summary>
        /// Example: input "abcd" with the cursor at 2 gives before "ab" and after "cd".
        /// </summary>
        private void OnKeyboardStartRecording(KeyboardStartRecordingEvent theEvent)
        {
            int cursor = (int)GetCursorPosition();
            textBeforeVOT = CurrentInputString.Substring(0, cursor);
            textAfterVOT = CurrentInputString.Substring(cursor);
        }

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

        /// <summary>
        /// Each call rebuilds from the snapshot taken at recording start, so a later call replaces
        /// the earlier dictated text instead of adding to it.
        /// </summary>
        public void OnRecognizeVOTText(string text)
        {
            string input = textBeforeVOT + text + textAfterVOT;
            // The cursor lands right after the dictated text: with "ab" and "cd" around it, text
            // "xy" gives "abxycd" with the cursor at 2 + 2 = 4.
            SetInputStringAndCursorIndex(input, (uint)(textBeforeVOT.Length + text.Length));
            inputStringChangedCallback?.Invoke(input);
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
