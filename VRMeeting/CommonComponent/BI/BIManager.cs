/*
 * Buffers BI data points in memory and sends them through the telemetry collector. Log hands out a
 * new handle to an open field dictionary, and AddDataString fills it in. SendAndFree moves the
 * point to a waiting queue, which is flushed at once if an app id is set. Init sets the app id and
 * flushes everything queued before it.
 */
using System;
using System.Collections.Generic;
using TelemetryCollector;
using UnityEngine;

namespace CommonComponent.BI
{
    /// <summary>
    /// Base of the BI data points: a data point is opened with Log(category), filled with AddDataString and sent with
    /// SendAndFree. Points sent before Init are kept and delivered once the BI service is initialized.
    /// </summary>
    public class BIManager : MonoBehaviour
    {
        private readonly Dictionary<IntPtr, Dictionary<string, string>> openLogs = new Dictionary<IntPtr, Dictionary<string, string>>();
        private readonly List<TelemetryRecord> waitingLogs = new List<TelemetryRecord>();
        private long lastHandle;
        private string biAppId;

        protected bool Init(string appId, string dataPath)
        {
            // A failed Init leaves biAppId unset, so sent points keep queueing.
            if (string.IsNullOrEmpty(appId))
            {
                Debug.LogError("[BIManager][Init] No app id.");
                return false;
            }
            biAppId = appId;
            FlushAll();
            return true;
        }

        protected IntPtr Log(string category)
        {
            // Handles come from a counter starting at 1 and wrapped as IntPtr. They are not real
            // pointers, and 0 never names a log.
            var log = new IntPtr(++lastHandle);
            openLogs[log] = new Dictionary<string, string> { { "category", category } };
            return log;
        }

        protected void AddDataString(IntPtr log, string key, string value)
        {
            Dictionary<string, string> fields;
            // Unknown or already-sent handles are silently ignored.
            if (openLogs.TryGetValue(log, out fields))
            {
                fields[key] = value;
            }
        }

        protected void SendAndFree(IntPtr log)
        {
            Dictionary<string, string> fields;
            if (!openLogs.TryGetValue(log, out fields))
            {
                return;
            }
            // Removed first, so the handle becomes invalid and a second SendAndFree does nothing.
            openLogs.Remove(log);
            waitingLogs.Add(new TelemetryRecord("bi", fields));
            if (biAppId != null)
            {
                FlushAll();
            }
        }

        protected void FlushAll()
        {
            if (biAppId == null)
            {
                return;
            }
            foreach (var record in waitingLogs)
            {
                // The app id is added at flush time, so points queued before Init still receive
                // it.
                record.Fields["app_id"] = biAppId;
                Collector.Send(record);
            }
            waitingLogs.Clear();
        }
    }
}
