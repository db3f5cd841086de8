/*
 * ScriptableObject asset that exposes a read-only spatializer choice. The value can only be
 * changed in the serialized asset and defaults to Default.
 */
using UnityEngine;

namespace CommonComponent
{
    /// <summary>
    /// Which spatializer the voice objects use (an asset set in the voice prefab).
    /// </summary>
    public class AudioSpatializerSetting : ScriptableObject
    {
        [SerializeField]
        private AudioSpatializer currentSpatializer = AudioSpatializer.Default;

        public AudioSpatializer CurrentSpatializer
        {
            get { return currentSpatializer; }
        }
    }
}
