/*
 * Numbers the close, play, pause, volume and replay commands for shared movie, picture and slide
 * content.
 */
namespace CommonComponent.Multiplayer.API
{
    /// <summary>
    /// Ids of room messages (one numbering shared by every message of the room; literal ids of the files lie below 1300).
    /// </summary>
    public enum MessageType
    {
        CloseFileMovie = 1300,
        CloseMovieFileHls = 1301,
        CloseMovieFileHlsWithScreenIndex = 1302,
        ClosePicFile = 1303,
        ClosePicFileWithScreenIndex = 1304,
        ClosePpt = 1305,
        ClosePptHlsWithScreenIndex = 1306,
        MovieHlsPlayPauseWithScrenIndex = 1307,
        MovieHlsVolumeWithScreenIndex = 1308,
        PlayMovieFileHls = 1309,
        PlayMovieFileHlsWithScreenIndex = 1310,
        PlayMovieFileRtsp = 1311,
        PlayPictureFile = 1312,
        ReplayMovieFileHls = 1313
    }
}
