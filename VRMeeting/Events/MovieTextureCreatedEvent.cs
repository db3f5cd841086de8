/*
 * Mutable payload handing out a newly created MovieTexture with its string key; both fields stay
 * writable after construction.
 */
using CommonComponent;
using HTCMoviePlayer;
using UnityEngine;

namespace VRMeeting.Events
{
    public class MovieTextureCreatedEvent
    {
        public string key;
        public MovieTexture movieTexture;

        public MovieTextureCreatedEvent(string key, MovieTexture movieTexture)
        {
            this.key = key;
            this.movieTexture = movieTexture;
        }
    }
}
