/*
 * An on-screen debug panel for the room's 3D model web requests. Each button in OnGUI builds a
 * request for the current file room, with the room id and token taken from the session data, and
 * sends it through a new VrMeetingWebServiceHelper. Two model states built in Start are added,
 * updated and removed, and the ids the server returns on add are kept in fields for the remove and
 * update buttons. Responses only reach the log, except that Get force removes any listed model
 * whose data is empty.
 */
using UnityEngine;
using TriLib;
using VRMeeting.Session;
using VRMeeting.Multiplayer;
using Newtonsoft.Json;
// using VRMeeting.Manager;

namespace VRMeeting.Menu
{
    public class TestNew3DModelWebAPI : MonoBehaviour
    {
        /// <summary>
        /// Both ids stay 0 until the matching add succeeds with non-empty data, so remove and
        /// update send id 0 before that.
        /// </summary>
        private long model_duck_Id;
        private long model_ixmevio_Id;
        private VRMeeting3DModelState modelState_duck;
        private VRMeeting3DModelState modelState_ixmevio;
        [SerializeField] private long idToRemove = 0; //部屋データに残ってしまったモデル削除用

        private void Start()
        {
            // Start reads the local user's profile id, so the data manager and its user data must
            // be ready before this component starts.
            modelState_duck = new VRMeeting3DModelState(VRMeetingDataManager.instance.UsersData.Me.Profile.Id, "duck.zip", string.Empty, "duck.zip", true, null, new Vector3(1f, 2f, 3f));
            modelState_ixmevio = new VRMeeting3DModelState(VRMeetingDataManager.instance.UsersData.Me.Profile.Id, "ixmevio_windows.ab", string.Empty, "ixmevio.zip", false, null, new Vector3(0f, 1f, 0f));
        }

        private void Update()
        {
        }

        private void OnSuccess(string inData)
        {
            Debug.Log("[OnSuccess] inData=" + inData);
        }

        private void OnError(string inData)
        {
            Debug.Log("[OnError] inData=" + inData);
        }

        private void OnGetModelsSuccess(string inData)
        {
            Debug.Log("[OnGetModelsSuccess] inData=" + inData);

            // The response is read in layers: JsonUtility gives a RequestRoomDataEvent whose data
            // string is parsed again as a JSON object, and its models array is walked element by
            // element.
            var modelStates = new JSONObject(JsonUtility.FromJson<VRMeeting.Events.RoomDataEvents.RequestRoomDataEvent>(inData).data).GetField("models").list;
            foreach (var data in modelStates)
            {
                // Each element is serialized back to text and read as an
                // UpdateOrRemoveContentRoomModelInput just to get its id and data.
                var modelState = JsonUtility.FromJson<UpdateOrRemoveContentRoomModelInput>(data.ToString());
                // A model with an id but empty data gets its own force remove request; one with id
                // 0 is skipped.
                if (modelState.id != 0 && string.IsNullOrEmpty(modelState.data))
                {
                    Debug.Log("Force Remove null data, id=" + modelState.id);
                    ForceRemoveModel(modelState.id);
                }
            }
        }

        private void OnAddModelDuckSuccess(string inData)
        {
            Debug.Log("[OnAddModelDuckSuccess] inData=" + inData);
            // Only the first entry of models is read, and the id is kept only when that entry
            // carries data.
            var modelState = JsonUtility.FromJson<UpdateOrRemoveContentRoomModelInput>(new JSONObject(JsonUtility.FromJson<VRMeeting.Events.RoomDataEvents.RequestRoomDataEvent>(inData).data).GetField("models").list[0].ToString());
            if (!string.IsNullOrEmpty(modelState.data))
            {
                var meetingState = new VRMeeting3DModelState();
                meetingState.FromJson(modelState.data);
                model_duck_Id = modelState.id;
                Debug.Log("model_duck_Id=" + model_duck_Id);
            }
        }

        private void OnAddModelIxmeVioSuccess(string inData)
        {
            Debug.Log("[OnAddModelIxmeVioSuccess] inData=" + inData);
            var modelState = JsonUtility.FromJson<UpdateOrRemoveContentRoomModelInput>(new JSONObject(JsonUtility.FromJson<VRMeeting.Events.RoomDataEvents.RequestRoomDataEvent>(inData).data).GetField("models").list[0].ToString());
            if (!string.IsNullOrEmpty(modelState.data))
            {
                var meetingState = new VRMeeting3DModelState();
                meetingState.FromJson(modelState.data);
                model_ixmevio_Id = modelState.id;
                Debug.Log("model_ixmevio_Id=" + model_ixmevio_Id);
            }
        }

