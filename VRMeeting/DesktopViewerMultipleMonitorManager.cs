/*
 * Shows a desktop viewer screen for whoever presents, driven by multiplayer share and unshare
 * events. SharedDesktopViewer only sends a message; presenterId and isPresenterMe are set only in
 * OnDesktopSharedEvent, which spawns the presenter's or the viewers' prefab. The unshare event
 * destroys that screen and clears the state, and the presenter raises the share event again
 * whenever another player joins.
 */
using UnityEngine;
using Google.Protobuf;
using CommonComponent;
using Photon.Pun;
using Photon.Realtime;

using VRMeeting.Events.Multiplayer;
// using VRMeeting.Events.Multiplayer.MessageContent;
// using VRMeeting.Events.Multiplayer.MessageContent.Proto;
using VRMeeting.Multiplayer;
using VRMeeting;


public class DesktopViewerMultipleMonitorManager : MonoBehaviour
{
    /// <summary>
    /// Backing field of instance, filled on the first lookup.
    /// </summary>
    public static DesktopViewerMultipleMonitorManager desktopViewerDisplayScreenManager;

    /// <summary>
    /// Singleton instance.
    /// </summary>
    public static DesktopViewerMultipleMonitorManager instance
    {
        // Searches the scene only while the cache is empty or its object destroyed (Unity's null
        // check); if none is found it logs an error and returns null.
        get
        {
            if (!desktopViewerDisplayScreenManager)
            {
                desktopViewerDisplayScreenManager = FindObjectOfType(typeof(DesktopViewerMultipleMonitorManager)) as DesktopViewerMultipleMonitorManager;

                if (!desktopViewerDisplayScreenManager)
                {
                    Debug.LogError("There need to be one active DesktopViewerMultipleMonitorManager script on a GameObject in your scene.");
                }
            }

            return desktopViewerDisplayScreenManager;
        }
    }

    [SerializeField]
    private GameObject presenterDisplayScreenPrefab;
    /// <summary>
    /// Serialized, so a screen assigned in the inspector counts as already created and is not
    /// spawned again.
    /// </summary>
    [SerializeField]
    private GameObject presenterDisplayScreenObj;

    [SerializeField]
    private GameObject otherDisplayScreenPrefab;
    [SerializeField]
    private GameObject otherDisplayScreenObj;

    /// <summary>
    /// Empty means nobody presents; IsSharing and SharedDesktopViewer rely on that.
    /// </summary>
    public string presenterId = string.Empty;

    private bool isPresenterMe = false;
    public bool IsPresenterMe
    {
        get { return isPresenterMe; }
    }

    public string PresenterId
    {
        get { return presenterId; }
    }

    private void Start()
    {
        // Subscriptions made here are removed in OnDestroy; the two lists must stay matched so no
        // event reaches a destroyed object.
        EventBus.StartListeningEvent<VRMeetingMultiplayerDesktopViewerShareEvent>(OnDesktopSharedEvent);
        EventBus.StartListeningEvent<OtherPlayerJoinedRoomEvent>(OnOtherPlayerJoinRoom);
        EventBus.StartListeningEvent<VRMeetingMultiplayerDesktopViewerUnShareEvent>(OnDesktopViewerUnshared);
    }
    private void OnDestroy()
    {
        EventBus.StopListeningEvent<VRMeetingMultiplayerDesktopViewerShareEvent>(OnDesktopSharedEvent);
        EventBus.StopListeningEvent<OtherPlayerJoinedRoomEvent>(OnOtherPlayerJoinRoom);
        EventBus.StopListeningEvent<VRMeetingMultiplayerDesktopViewerUnShareEvent>(OnDesktopViewerUnshared);
    }
    private void OnDisable()
    {
        // Disabling a presenter's manager sends the unshare message; for a viewer it does nothing.
        UnShareDesktopViewer();
    }
    private void OnDesktopSharedEvent(VRMeetingMultiplayerDesktopViewerShareEvent theEvent)
    {
        isPresenterMe = false;
        presenterId = theEvent.senderPlayerId;
        // The sender is compared with the local profile id to choose which prefab this client
        // shows.
        if (theEvent.senderPlayerId == VRMeetingDataManager.instance.UsersData.Me.Profile.Id)
        {
            isPresenterMe = true;
        }
        if (this.isPresenterMe)
        {
            SelfSharedDesktopViewer();
        }
        else
        {
            OtherSharedDesktopViewer();
        }
    }

    private void OnOtherPlayerJoinRoom(OtherPlayerJoinedRoomEvent theEvent)
    {
        //重連後需再送出訊息
        if (IsPresenterMe)
        {
            // Raised again with this player's own id; locally OnDesktopSharedEvent then finds the
            // screen already built and makes nothing new.
            EventBus.TriggerEvent(new VRMeetingMultiplayerDesktopViewerShareEvent(PresenterId));
        }
    }

    private void OnDesktopViewerUnshared(VRMeetingMultiplayerDesktopViewerUnShareEvent theEvent)
    {
        // Checked before the state is cleared below; reversing the order would always take the
        // viewer branch.
        if (IsPresenterMe)
        {
            if (presenterDisplayScreenObj != null)
            {
                Destroy(presenterDisplayScreenObj);
            }
        }
        else
        {
            if (otherDisplayScreenObj != null)
            {
                Destroy(otherDisplayScreenObj);
            }
        }
        presenterId = string.Empty;
        isPresenterMe = false;
    }

    private void SelfSharedDesktopViewer()
    {
        // Created once, so later share events while the screen exists change nothing; both prefabs
        // use the same fixed world pose.
        if (presenterDisplayScreenObj == null)
        {
            presenterDisplayScreenObj = Instantiate(presenterDisplayScreenPrefab);
            presenterDisplayScreenObj.transform.position = new Vector3(6.400927f, 4.298998f, -8.162992f);
            presenterDisplayScreenObj.transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);
            presenterDisplayScreenObj.transform.rotation = Quaternion.Euler(0f, -37.999f, 0.008f);
        }
    }
    private void OtherSharedDesktopViewer()
    {
        if (otherDisplayScreenObj == null)
        {
            otherDisplayScreenObj = Instantiate(otherDisplayScreenPrefab);
            otherDisplayScreenObj.transform.position = new Vector3(6.400927f, 4.298998f, -8.162992f);
            otherDisplayScreenObj.transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);
            otherDisplayScreenObj.transform.rotation = Quaternion.Euler(0f, -37.999f, 0.008f);
        }
    }

    public bool IsSharing()
    {
        return !string.IsNullOrEmpty(presenterId);
    }
    /// <summary>
    /// Sends only while no one presents, so a second player cannot take over; the state changes
    /// when the share event arrives, not here.
    /// </summary>
    public void SharedDesktopViewer()
    {
        //To Trigger OnDesktopSharedEvent for local and remote player.
        if (string.IsNullOrEmpty(presenterId))
        {
            VRMeetingMultiplayerManager.instance.SendShareDesktopViewerMessage();
        }
    }

    public void UnShareDesktopViewer()
    {
        // Only the presenter can end the share.
        if (IsPresenterMe)
        {
            VRMeetingMultiplayerManager.instance.SendUnShareDesktopViewerMessage();
        }
    }
}
