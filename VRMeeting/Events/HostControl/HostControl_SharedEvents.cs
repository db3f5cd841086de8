/*
 * Host-control messages built as plain classes: the type names the request, and any fields are
 * copied from constructor arguments and kept readonly. Parameterless classes such as the assign,
 * unassign, close-menu, telemetry and status-request events carry nothing, so the type alone is
 * the message. The BeRequestedTo family carries one flag per feature. The UiTrigger family carries
 * the same kind of flag for the whole room, for all users or for one player. The group-teleport
 * classes carry a target region with pose or spot data. Only the teleport-lock sender field stays
 * writable after construction.
 */
using VRMeeting.GroupTeleport;
using VRMeeting.HostControl;
using VRMeeting.PDS.UI.Panel.HostControl;

namespace VRMeeting.Events.HostControl
{
    public class HostControlBeAssignedAsHostEvent
    {
        public HostControlBeAssignedAsHostEvent() { }
    }

    public class HostControlBeRequestedToGroupTeleportEvent
    {
        /// <summary>
        /// The pose travels as six separate floats rather than vector types; the constructor takes
        /// position X, Y, Z and then rotation X, Y, Z, so callers must pass their arguments in
        /// exactly that order.
        /// </summary>
        public readonly float posX;
        public readonly float posY;
        public readonly float posZ;
        public readonly float rotX;
        public readonly float rotY;
        public readonly float rotZ;
        public readonly string regionName;

        public HostControlBeRequestedToGroupTeleportEvent(
            float inPosX, float inPosY, float inPosZ,
            float inRotX, float inRotY, float inRotZ,
            string inRegionName)
        {
            posX = inPosX;
            posY = inPosY;
            posZ = inPosZ;
            rotX = inRotX;
            rotY = inRotY;
            rotZ = inRotZ;
            regionName = inRegionName;
        }
    }

    /// <summary>
    /// Each BeRequestedToLock class below holds only isLock, and they differ only in type, so the
    /// feature is told apart by the class alone.
    /// </summary>
    public class HostControlBeRequestedToLock3dDrawingEvent
    {
        public readonly bool isLock;

        public HostControlBeRequestedToLock3dDrawingEvent(bool inIsLock)
        {
            isLock = inIsLock;
        }
    }

    public class HostControlBeRequestedToLockEmojiEvent
    {
        public readonly bool isLock;

        public HostControlBeRequestedToLockEmojiEvent(bool inIsLock)
        {
            isLock = inIsLock;
        }
    }

    public class HostControlBeRequestedToLockLaserEvent
    {
        public readonly bool isLock;

        public HostControlBeRequestedToLockLaserEvent(bool inIsLock)
        {
            isLock = inIsLock;
        }
    }

    public class HostControlBeRequestedToLockShareEvent
    {
        public readonly bool isLock;

        public HostControlBeRequestedToLockShareEvent(bool inIsLock)
        {
            isLock = inIsLock;
        }
    }

    public class HostControlBeRequestedToLockSnapshotEvent
    {
        public readonly bool isLock;

        public HostControlBeRequestedToLockSnapshotEvent(bool inIsLock)
        {
            isLock = inIsLock;
        }
    }

    public class HostControlBeRequestedToLockTeamNoteEvent
    {
        public readonly bool isLock;

        public HostControlBeRequestedToLockTeamNoteEvent(bool inIsLock)
        {
            isLock = inIsLock;
        }
    }

    /// <summary>
    /// Unlike its siblings, this event also carries a sender, which is public and not readonly, so
    /// any holder can overwrite it after the event is built.
    /// </summary>
    public class HostControlBeRequestedToLockTeleportEvent
    {
        public readonly bool isLock;
        public string sender = "";
        
        /// <summary>
        /// Leaving out sender gives an empty string; an explicit argument, null included, replaces
        /// the field initializer's value because the constructor body runs after the initializer.
        /// </summary>
        public HostControlBeRequestedToLockTeleportEvent(bool inIsLock, string sender = "")
        {
            isLock = inIsLock;
            this.sender = sender;
        }
    }

    public class HostControlBeRequestedToLockToSeatEvent
    {
        public readonly bool isLock;

