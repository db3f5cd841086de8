/*
 * Loads the stream only when its URL changes, then seeks and plays from the slide's start.
 * ResetDelayControllPptHlsMovie on its own redoes the seek and the stop point for the current page
 * index. Until SetData has given a player and data, it does nothing, not even logging.
 */
using HTCMoviePlayer;
using UnityEngine;
using VRMeeting.Data;

namespace VRMeeting.PDS.UI.ContentWindow
{
    /// <summary>
    /// Plays the slide show's HLS stream for the current slide: from the position the window asked for
    /// (playerSeekPosition, seconds) to where the next slide's transition starts, then holds that frame.
    /// </summary>
    public class VRMeetingPptHlsPlayer : MonoBehaviour
    {
        private MovieTexture player = null;
        private PptHlsData pptHlsData = null;

        public void SetData(MovieTexture inPlayer, PptHlsData inPptHlsData)
        {
            player = inPlayer;
            pptHlsData = inPptHlsData;
        }

        public void ShowPptHls()
        {
            if (player == null || pptHlsData == null)
            {
                Debug.LogError("[VRMeetingPptHlsPlayer][ShowPptHls] No player or no data");
                return;
            }

            string url = pptHlsData.GetHlsFullUrl();
            // Comparing with the player's URL avoids reloading the stream for each slide of the
            // same show.
            if (player.Url != url)
            {
                Debug.Log("[VRMeetingPptHlsPlayer][ShowPptHls] Set url : " + url);
                player.SetVideoUrl(url, true, pptHlsData.filename);
            }

            ResetDelayControllPptHlsMovie();
        }

        // Seeks to the slide's position again and plays it on until the next slide's transition.
        public void ResetDelayControllPptHlsMovie()
        {
            if (player == null || pptHlsData == null)
            {
                return;
            }

            // Seconds to milliseconds: a seek position of 12.5 gives 12500.
            player.Seek(pptHlsData.playerSeekPosition * 1000f);
            player.Play();

            PptHlsData.PageInfo nextPage;
            // The last page has no next entry, so no stop point is set and it plays on.
            if (pptHlsData.Pages != null && pptHlsData.Pages.TryGetValue(pptHlsData.pageIndex + 1, out nextPage))
            {
                // transitionStartTime is converted the same way, from seconds to milliseconds.
                player.Pause(nextPage.transitionStartTime * 1000f);
            }
            Debug.Log("[VRMeetingPptHlsPlayer][ResetDelayControllPptHlsMovie] page : " + pptHlsData.pageIndex + ", from : " + pptHlsData.playerSeekPosition);
        }

        public void SetVideoVolume(int volume)
        {
            if (player != null)
            {
                player.SetVolume(volume);
            }
        }
    }
}
