/*
 * Defines a leave-room reason enum and a message that carries one reason, plus a separate
 * data-free avatar-customized message.
 */
namespace VRMeeting.Events.TelemetryEvents
{
    public class LeaveRoomCauseEvent
    {
        public enum LeaveRoomCause
        {
            /// <summary>
            /// As the first member, this is the enum's zero value, and it is also the constructor's
            /// default when no cause is passed.
            /// </summary>
            Unknown,
            LeaveButton,
            CloseApp,
            Disconnect,
            VoiceDisconnect,
            BeKicked,
            NeedReLogin,
            OwnerLeft,
            OwnerDisconnect,
            SuspendTimeOut
        }
        public readonly LeaveRoomCause cause;

        public LeaveRoomCauseEvent(LeaveRoomCause cause = LeaveRoomCause.Unknown)
        {
            this.cause = cause;
        }
    }

    public class TelemetryAvatarCustomizedEvent
    {
        public TelemetryAvatarCustomizedEvent()
        {
        }
    }
}