        /// <summary>
        /// buttonCount is the y offset, not a count: it starts at 10 and grows by 60 per button, so
        /// the seven 50-high buttons sit at y 10, 70, 130, 190, 250, 310 and 370 with 10 between
        /// them.
        /// </summary>
        private void OnGUI()
        {
            int buttonWidth = 200;
            int buttonCount = 10;

            // GUI.Button returns true only for the event in which the button is clicked, so each
            // request is sent once per click even though OnGUI runs several times a frame.
            if (GUI.Button(new Rect(10, buttonCount, buttonWidth, 50), "Get"))
            {
                var helper = new VrMeetingWebServiceHelper();
                var input = new RetrieveContentRoomData();
                input.roomId = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.roomId;
                input.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
                helper.GetContentRoomMultipleModelDataRequest(input, OnGetModelsSuccess, OnError);
            }
            buttonCount += 60;

            if (GUI.Button(new Rect(10, buttonCount, buttonWidth, 50), "Add Model Duck"))
            {
                var helper = new VrMeetingWebServiceHelper();
                var input = new UpdateContentRoomData();
                input.roomId = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.roomId;
                input.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
                input.data = modelState_duck.ToJsonString();
                helper.AddContentRoomMultipleModelDataRequest(input, OnAddModelDuckSuccess, OnError);
            }
            buttonCount += 60;

            if (GUI.Button(new Rect(10, buttonCount, buttonWidth, 50), "Add Model IxmeVio"))
            {
                var helper = new VrMeetingWebServiceHelper();
                var input = new UpdateContentRoomData();
                input.roomId = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.roomId;
                input.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
                input.data = modelState_ixmevio.ToJsonString();
                helper.AddContentRoomMultipleModelDataRequest(input, OnAddModelIxmeVioSuccess, OnError);
            }
            buttonCount += 60;

            // Removes by the id saved from the duck add; the request also carries the duck state's
            // JSON.
            if (GUI.Button(new Rect(10, buttonCount, buttonWidth, 50), "Remove Model Duck"))
            {
                var helper = new VrMeetingWebServiceHelper();
                var input = new UpdateOrRemoveContentRoomModelInput();
                input.roomId = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.roomId;
                input.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
                input.id = model_duck_Id;
                input.data = modelState_duck.ToJsonString();
                helper.RemoveContentRoomMultipleModelDataRequest(input, OnSuccess, OnError);
            }
            buttonCount += 60;

            if (GUI.Button(new Rect(10, buttonCount, buttonWidth, 50), "Remove Model IxmeVio"))
            {
                var helper = new VrMeetingWebServiceHelper();
                var input = new UpdateOrRemoveContentRoomModelInput();
                input.roomId = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.roomId;
                input.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
                input.id = model_ixmevio_Id;
                input.data = modelState_ixmevio.ToJsonString();
                helper.RemoveContentRoomMultipleModelDataRequest(input, OnSuccess, OnError);
            }
            buttonCount += 60;
            // The button is drawn whatever idToRemove holds, since idToRemove is checked second; a
            // click while idToRemove is 0 sends nothing.
            if (GUI.Button(new Rect(10, buttonCount, buttonWidth, 50), "Force Remove models") && idToRemove != 0)
            {
                ForceRemoveModel(idToRemove);
            }
            buttonCount += 60;
            if (GUI.Button(new Rect(10, buttonCount, buttonWidth, 50), "Update Model Duck"))
            {
                // The replacement state copies the duck's owner, folder, bundle object id and
                // original flag, and sets a fixed vector (5, 10, 15), the identity rotation and a
                // uniform 0.5 vector. It is sent under the saved duck id.
                var newModelState = new VRMeeting3DModelState(modelState_duck.OwnerId, "HHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHHH", modelState_duck.AssetBundleFileFolder,
                                                              modelState_duck.ObjectIdInBundle, modelState_duck.IsOriginalModel, true, new Vector3(5, 10, 15), Quaternion.identity, Vector3.one * 0.5f, null);
                var helper = new VrMeetingWebServiceHelper();
                var input = new UpdateOrRemoveContentRoomModelInput();
                input.roomId = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.roomId;
                input.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
                input.id = model_duck_Id;
                input.data = newModelState.ToJsonString();
                helper.UpdateContentRoomMultipleModelDataRequest(input, OnSuccess, OnError);
            }
        }

        /// <summary>
        /// Sends only the room id, token and model id, with no model data, so it can drop entries
        /// whose data is empty.
        /// </summary>
        private void ForceRemoveModel(long id)
        {
            var helper = new VrMeetingWebServiceHelper();
            var input = new UpdateOrRemoveContentRoomModelInput();
            input.roomId = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.roomId;
            input.token = VRMeetingDataManager.instance.SessionData.CurrentFileRoomData.token;
            input.id = id;
            helper.ForceRemoveContentRoomMultipleModelDataRequest(input, OnSuccess, OnError);
        }
    }
}
