// Stand-in for the telemetry services' collecting end (Google Analytics collector, BI data-point service): a plain
// in-process collector that keeps every record it is sent, in arrival order.
using System.Collections.Generic;

namespace TelemetryCollector
{
    public static class Collector
    {
        static readonly List<TelemetryRecord> records = new List<TelemetryRecord>();

        public static void Send(TelemetryRecord record)
        {
            lock (records)
            {
                records.Add(record);
            }
        }

        /// <summary>A copy of all records received so far.</summary>
        public static List<TelemetryRecord> Received()
        {
            lock (records)
            {
                return new List<TelemetryRecord>(records);
            }
        }
    }
}