        public HostControlBeRequestedToLockToSeatEvent(bool inIsLock)
        {
            isLock = inIsLock;
        }
    }

    public class HostControlBeRequestedToLockToSpecificSeatEvent
    {
        public readonly bool isLock;
        /// <summary>
        /// tableIndex and seatIndex are stored exactly as given with no range check, so negative or
        /// out-of-range values reach whoever reads the event.
        /// </summary>
        public readonly int tableIndex;
        public readonly int seatIndex;

        public HostControlBeRequestedToLockToSpecificSeatEvent(
            bool inIsLock, int inTableIndex, int inSeatIndex)
        {
            isLock = inIsLock;
            tableIndex = inTableIndex;
            seatIndex = inSeatIndex;
        }
    }

    /// <summary>
    /// Only isMute is carried; there is no player field, so the event names no individual target.
    /// </summary>
    public class HostControlBeRequestedToMuteEvent
    {
        public readonly bool isMute;

        public HostControlBeRequestedToMuteEvent(bool inIsMute)
        {
            isMute = inIsMute;
        }
    }

    public class HostControlBeUnAssignedHostEvent
    {
        public HostControlBeUnAssignedHostEvent() { }
    }

    public class HostControlRequestCloseHostControlMenuEvent
    {
        public HostControlRequestCloseHostControlMenuEvent() { }
    }

    /// <summary>
    /// The region data arrives through a pair of types: this request carries nothing, and the
    /// Retrieve event further down carries the regions data.
    /// </summary>
    public class HostControlRequestGroupTeleportRegionDataEvent
    {
        public HostControlRequestGroupTeleportRegionDataEvent() { }
    }

    public class HostControlRequestGroupTeleportToSpecificRegionEvent
    {
        /// <summary>
        /// These fields use PascalCase, RegionName and SpecifySpotData, unlike the camelCase
        /// regionName on the BeRequestedToGroupTeleport event, so code reading either event must
        /// use the exact spelling.
        /// </summary>
        public readonly string RegionName;
        public readonly GroupTeleportSpecifySpotData SpecifySpotData;

        public HostControlRequestGroupTeleportToSpecificRegionEvent(
            string regionName, GroupTeleportSpecifySpotData specifySpotData)
        {
            RegionName = regionName;
            SpecifySpotData = specifySpotData;
        }
    }

    public class HostControlRequestToSetHostControlGenieBtnStatusEvent
    {
        public readonly bool enable;

        public HostControlRequestToSetHostControlGenieBtnStatusEvent(bool inEnable)
        {
            enable = inEnable;
        }
    }

    public class HostControlRequestUiShowLoadingEvent
    {
        public readonly bool show;
        public readonly HostControlCommand command;

        /// <summary>
        /// command defaults to HostControlCommand.None, so a caller that only shows or hides the
        /// loading state does not have to name a command.
        /// </summary>
        public HostControlRequestUiShowLoadingEvent(bool inShow, HostControlCommand inCommand = HostControlCommand.None)
        {
            show = inShow;
            command = inCommand;
        }
    }

    public class HostControlRetrieveGroupTeleportRegionDataEvent
    {
        public readonly HostControlGroupTeleportWholeRegionsData regionsData;

        public HostControlRetrieveGroupTeleportRegionDataEvent(HostControlGroupTeleportWholeRegionsData inData)
        {
            regionsData = inData;
        }
    }

    public class HostControlRetrieveIndUserDataEvent
    {
        public HostControlRetrieveIndUserDataEvent() { }
    }

    public class HostControlTelemetryCloseUiEvent
    {
        public HostControlTelemetryCloseUiEvent() { }
    }

    public class HostControlTelemetryOpenParticipantUiEvent
    {
        public HostControlTelemetryOpenParticipantUiEvent() { }
    }

    public class HostControlTelemetryOpenUiEvent
    {
        public HostControlTelemetryOpenUiEvent() { }
    }

    public class HostControlUiRequestNewJoinRoomUserDataEvent
    {
        public HostControlUiRequestNewJoinRoomUserDataEvent() { }
    }

