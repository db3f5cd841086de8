/*
 * Read-only telemetry payload recording how room info was entered, as one nested enum value.
 */
using UnityEngine;

namespace VRMeeting.Events.TelemetryEvents
{
    public class TelemetryInputRoomInfoMethodEvent
    {
        /// <summary>
        /// Unknown is last, not first, so the default enum value is Keyboard.
        /// </summary>
        public enum InputRoomInfoMethod
        {
            Keyboard,
            QRCode,
            DirectLink,
            Agenda,
            Unknown
        }

        public readonly InputRoomInfoMethod method;
        public TelemetryInputRoomInfoMethodEvent(InputRoomInfoMethod method)
        {
            this.method = method;
        }
    }
}
