/*
 * Owns the single speech-to-text note shown next to the main menu. The note is instantiated from
 * the prefab on first use and reused afterwards, opened and placed in front of the main menu on
 * request, and closed by moving it far out of view. The main menu's transform arrives through
 * RetrieveMainMenuEvent, which is heard only while this component is enabled. Until that transform
 * arrives, placement logs an error and the note keeps its spawn pose.
 */
using UnityEngine;
using TMPro;
using CommonComponent;
using VRMeeting.Multiplayer;
using VRMeeting.Menu;
using VRMeeting.Events;
using VRMeeting.Events.Note;
// using VRMeeting.Credential;
using VRMeeting.Events.RoomDataEvents;
// using VRMeeting.GoogleMeasureProtocol;
using UnityEngine.UI;
// using VRMeeting.Dashboard;
using System;
using VRMeeting.Events.UI;

namespace VRMeeting.Note
{
    public class NotesStackLayoutHandler : MonoBehaviour
    {
        /// <summary>
        /// Local offset and rotation the note takes while briefly parented to the main menu: 0.2
        /// units along the menu's negative local z axis, unrotated.
        /// </summary>
        private Vector3 noteOnGeniePosOffset = new Vector3(0f, 0f, -0.2f);
        private Vector3 noteOnGenieRot = new Vector3(0f, 0f, 0f);
        private SpeechToTextNoteController noteController;
        public SpeechToTextNoteController NoteController { get { return noteController; } }
        private Transform genieMainMenuTrans;

        // Element lifecycle
        void OnEnable()
        {
            Debug.Log("[NotesStackLayoutHandler][OnEnable][Enter]");
            EventBus.StartListeningEvent<RetrieveMainMenuEvent>(OnGetMainMenuTransform);
            Debug.Log("[NotesStackLayoutHandler][OnEnable][Leave]");
        }

        void OnDisable()
        {
            Debug.Log("[NotesStackLayoutHandler][OnDisable][Enter]");
            EventBus.StopListeningEvent<RetrieveMainMenuEvent>(OnGetMainMenuTransform);
            Debug.Log("[NotesStackLayoutHandler][OnDisable][Leave]");
        }
        public void CreateNewNoteObj(CreateNoteMenuEvent inEvent)
        {
            Debug.Log("[NotesStackLayoutHandler][CreateNewNoteObj][Enter]");
            
            // The note is created only once; later calls reuse the same controller and its Uid.
            if (null == noteController)
            {
                GameObject noteGo = Instantiate(VRMeetingPrefabManager.instance.NotePrefabsCategory.textNotePrefab);
                if (null != noteGo)
                {
                    noteController = noteGo.GetComponent<SpeechToTextNoteController>();
                }
            }
            
            if (null != noteController)
            {
                // Expects inEvent.alignmentTarget to be set; when it has a MainMenuController, the
                // note is registered there as the sub menu for targetEvent.
                MainMenuController mainMenuCtrl = inEvent.alignmentTarget.GetComponent<MainMenuController>();
                if (null != mainMenuCtrl)
                {
                    // Store the UI into main menu
                    mainMenuCtrl.AssignSubMenuInfo(noteController.gameObject, inEvent.targetEvent);
                }
                // A Uid is built only once, from the whole seconds since the Unix epoch, an
                // underscore and the current frame count; for example, 1000 seconds on frame 532
                // give "1000_532".
                if (string.IsNullOrEmpty(noteController.Uid))
                {
                    var dtStart = new System.DateTime(1970, 1, 1); // Year, month, date
                    var timeStamp = System.Convert.ToInt32((System.DateTime.UtcNow - dtStart).TotalSeconds); // Number of second since 1970 Jan 1
                    noteController.Uid = timeStamp.ToString() + "_" + Time.frameCount.ToString();
                }
                noteController.OwnerId = VRMeetingDataManager.instance.UsersData.Me.Profile.Id;
                noteController.SetAsPrivateSelected();
                
                // Open the note UI
                noteController.Open(null);
                AlignNoteOnGenie();
                // The offset is taken after AlignNoteOnGenie so that it reflects the note's final
                // placed position.
                noteController.offsetWithCameraRig = noteController.transform.position - VRSystem.instance.CameraRigRoot.transform.position;
                noteController.canFollowGenie = true;
            }
            else
            {
                Debug.LogError("[NotesStackLayoutHandler][CreateNewNoteObj] Create note controller error");
            }
            Debug.Log("[NotesStackLayoutHandler][CreateNewNoteObj][Leave]");
        }        

        public void CloseNote(GameObject inGo)
        {
            Debug.Log("[NotesStackLayoutHandler][CloseNote]");
            // The one shared note is closed whatever object is passed, including null.
            if (null != noteController)
            {
                noteController.transform.SetParent(null);
                // The offset is refreshed and following is turned off before the note is moved
                // away, so the offset reflects where the note stood when closed.
                noteController.offsetWithCameraRig = noteController.transform.position - VRSystem.instance.CameraRigRoot.transform.position;
                noteController.canFollowGenie = false;

                // Close the note UI in a smooth way
                noteController.Close(null);

                // Move the UI away to hide
                noteController.transform.position = new Vector3(-10000.0f, -10000.0f, -10000.0f);
            }
            else
            {
                Debug.LogError("[NotesStackLayoutHandler][CloseNote] Note controller is null");
            }
        }

        public void NoteStopRecording(NoteStopRecordingEvent inData)
        {
            if (null != noteController)
            {
                noteController.StopRecognizing();
            }
        }

        private void AlignNoteOnGenie()
        {
            if (null != noteController && null != genieMainMenuTrans)
            {
                // Parenting, setting the local pose and then unparenting places the note at the
                // menu's offset in world space without leaving it attached to the menu.
                noteController.transform.SetParent(genieMainMenuTrans);
                noteController.transform.localPosition = noteOnGeniePosOffset;
                noteController.transform.localRotation = Quaternion.Euler(noteOnGenieRot.x, noteOnGenieRot.y, noteOnGenieRot.z);
                // The 0.7 scale is relative to the menu, and after unparenting the note keeps the
                // resulting world size; for example, 0.7 times a menu scale of 2 gives 1.4.
                noteController.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
                noteController.transform.SetParent(null);
            }
            else
            {
                Debug.LogError("[NotesStackLayoutHandler][AlignNoteOnGenie] The note controller or genie ref are null");
            }
        }

        private void ShowNoteOnLastClosePosRelatedToCameraRig()
        {
        }

        private void OnGetMainMenuTransform(RetrieveMainMenuEvent inData)
        {
            if (null != inData)
            {
                genieMainMenuTrans = inData.mainMenuTrans;
            }
        }

        public int TotalNumSelfNotes()
        {
            // Always returns 0.
            return 0;
        }
    }
}
