/*
 * Keeps a per-room, per-user countdown of sharing seconds in one lazily created component that
 * survives scene loads. Remaining seconds live in a dictionary keyed by room and user, and a key
 * that is not there reads as the full allowance. Starting the countdown for the current user
 * selects one key. Update subtracts frame time from that key, and at zero it stops counting and
 * raises ReachLimited. Stopping only deselects the key, so the time left is kept and counting
 * resumes from it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VRMeeting.PDS.UI
{
    /// <summary>
    /// The sharing quota of an XR Suite user: in each room he may publish/cast a window for a limited time. The time
    /// counts down while he shares; when it is used up the sharers are told (ReachLimited) and the share buttons lock.
    /// </summary>
    public class CastDataLimited : MonoBehaviour
    {
        /// <summary>The sharing time an XR Suite user has in one room (seconds).</summary>
        public const int LimitedSecsPerRoom = 30 * 60;

        private static CastDataLimited instance;

        public static CastDataLimited Instance
        {
            get
            {
                // Built on first access on a new GameObject that is kept across scene loads; every
                // later access returns that same component.
                if (instance == null)
                {
                    GameObject go = new GameObject("CastDataLimited");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<CastDataLimited>();
                }
                return instance;
            }
        }

        public event EventHandler ReachLimited;

        // Remaining seconds by room and Viveport id.
        private readonly Dictionary<string, float> remainingSecs = new Dictionary<string, float>();
        /// <summary>
        /// Only this key is decremented, so just one countdown runs at a time; null means none is
        /// running.
        /// </summary>
        private string countingKey;

        public int GetLimitedSecsByRoomAndId(string roomId, string viveportId)
        {
            // Rounded up: 0.2 seconds left reads as 1, and a pair that was never counted reads as
            // the whole allowance.
            return Mathf.CeilToInt(GetRemaining(Key(roomId, viveportId)));
        }

        /// <summary>
        /// True when the user's time in this room is used up; otherwise his time starts counting down and onReach
        /// is called when it is.
        /// </summary>
        public bool CheckReachDataLimitedAndStartCountDown(EventHandler onReach)
        {
            string key = CurrentKey();
            if (GetRemaining(key) <= 0f)
            {
                return true;
            }
            // Removing before adding means a restart with the same handler doesn't subscribe it
            // twice.
            ReachLimited -= onReach;
            ReachLimited += onReach;
            countingKey = key;
            return false;
        }

        public void StopCountDown(EventHandler onReach)
        {
            ReachLimited -= onReach;
            countingKey = null;
        }

        public bool IsReachLimited()
        {
            return GetRemaining(CurrentKey()) <= 0f;
        }

        private void Update()
        {
            if (countingKey == null)
            {
                return;
            }
            float remaining = GetRemaining(countingKey) - Time.deltaTime;
            // The stored value is clamped at zero, but the unclamped one decides the end: with
            // 0.01 left and a 0.016 s frame, 0 is stored and the event is raised.
            remainingSecs[countingKey] = Mathf.Max(0f, remaining);
            if (remaining <= 0f)
            {
                Debug.Log("[CastDataLimited] Sharing time used up: " + countingKey);
                // Cleared first so later frames stop counting; handlers stay subscribed until
                // StopCountDown removes them.
                countingKey = null;
                if (ReachLimited != null)
                {
                    ReachLimited(this, EventArgs.Empty);
                }
            }
        }

        private float GetRemaining(string key)
        {
            float remaining;
            return remainingSecs.TryGetValue(key, out remaining) ? remaining : LimitedSecsPerRoom;
        }

        private static string CurrentKey()
        {
            return Key(VRMeetingDataManager.instance.SessionData.CurrentMeetingRoomData.RoomId,
                VRMeetingDataManager.instance.UsersData.Me.Profile.ViveportId);
        }

        private static string Key(string roomId, string viveportId)
        {
            return roomId + "/" + viveportId;
        }
    }
}
