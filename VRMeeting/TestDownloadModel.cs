/*
 * Test harness with one on-screen button per configured model item. Each click runs a coroutine
 * that places a loading menu below the item's location and raises an open-file event. After a
 * short wait it raises a multiplayer play event under a fixed owner id, which Start also registers
 * as the debug local player. In-room error handling runs only while this component is enabled.
 */
using CommonComponent;
using System.Collections;
using UnityEngine;
using VRMeeting;
using VRMeeting.Events;
using VRMeeting.Events.Gizmo3D;
using VRMeeting.Events.UI;
using VRMeeting.Events.Multiplayer;

public class TestDownloadModel : MonoBehaviour
{
    /// <summary>
    /// One model to test, edited in the Inspector, with its location giving both where it is shown
    /// and which way it faces.
    /// </summary>
    [System.Serializable]
    public class ModelItem
    {
        public string fileId = string.Empty;
        public string url = string.Empty;
        public bool isOriginalModel = true;
        public Transform location;
        /// <summary>
        /// Kept out of serialization, so it starts false on every run.
        /// </summary>
        [System.NonSerialized]
        public bool isLoaded;
    }

    [SerializeField]
    private ModelItem[] modelItems = new ModelItem[0];

    private const string ownerId = "0bb7a5a7-934a-47c9-8959-ce5624a41565";

    // Start is called before the first frame update
    void Start()
    {
        // Registers the same owner id that the play events carry as the debug local player.
        VRMeeting.Menu.ModelViewingDevice.SetDebugLocalPlayerID(ownerId);
        VRMeeting.Menu.ModelViewingDevice.SetDebugLocalPlayerName("Test User");
    }

    private void OnEnable()
    {
        VRMeeting.VRMeetingErrorHandlingManager.instance.StartInRoomErrorHandling();
    }

    private void OnDisable()
    {
        VRMeeting.VRMeetingErrorHandlingManager.instance.StopInRoomErrorHandling();
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Counter handed to each play event. It is increased before use, so the first download sends
    /// 1.
    /// </summary>
    private int id;

    private IEnumerator DownloadModel(ModelItem item)
    {
        GameObject modelLoadingMenu = Instantiate(VRMeeting.VRMeetingPrefabManager.instance.CommonPrefab.TBDPrefabsCategory.modelLoadingMenuPrefab);
        if (null != modelLoadingMenu)
        {
            // The menu's floor sits one menu height below the target, so a location at y = 2 with
            // a height of 0.5 gives a floor at y = 1.5.
            modelLoadingMenu.GetComponent<VRMeeting.Menu.ModelLoadingBoardMenuController>().SetFloorPosition(new Vector3(item.location.position.x, item.location.position.y - VRMeeting.Menu.ModelLoadingBoardMenuView.MenuHeight, item.location.position.z));
        }

        EventBus.TriggerEvent(new VRMeeting.Events.UI.Open3DModelFileEvent(item.fileId, "YOUR_FOLDER_PASSWORD", null, item.location.position, modelLoadingMenu));

        // The play event is raised only after this pause, so the open event always goes out 1.5
        // seconds earlier.
        yield return new WaitForSeconds(1.5f);

        var fileId = item.fileId;
        // The check ignores case, so both "Car.AB" and "car.ab" have their suffix stripped. Only
        // the local copy changes and item.fileId stays as it was.
        if (fileId.ToLower().EndsWith(".ab"))
        {
            VRMeeting.Menu.ModelViewingDevice.RemoveAssetbundlePlatformSuffix(ref fileId);
        }

        id++;
        EventBus.TriggerEvent(new VRMeetingMultiplayerPlay3DModelEvent(ownerId, fileId, "YOUR_FOLDER_PASSWORD", string.Empty, item.isOriginalModel, false, item.location.position, item.location.rotation, Vector3.one, null, null, item.url, string.Empty, true, id));

        item.isLoaded = true;
        yield return null;
    }

    private void OnGUI()
    {
        for (int i = 0; i < modelItems.Length; i++)
        {
            var item = modelItems[i];
            var info = "Download " + item.fileId;
            // Buttons are stacked 80 pixels apart, so the third item (i = 2) is drawn at y = 170.
            if (GUI.Button(new Rect(10, 10 + 80 * i, 300, 50), info))
            {
                // Every click starts a new coroutine, so clicking twice runs two downloads with
                // different ids.
                StartCoroutine(DownloadModel(item));
            }
        }

        GUI.Button(new Rect(350, 10, 300, 50), "Dump Status");

        if (GUI.Button(new Rect(350, 170, 300, 50), "Stop All My Sharing"))
        {
            EventBus.TriggerEvent(new VRMeeting.Events.StopAllMySharingEvent());
        }
    }
}
