// Stand-in for the HTC in-house movie player plugin (HTCMoviePlayer): the manager of the movie textures; Init
// readies the player for the room's movies (there is no decoder here, it only logs that it was readied).
using UnityEngine;
namespace HTCMoviePlayer
{
    public class MovieTextureManager
    {
        private static readonly MovieTextureManager instance = new MovieTextureManager();

        public static MovieTextureManager Instance
        {
            get { return instance; }
        }

        public void Init()
        {
            Debug.Log("[MovieTextureManager] Movie player ready");
        }
    }
}
