// Stands in for the SelteRen web view browser SDK: a page handler that plays the page's video in its own HTML player.
using System;

namespace SelteRen
{
    public interface IVVideoWebViewActionHandler
    {
        event EventHandler<ChangedToOwnHtmlPlayerEventArgs> OnChangedToOwnHtmlPlayer;
        event EventHandler<AfterChangedToOwnHtmlPlayerEventArgs> OnAfterChangedToOwnHtmlPlayer;
        event EventHandler<VideoStatusChangedEventArgs> OnVideoStatusChanged;

        public class ChangedToOwnHtmlPlayerEventArgs : EventArgs
        {
        }

        public class AfterChangedToOwnHtmlPlayerEventArgs : EventArgs
        {
        }

        public class VideoStatusChangedEventArgs : EventArgs
        {
        }
    }
}
