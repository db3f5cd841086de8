using UnityEngine;
// using VRMeeting.Announcers;
// using VRMeeting.Credential;
using VRMeeting.Events;
using VRMeeting.Events.Note;
using VRMeeting.Events.RoomDataEvents;
using VRMeeting.Events.ScreenCapture;
using VRMeeting.Events.SpeechToText;
// using VRMeeting.ExceptionTracking;
// using VRMeeting.Exceptions;
using VRMeeting.Multiplayer;
using VRMeeting.Menu;
// using VRMeeting.Events.TextHighlight;
using CommonComponent;
using VRMeeting.Events.Multiplayer;
using VRMeeting.Events.UI;
using UnityEngine.UI;
using VRMeeting.SpeechToText;
using VRMeeting.Users;
// using VRMeeting.Wheel;
// using VRMeeting.TeleMenu;

#if UNITY_EDITOR
using UnityEditor;
#endif

namespace VRMeeting.Note
{
    public class NoteDevice : MonoBehaviour
    {
        private static NoteDevice instance;
        public static NoteDevice Instance
        {
            get
            {
                if (null == instance)
                {
                    instance = GameObject.FindObjectOfType<NoteDevice>();
                }
                return instance;
            }
        }

        public NotesStackLayoutHandler LayoutHandler;
        string noteContent = string.Empty; // for any thing that wants to access the note device content

        Transform genieMainMenuTrans;

        void Awake()
        {
            gameObject.AddComponent<NoteUploadHelper>();
            if (null == LayoutHandler)
                LayoutHandler = gameObject.AddComponent<NotesStackLayoutHandler>();
        }

        void OnEnable()
        {
            EventBus.StartListeningEvent<ScreenCaptureEvent>(OnScreenShotCapture);
            EventBus.StartListeningEvent<CreateNoteMenuEvent>(OnCreateNoteMenuTriggered);
            EventBus.StartListeningEvent<CloseNoteMenuEvent>(OnCloseNoteMenuTriggered);
            EventBus.StartListeningEvent<CloseCurrentNoteEvent>(OnCloseCurrentNoteTriggered);
            EventBus.StartListeningEvent<CloseMainMenuEvent>(OnCloseMainMenuTriggered);
            EventBus.StartListeningEvent<UpdatePublicNoteEvent>(OnUpdatePublicNoteDataTriggered);
            EventBus.StartListeningEvent<VRMeetingMultiplayerPublicNoteEvent>(OnBeingReuqestToUpdatePublicNotes);
            EventBus.StartListeningEvent<NoteStartRecordingEvent>(OnOneNoteStartRecordingEvent);
            EventBus.StartListeningEvent<NoteStopRecordingEvent>(OnOneNoteStopRecordingEvent);
            EventBus.StartListeningEvent<SpecificNoteBeSelectedEvent>(OnSpecificNoteBeSelectedEvent);
            VRMeetingAppLifeCycleManager.instance.RegisterApplicationQuitCallback(VRMeetingAppLifeCyclePriority.NoteDevice, OnNoteDeviceDestroyed);
        }

        void OnDisable()
        {
            EventBus.StopListeningEvent<ScreenCaptureEvent>(OnScreenShotCapture);
            EventBus.StopListeningEvent<CreateNoteMenuEvent>(OnCreateNoteMenuTriggered);
            EventBus.StopListeningEvent<CloseNoteMenuEvent>(OnCloseNoteMenuTriggered);
            EventBus.StopListeningEvent<CloseCurrentNoteEvent>(OnCloseCurrentNoteTriggered);
            EventBus.StopListeningEvent<CloseMainMenuEvent>(OnCloseMainMenuTriggered);
            EventBus.StopListeningEvent<UpdatePublicNoteEvent>(OnUpdatePublicNoteDataTriggered);
            EventBus.StopListeningEvent<VRMeetingMultiplayerPublicNoteEvent>(OnBeingReuqestToUpdatePublicNotes);
            EventBus.StopListeningEvent<NoteStartRecordingEvent>(OnOneNoteStartRecordingEvent);
            EventBus.StopListeningEvent<NoteStopRecordingEvent>(OnOneNoteStopRecordingEvent);
            EventBus.StopListeningEvent<SpecificNoteBeSelectedEvent>(OnSpecificNoteBeSelectedEvent);
            VRMeetingAppLifeCycleManager.instance.UnregisterApplicationQuitCallback(VRMeetingAppLifeCyclePriority.NoteDevice, OnNoteDeviceDestroyed);
        }

