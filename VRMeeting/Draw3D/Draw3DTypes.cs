/*
 * Names the type a new Draw3DLine starts with.
 */
namespace Draw3D
{
    /// <summary>
    /// The line types the 3D drawing device handles.
    /// </summary>
    public static class Draw3DTypes
    {
        public const LineType LINE_TYPE_DRAW = LineType.Draw3D;
    }
}
