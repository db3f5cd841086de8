// Stand-in for UnityEngine.UI.MaskableGraphic (Unity UI): a graphic that a Mask can clip.
namespace UnityEngine.UI
{
    public abstract class MaskableGraphic : Graphic
    {
    }
}