        private void OnScreenShotCapture(ScreenCaptureEvent screenCaptureEvent)
        {
            ActivateScreenCaptureNote(screenCaptureEvent.renderTexture, screenCaptureEvent.screenCaptureMode);
        }

        private void OnLocalSpeechToTextCaptured(LocalSpeechToTextCaptureEvent speechToTextCaptureEvent)
        {
            
        }

        private void ActivateScreenCaptureNote(RenderTexture snapShotRenderTexture, ScreenCapture.ScreenCaptureMode currentScreenCaptureMode)
        {
            if (VRMeetingPrefabManager.instance != null && VRMeetingPrefabManager.instance.NotePrefabsCategory.imgaeNotePrefab != null)
            {
                GameObject imageNote = Instantiate(VRMeetingPrefabManager.instance.NotePrefabsCategory.imgaeNotePrefab);
                Transform cameraHead = VRSystem.instance.HmdManager.CameraHeadObj.transform;
                imageNote.transform.position = cameraHead.position + cameraHead.forward * 1f; // set the position of note at user face in front of it
                Vector3 lookPos = new Vector3(cameraHead.position.x, imageNote.transform.position.y, cameraHead.position.z);
                imageNote.transform.LookAt(lookPos);
                ScreenCaptureNoteController note = imageNote.GetComponent<ScreenCaptureNoteController>();
                
                // Pop up the note object with animations.
                note.Open(null);
                
                if (note != null)
                {
                    note.SetTexture(snapShotRenderTexture, currentScreenCaptureMode);
                }
            }
        }

        private void OnCreateNoteMenuTriggered(CreateNoteMenuEvent inData)
        {            
            LayoutHandler.CreateNewNoteObj(inData);
        }

        private void GetPersonalNoteDataRequestError(string inStr)
        {
            Debug.LogError("[NoteDevice][GetPersonalNoteDataRequestError] Error : " + inStr);
        }

        private void OnCloseNoteMenuTriggered(CloseNoteMenuEvent inData)
        {
            if (inData == null || null == inData.targetGo)
            {
                Debug.LogError("Input data is null, no note will be closed.");
                return;
            }          
            LayoutHandler.CloseNote(inData.targetGo);
        }

        private void OnCloseCurrentNoteTriggered(CloseCurrentNoteEvent inData)
        {
            LayoutHandler.CloseNote(null);
        }

        private void OnCloseMainMenuTriggered(CloseMainMenuEvent inData)
        {
        }

        private void OnUpdatePublicNoteDataTriggered(UpdatePublicNoteEvent inData)
        {
            
        }

        private void OnSavePublicNoteStateComplete()
        {
            VRMeetingMultiplayerManager.instance.SendPublicNoteMessage();
        }

        private void OnBeingReuqestToUpdatePublicNotes(VRMeetingMultiplayerPublicNoteEvent inData)
        {
            User tr = VRMeetingDataManager.instance.UsersData.GetOnlineUser(inData.senderPlayerId);
            if (tr != null)
            {
                Users.UserProfile corProfile = tr.Profile;
            }         
        }

        private void OnGetNoteStateResult(RequestRoomDataEvent inData)
        {
            
        }       

        private void OnGetNoteStateResultError(string inData)
        {
            Debug.LogError("[OnGetNoteStateResultError] ret: " + inData);
        }

        private void OnOneNoteStartRecordingEvent(NoteStartRecordingEvent inExcptNote)
        {
        }

        private void OnOneNoteStopRecordingEvent(NoteStopRecordingEvent inData)
        {
            LayoutHandler.NoteStopRecording(inData);
        }        

        private void OnSpecificNoteBeSelectedEvent(SpecificNoteBeSelectedEvent inData)
        {

        }
        
        private void OnNoteDeviceDestroyed()
        {
        }

        private void OnGetMainMenuTransform(RetrieveMainMenuEvent inData)
        {
            if (null != inData)
            {
                genieMainMenuTrans = inData.mainMenuTrans;
            }
        }
    }
}