    public class HostControlUiRequestShareStatusEvent
    {
        public HostControlUiRequestShareStatusEvent() { }
    }

    public class HostControlUiRequestStatusDataEvent
    {
        public HostControlUiRequestStatusDataEvent() { }
    }

    public class HostControlUiTriggerAssignCoHostSingleUserEvent
    {
        /// <summary>
        /// Single-user events identify their target by a PlayerId string, stored as given without
        /// validation.
        /// </summary>
        public readonly string PlayerId;

        public HostControlUiTriggerAssignCoHostSingleUserEvent(string inPlayerId)
        {
            PlayerId = inPlayerId;
        }
    }

    /// <summary>
    /// The UiTriggerLockRoom classes have the same shape as the BeRequestedToLock classes, a single
    /// isLock, but they are separate types, so one cannot be passed where the other is expected.
    /// </summary>
    public class HostControlUiTriggerLockRoom3dDrawingEvent
    {
        public readonly bool isLock;

        public HostControlUiTriggerLockRoom3dDrawingEvent(bool inIsLock)
        {
            isLock = inIsLock;
        }
    }

    public class HostControlUiTriggerLockRoomAllEvent
    {
        public readonly bool isLock;

        public HostControlUiTriggerLockRoomAllEvent(bool inIsLock)
        {
            isLock = inIsLock;
        }
    }

    public class HostControlUiTriggerLockRoomEmojiEvent
    {
        public readonly bool isLock;

        public HostControlUiTriggerLockRoomEmojiEvent(bool inIsLock)
        {
            isLock = inIsLock;
        }
    }

    public class HostControlUiTriggerLockRoomLaserEvent
    {
        public readonly bool isLock;

        public HostControlUiTriggerLockRoomLaserEvent(bool inIsLock)
        {
            isLock = inIsLock;
        }
    }

    public class HostControlUiTriggerLockRoomTeamNoteEvent
    {
        public readonly bool isLock;

        public HostControlUiTriggerLockRoomTeamNoteEvent(bool inIsLock)
        {
            isLock = inIsLock;
        }
    }

    public class HostControlUiTriggerLockShareAllUsersEvent
    {
        /// <summary>
        /// The all-users lock events name their flag Lock, the single-user ones IsLock and the room
        /// ones isLock; the spelling differs from class to class, so check the class before reading
        /// the field.
        /// </summary>
        public readonly bool Lock;

        public HostControlUiTriggerLockShareAllUsersEvent(bool inLock)
        {
            Lock = inLock;
        }
    }

    public class HostControlUiTriggerLockShareSingleUserEvent
    {
        public readonly string PlayerId;
        public readonly bool IsLock;

        /// <summary>
        /// The constructor parameter is inLock but the field is IsLock; the player id comes first
        /// and the flag second.
        /// </summary>
        public HostControlUiTriggerLockShareSingleUserEvent(string inPlayerId, bool inLock)
        {
            PlayerId = inPlayerId;
            IsLock = inLock;
        }
    }

    public class HostControlUiTriggerLockSnapshotEvent
    {
        public readonly bool isLock;

        public HostControlUiTriggerLockSnapshotEvent(bool inIsLock)
        {
            isLock = inIsLock;
        }
    }

    public class HostControlUiTriggerLockTeleportAllUsersEvent
    {
        public readonly bool Lock;

        public HostControlUiTriggerLockTeleportAllUsersEvent(bool inLock)
        {
            Lock = inLock;
        }
    }

    public class HostControlUiTriggerLockTeleportSingleUserEvent
    {
        public readonly string PlayerId;
        public readonly bool IsLock;

        public HostControlUiTriggerLockTeleportSingleUserEvent(string inPlayerId, bool inLock)
        {
            PlayerId = inPlayerId;
            IsLock = inLock;
        }
    }

    /// <summary>
    /// This event carries only the flag; table and seat indices exist only on the
    /// BeRequestedToLockToSpecificSeat event.
    /// </summary>
    public class HostControlUiTriggerLockToSeatAllUsersEvent
    {
        public readonly bool Lock;

        public HostControlUiTriggerLockToSeatAllUsersEvent(bool inLock)
        {
            Lock = inLock;
        }
    }
}
