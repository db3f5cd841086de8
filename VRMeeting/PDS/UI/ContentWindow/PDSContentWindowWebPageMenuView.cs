/*
 * Drives the control bar of a web page window by showing or hiding each button object, rebuilding
 * one bookmark menu item per stored bookmark, and formatting video play time and duration as text.
 * Clicks do no work here. They are forwarded to callbacks that the owner registers through the
 * Set...Action methods, and a click does nothing while its callback is unset. The bookmark list is
 * reloaded from VRMeetingWebViewBookmarkManager on every enable. After that, bookmark add and
 * remove events keep it current, and these are only listened to while the object is enabled.
 */
using System;
using System.Collections.Generic;
using CommonComponent;
using SelteRen;
using UnityEngine;
using VRMeeting.Events.WebView;
using VRMeeting.Lofi;

namespace VRMeeting.PDS.UI.ContentWindow
{
    /// <summary>
    /// The control bar of a web page window: page buttons (previous/next, mobile/desktop view, bookmark, playlist),
    /// the bookmark and playlist menus, the video controls (play/pause, play time, duration, volume, mute) and the
    /// short reminders shown after a bookmark or playlist change.
    /// </summary>
    public class PDSContentWindowWebPageMenuView : MonoBehaviour
    {
        public enum RemaindType
        {
            Bookmark,
            Music,
        }

        public enum MessageType
        {
            Add,
            Remove,
            Alert,
        }

        [SerializeField] private GameObject normalModeBtnsGo;
        [SerializeField] private GameObject videoModeBtnsGo;
        [SerializeField] private GameObject prevPageBtnGo;
        [SerializeField] private GameObject nextPageBtnGo;
        [SerializeField] private GameObject mobileViewBtnGo;
        [SerializeField] private GameObject desktopViewBtnGo;
        [SerializeField] private GameObject bookmarkBtnGo;
        [SerializeField] private GameObject bookmarkMenuBtnGo;
        [SerializeField] private GameObject playlistBtnGo;
        [SerializeField] private GameObject playlistMenuBtnGo;
        [SerializeField] private GameObject playBtnGo;
        [SerializeField] private GameObject pauseBtnGo;
        [SerializeField] private GameObject notSupportYoutubeChinaGo;
        [SerializeField] private GameObject playlistBtnHintGo;
        [SerializeField] private TMPro.TextMeshProUGUI remaindText;
        [SerializeField] private TMPro.TextMeshProUGUI playTimeText;
        [SerializeField] private TMPro.TextMeshProUGUI durationText;
        [SerializeField] private GameObject bookmarkItemPrefab;
        [SerializeField] private Transform bookmarkItemRoot;

        /// <summary>
        /// Set by the owner through the Set...Action methods and invoked with ?., so an unset
        /// handler turns the matching click into a no-op.
        /// </summary>
        private Action<WebViewContentHandler.WebViewData> onClickBookmark;
        private Action onShowHideBookmarkMenu;
        private Action<Music> onClickPlaylist;
        private Action onShowHidePlaylistMenu;

        /// <summary>
        /// Local copy of the bookmarks, holding at most one entry per Url, in menu order;
        /// bookmarkItems holds the menu objects built from it, one per entry.
        /// </summary>
        private readonly List<WebViewContentHandler.WebViewData> bookmarks = new List<WebViewContentHandler.WebViewData>();
        private readonly List<GameObject> bookmarkItems = new List<GameObject>();

        private bool canGoPrev = false;
        private bool canGoNext = false;
        private int videoPlayTime = 0;
        private int videoDuration = 0;
        /// <summary>
        /// Kept within 0 to 100 by SetAudioVolume; it reads 75 until the first call.
        /// </summary>
        private float audioVolume = 75f;
        private string lastRemaind = string.Empty;

        /// <summary>
        /// The list is reloaded before subscribing because add and remove events raised while this
        /// object was disabled were never received.
        /// </summary>
        void OnEnable()
        {
            bookmarks.Clear();
            bookmarks.AddRange(VRMeetingWebViewBookmarkManager.instance.GetBookmarks());
            ShowBookmarkItems();
            EventBus.StartListeningEvent<WebViewBookmarkDataAddEvent>(OnBookmarkAdded);
            EventBus.StartListeningEvent<WebViewBookmarkDataRemoveEvent>(OnBookmarkRemoved);
        }

