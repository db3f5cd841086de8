/*
 * Spatializer choices; Default is the value AudioSpatializerSetting starts with.
 */
namespace CommonComponent
{
    /// <summary>
    /// Spatial audio engines the voice of other players can be rendered with.
    /// </summary>
    public enum AudioSpatializer
    {
        Default,
        Resonance,
        ViveCustomized,
    }
}
