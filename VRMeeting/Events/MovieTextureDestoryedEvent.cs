/*
 * Mutable payload naming a destroyed MovieTexture and its string key; unlike the monitor events,
 * its fields are writable.
 */
using CommonComponent;
using HTCMoviePlayer;
using UnityEngine;

namespace VRMeeting.Events
{
    public class MovieTextureDestoryedEvent
    {
        public string key;
        public MovieTexture movieTexture;

        public MovieTextureDestoryedEvent(string key, MovieTexture movieTexture)
        {
            this.key = key;
            this.movieTexture = movieTexture;
        }
    }
}
