/*
 * Exposes the model viewing state as an int constant for integer comparisons.
 */
namespace VRMeeting
{
    /// <summary>State ids the 3D model menus compare with, as VRMeetingStateEnum values.</summary>
    public static class Define
    {
        public static class State
        {
            public const int MODEL_VIEWING = (int)VRMeetingStateEnum.ModelViewingState;
        }
    }
}
