/*
 * Read-only telemetry payload recording a host control action string and an optional option
 * string, with const strings listing the known actions and options.
 */
using UnityEngine;

namespace VRMeeting.Events.TelemetryEvents
{
    public class TelemetryHostControlEvent
    {
        /// <summary>
        /// Action names; the constructor takes any string, so these are the expected values, not a
        /// checked set.
        /// </summary>
        public const string MuteRoom = "Mute room";
        public const string DisableTeleport = "Disable teleport";
        public const string LockToSeat = "Lock to seat";
        public const string DisableShare = "Disable share";
        public const string LockCamera = "Lock camera";
        public const string LockLaserPointer = "Lock laser pointer";
        public const string LockPen = "Lock pen";
        public const string LockTeamNote = "Lock team note";
        public const string LockEmoji = "Lock emoji";
        public const string MeetingMinutes = "Meeting minutes";
        public const string CleanRoom = "Clean room";
        public const string ShareTable = "Share table";
        public const string LockAll = "Lock all";

        /// <summary>
        /// Meeting minutes option values, stored as decimal digit strings rather than ints.
        /// </summary>
        public const string MeetingMinutesOption_30 = "30";
        public const string MeetingMinutesOption_45 = "45";
        public const string MeetingMinutesOption_60 = "60";
        public const string MeetingMinutesOption_120 = "120";
        public const string MeetingMinutesOption_240 = "240";
        public const string MeetingMinutesOption_360 = "360";

        /// <summary>
        /// Share table option labels, kept as strings like the other options.
        /// </summary>
        public const string ShareTableOption_S = "S";
        public const string ShareTableOption_M = "M";
        public const string ShareTableOption_L = "L";
        public const string ShareTableOption_Aud = "Aud";

        public readonly string hostControlAction;
        public readonly string hostControlActionOption;
        /// <summary>
        /// The option defaults to an empty string, not null, so actions without an option still
        /// produce a non-null field.
        /// </summary>
        public TelemetryHostControlEvent(string hostControlAction, string hostControlActionOption="")
        {
            this.hostControlAction = hostControlAction;
            this.hostControlActionOption = hostControlActionOption;
        }
    }
}
