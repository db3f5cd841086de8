/*
 * Holds the playlist behind a lazily created instance. The first Load reads the JSON file once and
 * caches the result. Additions and removals change that cached list and then rewrite the whole
 * file. URLs serve as the unique key for songs: adding skips a URL that is already present, and
 * removing deletes by URL.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace VRMeeting.Lofi
{
    /// <summary>
    /// The lofi music player's playlist, kept in the persistent data folder (lofi_playlist.json).
    /// </summary>
    public class LofiMusicPlayerDataCenter
    {
        [Serializable]
        private class Playlist
        {
            public List<Music> musics = new List<Music>();
        }

        private static LofiMusicPlayerDataCenter _instance;

        public static LofiMusicPlayerDataCenter instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new LofiMusicPlayerDataCenter();
                }
                return _instance;
            }
        }

        private Playlist playlist;

        private string FilePath { get { return Path.Combine(Application.persistentDataPath, "lofi_playlist.json"); } }

        private Playlist Load()
        {
            if (playlist == null)
            {
                // A missing file and JSON that deserializes to null both lead to an empty
                // playlist. Because the result is cached, later calls never read the file again.
                playlist = File.Exists(FilePath) ? JsonUtility.FromJson<Playlist>(File.ReadAllText(FilePath)) : null;
                if (playlist == null)
                {
                    playlist = new Playlist();
                }
            }
            return playlist;
        }

        public bool IsMusicExist(string url)
        {
            return Load().musics.Exists(m => m.url == url);
        }

        public void AddToPlaylist(Music music)
        {
            // A duplicate URL is ignored, and the file is not rewritten.
            if (IsMusicExist(music.url))
            {
                return;
            }
            Load().musics.Add(music);
            Save();
        }

        public void RemoveToPlaylist(string url, Action onSuccess, Action onFail)
        {
            // RemoveAll deletes every entry with this URL. Only when at least one was removed is
            // the file rewritten and onSuccess called; otherwise onFail is called. Either callback
            // may be null.
            if (Load().musics.RemoveAll(m => m.url == url) > 0)
            {
                Save();
                onSuccess?.Invoke();
            }
            else
            {
                onFail?.Invoke();
            }
        }

        private void Save()
        {
            // Serializes the whole cached playlist and replaces the file's contents.
            File.WriteAllText(FilePath, JsonUtility.ToJson(Load()));
        }
    }
}
