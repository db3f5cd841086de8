/*
 * Keeps the last response time reported for each area key and picks the area with the smallest
 * time.
 */
using System.Collections.Generic;
using UnityEngine;

namespace VRMeeting
{
    /// <summary>
    /// The app's web request manager: also keeps how fast each meeting area's server answered (health/checkspeed)
    /// so downloads can go to the fastest area.
    /// </summary>
    public class VRMeetingWebRequestManager : WebRequestManager
    {
        private readonly Dictionary<string, float> responseTimeByArea = new Dictionary<string, float>();

        public void AddSpeedData(string areaKey, float responseTime)
        {
            Debug.Log("[VRMeetingWebRequestManager][AddSpeedData] area : " + areaKey + ", response time : " + responseTime);
            // A later report for the same area replaces the earlier time rather than being
            // averaged with it.
            responseTimeByArea[areaKey] = responseTime;
        }

        public string GetFastAreaKey()
        {
            // Scans every entry for the strictly smallest time: {"a": 0.3, "b": 0.1} gives "b". No
            // entries gives string.Empty, and on a tie the entry enumerated first is kept.
            string fastest = string.Empty;
            float best = float.MaxValue;
            foreach (KeyValuePair<string, float> pair in responseTimeByArea)
            {
                if (pair.Value < best)
                {
                    best = pair.Value;
                    fastest = pair.Key;
                }
            }
            return fastest;
        }
    }
}
