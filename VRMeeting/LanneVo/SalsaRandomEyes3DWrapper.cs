using CrazyMinnow.SALSA;

namespace LanneVo
{
    /// <summary>SALSA's RandomEyes3D as the SDK adds it for blinking.</summary>
    public class SalsaRandomEyes3DWrapper : RandomEyes3D
    {
    }
}
