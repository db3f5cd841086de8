using System;

namespace Draw3D
{
    /// <summary>
    /// A stroke drawn on a whiteboard: a drawn line like the 3D ones, shown on the board it was drawn on.
    /// </summary>
    [Serializable]
    public class WhiteboardLine : Draw3DLine
    {
    }
}
