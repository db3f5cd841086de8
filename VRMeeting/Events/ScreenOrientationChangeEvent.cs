/*
 * Carries one Unity screen orientation, set once at construction.
 */
using UnityEngine;

namespace VRMeeting.Events
{
    public class ScreenOrientationChangeEvent
    {
        /// <summary>
        /// The LandscapeLeft initializer is always overwritten by the constructor argument.
        /// </summary>
        public readonly ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;

        public ScreenOrientationChangeEvent(ScreenOrientation orientation)
        {
            this.orientation = orientation;
        }
    }
}
