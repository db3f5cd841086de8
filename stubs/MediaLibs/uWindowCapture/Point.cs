// Stand-in for hecomi/uWindowCapture: screen point (cursor position).
namespace uWindowCapture
{
    public struct Point
    {
        public int x;
        public int y;
    }
}
