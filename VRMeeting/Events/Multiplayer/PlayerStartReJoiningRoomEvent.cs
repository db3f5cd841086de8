/*
 * Carries the retry count and whether the rejoin follows a device resume; retryCount is stored as
 * given, with no lower bound.
 */
namespace VRMeeting.Events.Multiplayer
{
    /// <summary>Event for the local player starting to rejoin the room after a drop or a resume.</summary>
    public class PlayerStartReJoiningRoomEvent
    {
        public readonly int retryCount;
        public readonly bool isDeviceResume;

        public PlayerStartReJoiningRoomEvent(int retryCount, bool isDeviceResume)
        {
            this.retryCount = retryCount;
            this.isDeviceResume = isDeviceResume;
        }
    }
}
