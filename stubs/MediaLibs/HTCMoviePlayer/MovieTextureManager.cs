// Stand-in for the HTC in-house movie player plugin (HTCMoviePlayer): the manager of the movie players, one per key, a
// component (reached as MovieTextureManager.Instance or as the program's ManagerComponent<MovieTextureManager>.Instance,
// the same one). Init readies the player for the room's movies, UnInit releases it when the room is left. At most
// MaxShareVideoCount players may be kept from being replaced (shared movies); Created/Destroyed/CanBeReplacedChanged
// report the changes.
using System;
using System.Collections.Generic;
using UnityEngine;
namespace HTCMoviePlayer
{
    public class MovieTextureManager : MonoBehaviour
    {
        public const int MaxShareVideoCount = 2;

        private static MovieTextureManager instance;

        private readonly Dictionary<string, MovieTexture> textures = new Dictionary<string, MovieTexture>();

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

        public event Action<string, MovieTexture> Created;
        public event Action<string, MovieTexture> Destroyed;
        public event Action<string, bool> CanBeReplacedChanged;

        /// <summary>
        /// Init and UnInit only write a log line in this stub: no player is readied or released,
        /// and players made by Create outlive UnInit.
        /// </summary>
        public void Init()
        {
            Debug.Log("[MovieTextureManager] Movie player ready");
        }

        public void UnInit()
        {
            Debug.Log("[MovieTextureManager] Movie player released");
        }

        public MovieTexture Create(string key, IMediaPlayer.StreamProtocol protocol, bool canBeReplaced)
        {
            Destory(key);
            GameObject go = new GameObject("MovieTexture_" + key);
            MovieTexture texture = go.AddComponent<MovieTexture>();
            go.AddComponent<RenderHeads.Media.AVProVideo.MediaPlayer>();
            texture.Key = key;
            texture.Protocol = protocol;
            texture.CanBeReplaced = canBeReplaced;
            textures[key] = texture;
            Created?.Invoke(key, texture);
            return texture;
        }

        public MovieTexture Get(string key)
        {
            MovieTexture texture;
            if (key != null && textures.TryGetValue(key, out texture) && texture != null)
            {
                return texture;
            }
            return null;
        }

        public void Destory(string key)
        {
            MovieTexture texture = Get(key);
            if (texture == null)
            {
                return;
            }
            textures.Remove(key);
            Destroyed?.Invoke(key, texture);
            UnityEngine.Object.Destroy(texture.gameObject);
        }

        /// <summary>
        /// Marks a player as shared (not replaceable) or not; refuses a new shared one past MaxShareVideoCount.
        /// </summary>
        public bool SetCanBeReplaced(string key, bool canBeReplaced)
        {
            MovieTexture texture = Get(key);
            if (texture == null)
            {
                return false;
            }
            if (!canBeReplaced && texture.CanBeReplaced && IsExceedShareVideo())
            {
                return false;
            }
            if (texture.CanBeReplaced != canBeReplaced)
            {
                texture.CanBeReplaced = canBeReplaced;
                CanBeReplacedChanged?.Invoke(key, canBeReplaced);
            }
            return true;
        }

        public bool IsExceedShareVideo()
        {
            int shared = 0;
            foreach (MovieTexture texture in textures.Values)
            {
                if (texture != null && !texture.CanBeReplaced)
                {
                    shared++;
                }
            }
            return shared >= MaxShareVideoCount;
        }
    }
}
