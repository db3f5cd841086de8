/*
 * Collects dictated text into a note while recognition runs. StartRecognizing raises the
 * note-recording and speech-start events, each LocalSpeechToTextCaptureEvent that arrives in
 * between is appended to content and shown, and StopRecognizing ends the session. The
 * isRecognizing flag guards both ends, so repeated starts or stops send nothing, and OnDisable
 * ends a running session as it unsubscribes. SetPublic reports a visibility change only when the
 * value actually changes, and LateUpdate keeps the note at a fixed offset from the camera rig
 * while canFollowGenie is set.
 */
using System;
using CommonComponent;
using TMPro;
using UnityEngine;
using VRMeeting.Events.Note;
using VRMeeting.Events.SpeechToText;
using VRMeeting.Menu;
using VRPrototype.VoiceRecognition.Definitions;

namespace VRMeeting.Note
{
    /// <summary>
    /// The text note opened from the genie: what the user dictates while it records is written into it; it is a
    /// personal note or, made public, the team note; it follows the camera rig (keeps its offset to it) while it
    /// sits on the genie; saving keeps its text (SpeechToTextNoteSaveEvent).
    /// </summary>
    public class SpeechToTextNoteController : MenuController
    {
        [SerializeField] private TextMeshProUGUI noteText;

        /// <summary>
        /// Added to the rig root's position every LateUpdate; only position follows, not rotation.
        /// </summary>
        public Vector3 offsetWithCameraRig;
        public bool canFollowGenie;

        private string uid;
        private string ownerId;
        private bool isPublic;
        private bool isRecognizing;
        /// <summary>
        /// Starts empty so the first capture is taken as is, with no leading space.
        /// </summary>
        private string content = string.Empty;

        public string Uid
        {
            get { return uid; }
            set { uid = value; }
        }

        public string OwnerId
        {
            get { return ownerId; }
            set { ownerId = value; }
        }

        protected override void SetMenuView(MenuView view)
        {
        }

        protected override void CreateMenuModel()
        {
        }

        private void OnEnable()
        {
            EventBus.StartListeningEvent<LocalSpeechToTextCaptureEvent>(OnSpeechToTextCaptured);
        }

        private void OnDisable()
        {
            EventBus.StopListeningEvent<LocalSpeechToTextCaptureEvent>(OnSpeechToTextCaptured);
            // Ends any session still running when the note is disabled, so recognition does not
            // outlive the note.
            StopRecognizing();
        }

        private void LateUpdate()
        {
            // Checked every frame because the VR system or its rig may be missing; the note keeps
            // its own rotation.
            if (canFollowGenie && null != VRSystem.instance && null != VRSystem.instance.CameraRigRoot)
            {
                transform.position = VRSystem.instance.CameraRigRoot.transform.position + offsetWithCameraRig;
            }
        }

        /// <summary>
        /// The note is the user's own (not shared with the room).
        /// </summary>
        public void SetAsPrivateSelected()
        {
            SetPublic(false);
        }

        public void SetPublic(bool inPublic)
        {
            // Setting the same value again raises no UpdatePublicNoteEvent.
            if (isPublic == inPublic)
            {
                return;
            }
            isPublic = inPublic;
            EventBus.TriggerEvent(new UpdatePublicNoteEvent(gameObject, isPublic));
        }

        public void StartRecognizing()
        {
            // A second start while recording sends no events.
            if (isRecognizing)
            {
                return;
            }
            isRecognizing = true;
            EventBus.TriggerEvent(new NoteStartRecordingEvent(gameObject));
            // In the speech language of the settings (the sticky note language).
            LanguageCode language;
            // If the setting does not parse, TryParse leaves language at the enum's default value,
            // and the start event still goes out.
            Enum.TryParse(PDSSettingsUtils.GetStickyLanguage(), out language);
            EventBus.TriggerEvent(new LocalStartSpeechToTextEvent(language));
        }

        public void StopRecognizing()
        {
            if (!isRecognizing)
            {
                return;
            }
            // What is still heard is recognized on stopping: it goes into the note too.
            EventBus.TriggerEvent(new LocalStopSpeechToTextEvent());
            // Cleared only after the stop event is sent, so captures checked before then still
            // pass the isRecognizing test.
            isRecognizing = false;
        }

        public void OnSaveBtnClick()
        {
            // Any running session is ended before the text is sent; the note stays open and
            // content is not cleared.
            StopRecognizing();
            EventBus.TriggerEvent(new SpeechToTextNoteSaveEvent(content));
        }

        private void OnSpeechToTextCaptured(LocalSpeechToTextCaptureEvent inEvent)
        {
            // Captures outside a session are ignored, and empty captures are dropped.
            if (!isRecognizing || string.IsNullOrEmpty(inEvent.captureString))
            {
                return;
            }
            // Captures are joined with single spaces: "hello" followed by "world" gives "hello
            // world".
            content = string.IsNullOrEmpty(content) ? inEvent.captureString : content + " " + inEvent.captureString;
            if (null != noteText)
            {
                noteText.text = content;
            }
        }
    }
}
