// Stand-in for the HTC in-house movie player plugin (HTCMoviePlayer): the player interface's stream kinds and error codes.
namespace HTCMoviePlayer
{
    public interface IMediaPlayer
    {
        public enum StreamProtocol
        {
            Local,
            HLS,
            LocalAndHLS,
            RTSP,
        }

        public enum ErrorCode
        {
            None,
            LoadFailed,
            DecodeFailed,
        }
    }
}
