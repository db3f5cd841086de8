/*
 * Mutable payload: a key, and a flag saying whether the movie texture under that key can now be
 * replaced.
 */
using CommonComponent;
using HTCMoviePlayer;
using UnityEngine;

namespace VRMeeting.Events
{
    public class MovieTextureCanBeReplacedChangedEvent
    {
        public string key;
        public bool isCanbeReplaced;

        public MovieTextureCanBeReplacedChangedEvent(string key, bool isCanBeReplaced)
        {
            this.key = key;
            this.isCanbeReplaced = isCanBeReplaced;
        }
    }
}