        void OnDisable()
        {
            EventBus.StopListeningEvent<WebViewBookmarkDataAddEvent>(OnBookmarkAdded);
            EventBus.StopListeningEvent<WebViewBookmarkDataRemoveEvent>(OnBookmarkRemoved);
        }

        /// <summary>
        /// Removing entries with the same Url first keeps Urls unique, so adding a known bookmark
        /// again replaces it and moves it to the end of the menu.
        /// </summary>
        private void OnBookmarkAdded(WebViewBookmarkDataAddEvent theEvent)
        {
            bookmarks.RemoveAll(b => b.Url == theEvent.Data.Url);
            bookmarks.Add(theEvent.Data);
            ShowBookmarkItems();
        }

        /// <summary>
        /// Every entry with the event's Url is dropped; an unknown Url leaves the list unchanged
        /// but the menu is still rebuilt.
        /// </summary>
        private void OnBookmarkRemoved(WebViewBookmarkDataRemoveEvent theEvent)
        {
            bookmarks.RemoveAll(b => b.Url == theEvent.Data.Url);
            ShowBookmarkItems();
        }

        // The bookmark menu's items: a button a bookmark showing its title, its press opening the bookmark.
        private void ShowBookmarkItems()
        {
            // The whole menu is rebuilt on every change; Destroy only takes effect at the end of
            // the frame, so old and new items coexist for that frame.
            foreach (GameObject item in bookmarkItems)
            {
                Destroy(item);
            }
            bookmarkItems.Clear();
            foreach (WebViewContentHandler.WebViewData bookmark in bookmarks)
            {
                GameObject item = Instantiate(bookmarkItemPrefab, bookmarkItemRoot);
                item.GetComponentInChildren<TMPro.TextMeshProUGUI>(true).text = bookmark.Title;
                // A foreach variable is a new variable on each iteration, so each lambda keeps its
                // own bookmark rather than the last one in the list.
                item.GetComponent<VRMeeting.Menu.IVRButton>().OnPressedEvent.AddListener(() => OnBookmarkItemClick(bookmark));
                bookmarkItems.Add(item);
            }
        }

        public void SetClickBookmarkAction(Action<WebViewContentHandler.WebViewData> action)
        {
            onClickBookmark = action;
        }

        public void SetShowHideBookmarkMenuAction(Action action)
        {
            onShowHideBookmarkMenu = action;
        }

        public void SetClickPlaylistAction(Action<Music> action)
        {
            onClickPlaylist = action;
        }

        public void SetShowHidePlaylistMenuAction(Action action)
        {
            onShowHidePlaylistMenu = action;
        }

        /// <summary>
        /// A bookmark of the bookmark menu was clicked.
        /// </summary>
        public void OnBookmarkItemClick(WebViewContentHandler.WebViewData data)
        {
            onClickBookmark?.Invoke(data);
        }

        /// <summary>
        /// A song of the playlist menu was clicked.
        /// </summary>
        public void OnPlaylistItemClick(Music music)
        {
            onClickPlaylist?.Invoke(music);
        }

        public void OnBookmarkMenuBtnClick()
        {
            onShowHideBookmarkMenu?.Invoke();
        }

        public void OnPlaylistMenuBtnClick()
        {
            onShowHidePlaylistMenu?.Invoke();
        }

        /// <summary>
        /// Deactivating and reactivating runs OnDisable and then OnEnable on the object's scripts;
        /// if the object was inactive, it ends up active.
        /// </summary>
        public void ReEnableBookmarkMenu()
        {
            SetActive(bookmarkMenuBtnGo, false);
            SetActive(bookmarkMenuBtnGo, true);
        }

        public void SetBtnsToNormalMode()
        {
            SetActive(normalModeBtnsGo, true);
            SetActive(videoModeBtnsGo, false);
        }

        public void SetBtnsToVideoMode()
        {
            SetActive(normalModeBtnsGo, false);
            SetActive(videoModeBtnsGo, true);
        }

        public void HideAllControlObjs()
        {
            SetActive(normalModeBtnsGo, false);
            SetActive(videoModeBtnsGo, false);
        }

        /// <summary>
        /// Prev shows when not at the first entry and next when not at the last: index 0 of 3 shows
        /// only next, index 2 of 3 only prev, and a count of 0 or 1 shows neither.
        /// </summary>
        public void UpdatePrevNextPageBtnStatusByHistory(int nowHistoryIdx, int historyCount)
        {
            canGoPrev = nowHistoryIdx > 0;
            canGoNext = nowHistoryIdx < historyCount - 1;
            SetActive(prevPageBtnGo, canGoPrev);
            SetActive(nextPageBtnGo, canGoNext);
        }

