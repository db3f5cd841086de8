/*
 * Selects how facial expressions are driven: by blend shapes, by VRM, or not at all.
 */
namespace LanneVo
{
    public enum FacialExpressionType
    {
        BlendShape = 0,
        VRM = 1,
        None = 2,
    }
}
