/*
 * Tracks which named spot the user's head is near in the current scene and fires a telemetry event
 * when the user walks into a new spot. Each frame, UpdateSpotName saves the previous spot and then
 * picks the first spot transform within 2 units of the head camera, or "NotInSpot" if none is that
 * close. UpdateCheckingTelemetry then compares the old and new spot, so it must run after
 * UpdateSpotName. The static CurrentSceneName and CurrentSpotName expose the result to other code
 * and are cleared on disable.
 */
using CommonComponent;
using UnityEngine;
using VRMeeting.Events.TelemetryEvents;

namespace VRMeeting.SceneInfo
{
    public class SceneInfoDevice : MonoBehaviour
    {
        [SerializeField]
        private string sceneName;

        [SerializeField]
        private string spotName;

        [SerializeField]
        private Transform[] spotList;

        private string prevSpotName;

        public static string CurrentSpotName = "";

        public static string CurrentSceneName = "";

        private void OnEnable()
        {
            CurrentSceneName = sceneName;
        }

        private void OnDisable()
        {
            CurrentSpotName = "";
            CurrentSceneName = "";
        }

        // Update is called once per frame
        void Update()
        {
            UpdateSpotName();
            UpdateCheckingTelemetry();
        }

        private void UpdateSpotName()
        {
            // Saved before the scan so that UpdateCheckingTelemetry can see a change within this
            // same frame.
            prevSpotName = spotName;
            for (int index = 0; index < spotList.Length; index++)
            {
                // The first match in list order wins. For example, with the head 1.5 from spot A
                // and 0.5 from spot B, A is chosen if it comes first in spotList.
                if (Vector3.Distance(spotList[index].transform.position, VRSystem.instance.HmdManager.CameraHeadObj.transform.position) < 2f)
                {
                    spotName = spotList[index].gameObject.name;
                    CurrentSpotName = spotName;
                    return;
                }
            }
            spotName = "NotInSpot";
            CurrentSpotName = "NotInSpot";
        }

        private void UpdateCheckingTelemetry()
        {
            // Sends only when the spot changes into a real spot, so staying in a spot sends once
            // and leaving to "NotInSpot" sends nothing.
            if (prevSpotName != spotName && spotName != "NotInSpot" && !string.IsNullOrEmpty(spotName))
            {
                Debug.Log("[SceneInfoDevice::SendTelemetry] Send telemetry of entering " + spotName +" - "+sceneName );
                EventBus.TriggerEvent(new TelemetryTeleportToSpotEvent(spotName, sceneName));
            }
        }
    }
}
