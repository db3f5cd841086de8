// Stand-in for one hit received by the telemetry services (Google Analytics hit / BI data point): its kind and fields.
using System.Collections.Generic;

namespace TelemetryCollector
{
    public class TelemetryRecord
    {
        public readonly string Kind;
        public readonly Dictionary<string, string> Fields;

        public TelemetryRecord(string kind, Dictionary<string, string> fields)
        {
            Kind = kind;
            Fields = fields;
        }
    }
}
