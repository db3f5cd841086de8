/*
 * Tells which feature a line belongs to; Draw3DLine defaults to Draw3D.
 */
namespace Draw3D
{
    /// <summary>
    /// What a drawn line belongs to.
    /// </summary>
    public enum LineType
    {
        Draw3D,
        WhiteboardLine,
    }
}
