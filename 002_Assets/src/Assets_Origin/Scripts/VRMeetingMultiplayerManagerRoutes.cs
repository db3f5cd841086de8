namespace VRMeeting.Multiplayer
{
    /// <summary>
    /// Receive side of the movie, picture and presentation close/play messages: the OnReceive handler of each message id.
    /// </summary>
    public partial class VRMeetingMultiplayerManager
    {
        partial void AddMovieAndPictureMessageRoutes()
        {
            messageRoutes[1031] = OnReceiveUnSharePptHlsMessage;
            messageRoutes[(int)CommonComponent.Multiplayer.API.MessageType.CloseFileMovie] = OnReceiveCloseMovieMessage;
            messageRoutes[(int)CommonComponent.Multiplayer.API.MessageType.CloseMovieFileHls] = OnReceiveCloseMovieHlsMessage;
            messageRoutes[(int)CommonComponent.Multiplayer.API.MessageType.CloseMovieFileHlsWithScreenIndex] = OnReceiveCloseMovieHlsWithScreenIndexMessage;
            messageRoutes[(int)CommonComponent.Multiplayer.API.MessageType.ClosePicFile] = OnReceiveClosePicMessage;
            messageRoutes[(int)CommonComponent.Multiplayer.API.MessageType.ClosePicFileWithScreenIndex] = OnReceiveClosePicWithScreenIndexMessage;
            messageRoutes[(int)CommonComponent.Multiplayer.API.MessageType.ClosePpt] = OnReceiveClosePptMessage;
            messageRoutes[(int)CommonComponent.Multiplayer.API.MessageType.ClosePptHlsWithScreenIndex] = OnReceiveUnSharePptHlsWithScreenIndexMessage;
            messageRoutes[(int)CommonComponent.Multiplayer.API.MessageType.MovieHlsPlayPauseWithScrenIndex] = OnReceiveMovieHlsPlayPauseWithScreenIndexMessage;
            messageRoutes[(int)CommonComponent.Multiplayer.API.MessageType.MovieHlsVolumeWithScreenIndex] = OnReceiveMovieHlsVolumeWithScreenIndexMessage;
            messageRoutes[(int)CommonComponent.Multiplayer.API.MessageType.PlayMovieFileHls] = OnReceivePlayMovieFileHlsMessage;
            messageRoutes[(int)CommonComponent.Multiplayer.API.MessageType.PlayMovieFileHlsWithScreenIndex] = OnReceivePlayMovieFileHlsWithScreenIndexMessage;
            messageRoutes[(int)CommonComponent.Multiplayer.API.MessageType.PlayMovieFileRtsp] = OnReceivePlayMovieFileRtspMessage;
            messageRoutes[(int)CommonComponent.Multiplayer.API.MessageType.ReplayMovieFileHls] = OnReceiveReplayMovieFileHlsMessage;
        }
    }
}
