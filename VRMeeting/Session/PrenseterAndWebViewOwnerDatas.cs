/*
 * Only a wrapper around an array; each entry of screens names its own screen through its
 * screenIndex field.
 */
using System;

namespace VRMeeting.Session
{
    /// <summary>
    /// The presenters of every big screen of the content room, as the contentroom presenter-screens call answers them.
    /// </summary>
    [Serializable]
    public class PrenseterAndWebViewOwnerDatas
    {
        public PrenseterAndWebViewOwnerData[] screens;
    }
}
