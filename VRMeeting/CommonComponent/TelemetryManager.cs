/*
 * Lets subclasses send telemetry hits. InitTelemetry must run first to load the installation id.
 * After that, each Send method builds a field dictionary stamped with that id and the current app
 * name and version, adds its own fields, and passes it with a kind string to Collector.Send.
 * Without the id, a hit is dropped with a warning, so calls made before initialization are lost
 * rather than queued.
 */
using System;
using System.Collections.Generic;
using TelemetryCollector;
using UnityEngine;

namespace CommonComponent
{
    /// <summary>
    /// Base of the app's telemetry: turns events, timings and pages into hits for the analytics collector.
    /// </summary>
    public class TelemetryManager : MonoBehaviour
    {
        private const string clientIdKey = "TelemetryClientId";

        private string clientId;
        private string telemetryAppName = "";
        private string telemetryAppVersion = "";

        /// <summary>
        /// Loads (or creates and keeps) the id of this installation.
        /// </summary>
        protected void InitTelemetry()
        {
            // Kept in PlayerPrefs, so the same id is reused across runs until the prefs are
            // cleared; an empty stored value counts as missing.
            clientId = PlayerPrefs.GetString(clientIdKey);
            if (string.IsNullOrEmpty(clientId))
            {
                clientId = Guid.NewGuid().ToString();
                PlayerPrefs.SetString(clientIdKey, clientId);
                // Saved at once, so an exit that skips Unity's own save on quit does not lose the
                // new id.
                PlayerPrefs.Save();
            }
        }

        protected void SetAppName(string name)
        {
            telemetryAppName = name;
        }

        protected void SetAppVersion(string version)
        {
            telemetryAppVersion = version;
        }

        protected void SendCustomEvent(string action, string label, long value, string category)
        {
            // For example, SendCustomEvent("join", "room", 1, "meeting") sends kind "event" with
            // ec=meeting, ea=join, el=room and ev="1", plus cid, an and av.
            var fields = NewHit();
            fields["ec"] = category;
            fields["ea"] = action;
            fields["el"] = label;
            fields["ev"] = value.ToString();
            Send("event", fields);
        }

        protected void SendTiming(string category, long intervalMilliseconds, string variable, string label)
        {
            var fields = NewHit();
            fields["utc"] = category;
            fields["utv"] = variable;
            fields["utt"] = intervalMilliseconds.ToString();
            fields["utl"] = label;
            Send("timing", fields);
        }

        protected void SendPage(string page)
        {
            var fields = NewHit();
            fields["dp"] = page;
            Send("pageview", fields);
        }

        private Dictionary<string, string> NewHit()
        {
            // Name and version are read at call time, so a SetAppName after a hit only changes
            // later hits; both are empty until set.
            return new Dictionary<string, string>
            {
                { "cid", clientId },
                { "an", telemetryAppName },
                { "av", telemetryAppVersion },
            };
        }

        private void Send(string kind, Dictionary<string, string> fields)
        {
            if (string.IsNullOrEmpty(clientId))
            {
                Debug.LogWarning("[TelemetryManager] Telemetry is not initialized, drop " + kind);
                return;
            }
            Collector.Send(new TelemetryRecord(kind, fields));
        }
    }
}
