// Stand-in for the HTC in-house movie player plugin (HTCMoviePlayer): the 360 video control panel's play modes.
namespace HTCMoviePlayer
{
    public class Control360PanelController
    {
        public enum PlayMode
        {
            Normal,
            Loop,
        }
    }
}
