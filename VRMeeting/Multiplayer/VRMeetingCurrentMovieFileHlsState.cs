/*
 * Adds per-screen HLS playback fields to the shared-state base, so the base's ToJsonString and
 * FromJson cover them as well. The second constructor flattens a MovieHlsData into these fields.
 * It takes the filename, folder and HLS file path, the full address built by GetHlsFullUrl, and
 * the start and current times. It then sets screen, playing flag and volume from its own
 * arguments.
 */
using System;
using VRMeeting.Data;

namespace VRMeeting.Multiplayer
{
    // The HLS movie on a big screen: file, stream, whether it plays, its volume and where playback stands.
    [Serializable]
    public class VRMeetingCurrentMovieFileHlsState : IVRMeetingCurrentMeeetingStateBase
    {
        /// <summary>
        /// A parameterless instance starts at screen 0, not playing, with volume 0.
        /// </summary>
        public int screenIndex;
        public string movieFileFilename;
        public string movieFileUnderFolder;
        public string movieFilePath;
        public string movieFileUrl;
        public long movieStartTime;
        public long currentTime;
        public bool isPlay;
        public int volume;

        public VRMeetingCurrentMovieFileHlsState()
        {
        }

        public VRMeetingCurrentMovieFileHlsState(string inOwnerId, int inScreenIndex, string inFilename, string inUnderFolder, string inFilePath, string inUrl,
            long inMovieStartTime, long inCurrentTime, bool inIsPlay, int inVolume) : base(inOwnerId)
        {
            screenIndex = inScreenIndex;
            movieFileFilename = inFilename;
            movieFileUnderFolder = inUnderFolder;
            movieFilePath = inFilePath;
            movieFileUrl = inUrl;
            movieStartTime = inMovieStartTime;
            currentTime = inCurrentTime;
            isPlay = inIsPlay;
            volume = inVolume;
        }

        public VRMeetingCurrentMovieFileHlsState(string inOwnerId, int inScreenIndex, MovieHlsData inMovieHlsData, bool inIsPlay, int inVolume)
            : this(inOwnerId, inScreenIndex, inMovieHlsData.filename, inMovieHlsData.underFolder, inMovieHlsData.hlsFilePath, inMovieHlsData.GetHlsFullUrl(),
                  inMovieHlsData.movieStartTime, inMovieHlsData.currentTime, inIsPlay, inVolume)
        {
        }
    }
}
