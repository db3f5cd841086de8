/*
 * Holds a shared pool of audio sources for the sync menu and hands them out in rotation.
 */
using UnityEngine;

namespace VRMeeting.SyncMenu
{
    public class PDSSyncMenuSFX : MonoBehaviour
    {
        private int _sources = 0;

        /// <summary>
        /// Each read advances the index before returning it and wraps at the array length; with
        /// three sources, reads give 1, 2, 0, 1.
        /// </summary>
        public int sources
        {
            get
            {
                _sources++;
                if (_sources == audioSources.Length)
                {
                    _sources = 0;
                }
                return _sources;
            }
            set { }
        }

        public AudioSource Source
        {
            get { return audioSources[sources]; }
        }

        public AudioSource[] audioSources;
        
        public static PDSSyncMenuSFX Instance;


        /// <summary>
        /// The first instance to wake becomes the shared one, and later instances leave it in
        /// place.
        /// </summary>
        void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
            }
        }
    }
}
