using System;
using UnityEngine;

namespace SelteRen
{
    /// <summary>
    /// The app's spawner of the windows (pop-ups) a web page opens, on the web view object. It keeps the video handlers
    /// the web view is given so that the pop-ups it opens report to the same listeners.
    /// </summary>
    public class VRMeetingNewWebViewUISpawner : MonoBehaviour
    {
        private EventHandler<IVVideoWebViewActionHandler.ChangedToOwnHtmlPlayerEventArgs> onChangedToOwnHtmlPlayer;
        private EventHandler<IVVideoWebViewActionHandler.AfterChangedToOwnHtmlPlayerEventArgs> onAfterChangedToOwnHtmlPlayer;
        private EventHandler<IVVideoWebViewActionHandler.VideoStatusChangedEventArgs> onVideoStatusChanged;

        public void SetActionsHandler(EventHandler<IVVideoWebViewActionHandler.ChangedToOwnHtmlPlayerEventArgs> onChangedToOwnHtmlPlayer,
            EventHandler<IVVideoWebViewActionHandler.AfterChangedToOwnHtmlPlayerEventArgs> onAfterChangedToOwnHtmlPlayer,
            EventHandler<IVVideoWebViewActionHandler.VideoStatusChangedEventArgs> onVideoStatusChanged)
        {
            this.onChangedToOwnHtmlPlayer = onChangedToOwnHtmlPlayer;
            this.onAfterChangedToOwnHtmlPlayer = onAfterChangedToOwnHtmlPlayer;
            this.onVideoStatusChanged = onVideoStatusChanged;
        }
    }
}
