/*
 * Carries an active flag, a url and a close callback, all supplied by the constructor.
 */
using System;

namespace VRMeeting.Events.ViewerMode
{
    public class ViewerModeCommonWebActiveEvent
    {
        public readonly bool isActive;
        public readonly string url = "";
        /// <summary>
        /// Not readonly, so it can be reassigned after construction.
        /// </summary>
        public Action closeCallback;
        
        public ViewerModeCommonWebActiveEvent(bool isActive, string url, Action closeCallback)
        {
            this.isActive = isActive;
            this.url = url;
            this.closeCallback = closeCallback;
        }
    }
}
