/*
 * Read-only telemetry payload recording one calibration action as a string.
 */
using UnityEngine;

namespace VRMeeting.Events.TelemetryEvents
{
    public class TelemetryCalibrateEvent
    {
        /// <summary>
        /// Const strings for the known actions; the constructor accepts any string, so these are
        /// conventions and are not enforced.
        /// </summary>
        public const string calibrationActionCancel = "Cancel";
        public const string calibrationActionSaveStand = "Save stand data";
        public const string calibrationActionSaveSit = "Save sit data";
        public const string calibrationActionSkip = "Skip";

        public readonly string calibrationAction;
        public TelemetryCalibrateEvent(string calibrationAction)
        {
            this.calibrationAction = calibrationAction;
        }
    }
}
