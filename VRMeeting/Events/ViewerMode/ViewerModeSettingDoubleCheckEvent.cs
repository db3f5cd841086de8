/*
 * Has only an empty constructor, so it holds no data.
 */
namespace VRMeeting.Events.ViewerMode
{
    public class ViewerModeSettingDoubleCheckEvent
    {
        public ViewerModeSettingDoubleCheckEvent()
        {
        }
    }
}
