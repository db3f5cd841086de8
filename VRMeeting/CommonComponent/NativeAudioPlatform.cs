/*
 * Names the native audio plugin NativeAudioManager chose in Awake; None is what every other
 * platform keeps.
 */
namespace CommonComponent
{
    /// <summary>
    /// The platform whose native audio the app drives.
    /// </summary>
    public enum NativeAudioPlatform
    {
        /// <summary>No native audio plugin (desktop): Unity's own audio only.</summary>
        None,
        Android,
        IOS,
    }
}
