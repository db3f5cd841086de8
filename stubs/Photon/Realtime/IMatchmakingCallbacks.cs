// Stand-in for Photon.Realtime.IMatchmakingCallbacks (join/create/leave room callbacks of a client).
namespace Photon.Realtime
{
    /// <summary>
    /// Lacks some of Photon's callbacks, such as OnCreatedRoom.
    /// </summary>
    public interface IMatchmakingCallbacks
    {
        void OnJoinedRoom();
        void OnJoinRoomFailed(short returnCode, string message);
        void OnCreateRoomFailed(short returnCode, string message);
        void OnLeftRoom();
    }
}
