/*
 * Loads the bookmark list from a JSON file on first use, keeps it in memory, and rewrites the
 * whole file after each change that happens. Bookmarks are keyed by url: adding a url already
 * present does nothing, and removing one drops every entry with that url. Each change that happens
 * is then announced as a WebViewData event for the menus. The single instance is a plain object
 * created on first access.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CommonComponent;
using SelteRen;
using UnityEngine;
using VRMeeting.Events.WebView;

namespace VRMeeting
{
    /// <summary>
    /// The user's web page bookmarks, kept in the persistent data folder (webview_bookmarks.json); adding or removing
    /// one tells the bookmark menus (WebViewBookmarkDataAddEvent / WebViewBookmarkDataRemoveEvent).
    /// </summary>
    public class VRMeetingWebViewBookmarkManager
    {
        /// <summary>
        /// JsonUtility only writes [Serializable] types and their public fields, so these fields
        /// form the file's layout.
        /// </summary>
        [Serializable]
        private class Bookmark
        {
            public string title;
            public string url;
        }

        [Serializable]
        private class BookmarkList
        {
            public List<Bookmark> bookmarks = new List<Bookmark>();
        }

        private static VRMeetingWebViewBookmarkManager _instance;

        public static VRMeetingWebViewBookmarkManager instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new VRMeetingWebViewBookmarkManager();
                }
                return _instance;
            }
        }

        private BookmarkList list;

        private string FilePath { get { return Path.Combine(Application.persistentDataPath, "webview_bookmarks.json"); } }

        private BookmarkList List
        {
            get
            {
                if (list == null)
                {
                    // Read at most once: later calls use the cached list. A missing file, or JSON
                    // that gives null, falls back to an empty list, so callers never see null.
                    list = File.Exists(FilePath) ? JsonUtility.FromJson<BookmarkList>(File.ReadAllText(FilePath)) : null;
                    if (list == null)
                    {
                        list = new BookmarkList();
                    }
                }
                return list;
            }
        }

        public bool IsBookmarkExist(string url)
        {
            return List.bookmarks.Exists(b => b.url == url);
        }

        /// <summary>The bookmarks kept, in the order they were added (a bookmark menu's list).</summary>
        public List<WebViewContentHandler.WebViewData> GetBookmarks()
        {
            return List.bookmarks.ConvertAll(b => new WebViewContentHandler.WebViewData(b.title, b.url, string.Empty, false, 0f));
        }

        public void AddBookmark(string title, string url)
        {
            // An empty url or a url already kept is ignored, so no file write and no add event
            // happen.
            if (string.IsNullOrEmpty(url) || IsBookmarkExist(url))
            {
                return;
            }
            List.bookmarks.Add(new Bookmark { title = title, url = url });
            Save();
            EventBus.TriggerEvent(new WebViewBookmarkDataAddEvent(new WebViewContentHandler.WebViewData(title, url, string.Empty, false, 0f)));
        }

        public void RemoveBookmark(string title, string url)
        {
            // Matches on url only. The title is used just in the remove event, and when nothing
            // matched, nothing is saved or announced.
            if (List.bookmarks.RemoveAll(b => b.url == url) == 0)
            {
                return;
            }
            Save();
            EventBus.TriggerEvent(new WebViewBookmarkDataRemoveEvent(new WebViewContentHandler.WebViewData(title, url, string.Empty, false, 0f)));
        }

        private void Save()
        {
            // Writes the whole cached list each time, replacing the file's earlier contents.
            File.WriteAllText(FilePath, JsonUtility.ToJson(List));
        }
    }
}
