// Stand-in for hecomi/uWindowCapture: capture priority.
namespace uWindowCapture
{
    public enum CapturePriority
    {
        High = 0,
        Middle = 1,
        Low = 2,
    }
}