        public void SetMobileViewButtonShow(bool inShow)
        {
            SetActive(mobileViewBtnGo, inShow);
        }

        public void SetDesktopViewButtonShow(bool inShow)
        {
            SetActive(desktopViewBtnGo, inShow);
        }

        /// <summary>
        /// Exactly one of the two buttons shows: the mobile view button while WebView.IsMobileView
        /// is true, the desktop view button otherwise.
        /// </summary>
        public void UpdateDesktopMobileViewBtnStatus()
        {
            SetMobileViewButtonShow(WebView.IsMobileView);
            SetDesktopViewButtonShow(!WebView.IsMobileView);
        }

        public void SetBookmarkButtonShow(bool inShow)
        {
            SetActive(bookmarkBtnGo, inShow);
        }

        public void SetBookmarkMenuButtonShow(bool inShow)
        {
            SetActive(bookmarkMenuBtnGo, inShow);
        }

        public void SetBookmarkButtonActive(bool inActive)
        {
        }

        public void SetBookmarkButtonClicked()
        {
        }

        public void SetPlaylistButtonShow(bool inShow)
        {
            SetActive(playlistBtnGo, inShow);
        }

        public void SetPlaylistMenuButtonShow(bool inShow)
        {
            SetActive(playlistMenuBtnGo, inShow);
        }

        public void SetPlaylistMenuButtonEnable(bool inEnable)
        {
        }

        public void SetPlaylistButtonActive(bool inActive)
        {
        }

        public void SetPlaylistButtonClicked()
        {
        }

        public void ShowPlaylistBtnHint()
        {
            SetActive(playlistBtnHintGo, true);
        }

        public void ShowNotSupportYoutubeChina(bool inShow)
        {
            SetActive(notSupportYoutubeChinaGo, inShow);
        }

        /// <summary>
        /// The text is the two enum names joined by an underscore, so Bookmark with Add gives
        /// "Bookmark_Add"; it is logged and kept in lastRemaind even when no text object is
        /// assigned.
        /// </summary>
        public void ShowRemaind(RemaindType type, MessageType message)
        {
            lastRemaind = type + "_" + message;
            if (null != remaindText)
            {
                remaindText.text = lastRemaind;
            }
            Debug.Log("[PDSContentWindowWebPageMenuView][ShowRemaind] " + lastRemaind);
        }

        /// <summary>
        /// Play and pause are always set opposite, so when both objects are assigned exactly one of
        /// them is visible.
        /// </summary>
        public void ShowPlayBtn(bool inShow)
        {
            SetActive(playBtnGo, inShow);
            SetActive(pauseBtnGo, !inShow);
        }

        public void SetVideoPlayTime(int seconds)
        {
            // Only negative values change, because the upper bound is never below seconds: -5
            // becomes 0, while 130 against a 100 second duration stays 130.
            videoPlayTime = Mathf.Clamp(seconds, 0, Mathf.Max(videoDuration, seconds));
            if (null != playTimeText)
            {
                playTimeText.text = ToTimeText(videoPlayTime);
            }
        }

        public float GetVideoPlayTime()
        {
            return videoPlayTime;
        }

        public void SetVideoDuration(int seconds)
        {
            videoDuration = seconds;
            if (null != durationText)
            {
                durationText.text = ToTimeText(seconds);
            }
        }

        public void SetAudioVolume(float volume)
        {
            // For example, 120 becomes 100 and -3 becomes 0.
            audioVolume = Mathf.Clamp(volume, 0f, 100f);
        }

        public float GetAudioVolume()
        {
            return audioVolume;
        }

        public void SetMute(bool inMute)
        {
        }

        private static string ToTimeText(int seconds)
        {
            // Minutes are not wrapped into hours: 125 gives "02:05" and 3725 gives "62:05".
            return string.Format("{0:00}:{1:00}", seconds / 60, seconds % 60);
        }

        /// <summary>
        /// The null check skips unassigned serialized references instead of throwing.
        /// </summary>
        private static void SetActive(GameObject go, bool active)
        {
            if (null != go)
            {
                go.SetActive(active);
            }
        }
    }
}
