// Stands in for the SelteRen web view browser SDK: the mouse cursor shapes a page asks for.
namespace SelteRen
{
    public enum CursorType
    {
        Pointer,
        Hand,
        IBeam,
    }
}
