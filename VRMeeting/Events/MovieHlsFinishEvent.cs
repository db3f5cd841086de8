/*
 * Field-less event; listeners react to its type alone.
 */
using CommonComponent;

namespace VRMeeting.Events
{
    public class MovieHlsFinishEvent
    {
        public MovieHlsFinishEvent()
        {
            
        }
    }
}
