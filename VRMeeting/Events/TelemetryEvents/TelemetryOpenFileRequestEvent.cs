/*
 * Read-only telemetry payload with an optional message and file type, built through four
 * constructors that cover every combination of the two.
 */
using UnityEngine;
using VRMeeting.Events.UI;

namespace VRMeeting.Events.TelemetryEvents
{
    public class TelemetryOpenFileRequestEvent
    {
        public readonly string msg;
        public readonly FileType fileType;

        /// <summary>
        /// Missing parts fall back to null for msg and FileType.Unknown for fileType in every
        /// overload.
        /// </summary>
        public TelemetryOpenFileRequestEvent()
        {
            msg = null;
            fileType = FileType.Unknown;
        }

        public TelemetryOpenFileRequestEvent(string msg)
        {
            this.msg = msg;
            fileType = FileType.Unknown;
        }

        public TelemetryOpenFileRequestEvent(FileType fileType)
        {
            msg = null;
            this.fileType = fileType;
        }

        public TelemetryOpenFileRequestEvent(string msg, FileType fileType) 
        {
            this.msg = msg;
            this.fileType = fileType;
        }
    }
}
