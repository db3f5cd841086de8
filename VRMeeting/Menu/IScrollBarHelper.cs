/*
 * Declares a single setter that moves a scroll view by a normalized value.
 */
namespace VRMeeting.Menu
{
    // A helper moving a scroll view: value 0 = the top of the list, 1 = the bottom.
    public interface IScrollBarHelper
    {
        void SetScrollValue(float inValue);
    }
}
