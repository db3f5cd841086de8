// Stand-in for the HTC in-house movie player plugin (HTCMoviePlayer): the manager of the movie textures, a component
// (reached as MovieTextureManager.Instance or as the program's ManagerComponent<MovieTextureManager>.Instance, the
// same one); Init readies the player for the room's movies, UnInit releases it when the room is left (there is no
// decoder here, it only logs).
using UnityEngine;
namespace HTCMoviePlayer
{
    public class MovieTextureManager : MonoBehaviour
    {
        private static MovieTextureManager instance;

        public static MovieTextureManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<MovieTextureManager>();
                    if (instance == null)
                    {
                        instance = new GameObject(typeof(MovieTextureManager).Name).AddComponent<MovieTextureManager>();
                    }
                }
                return instance;
            }
        }

        public void Init()
        {
            Debug.Log("[MovieTextureManager] Movie player ready");
        }

        public void UnInit()
        {
            Debug.Log("[MovieTextureManager] Movie player released");
        }
    }
}
