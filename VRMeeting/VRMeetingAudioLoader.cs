/*
 * Loads clips one at a time from Resources into a dictionary keyed by path, then calls the
 * completion callback. Unloading a group removes its paths from the dictionary and releases those
 * assets. A path that is already loaded is skipped, so groups that list the same path load that
 * clip only once. Unloading a group releases every clip it lists, even one that another group also
 * lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace VRMeeting
{
    /// <summary>
    /// Loads the app's audio clips from Resources in groups (the whole app, the intro, the meeting room) and
    /// unloads a group when the app leaves the place it is for.
    /// </summary>
    public class VRMeetingAudioLoader : MonoBehaviour
    {
        private static VRMeetingAudioLoader _instance;

        public static VRMeetingAudioLoader instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<VRMeetingAudioLoader>();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Paths are relative to a Resources folder and have no file extension, as
        /// Resources.LoadAsync expects.
        /// </summary>
        [SerializeField]
        private string[] wholeAppAudioPaths;

        [SerializeField]
        private string[] introAudioPaths;

        [SerializeField]
        private string[] inMeetingAudioPaths;

        private readonly Dictionary<string, AudioClip> loadedClips = new Dictionary<string, AudioClip>();

        private void Awake()
        {
            _instance = this;
        }

        private void OnDestroy()
        {
            if (_instance == this)
            {
                _instance = null;
            }
        }

        public void LoadWholeAppAudio(Action loadCompleteCallback)
        {
            StartCoroutine(LoadAudioCoroutine(wholeAppAudioPaths, loadCompleteCallback));
        }

        public void LoadInMeetingAudio(Action loadCompleteCallback)
        {
            StartCoroutine(LoadAudioCoroutine(inMeetingAudioPaths, loadCompleteCallback));
        }

        public void UnloadInMeetingAudio()
        {
            Unload(inMeetingAudioPaths);
        }

        public void UnloadIntroAudio()
        {
            Unload(introAudioPaths);
        }

        private IEnumerator LoadAudioCoroutine(string[] paths, Action loadCompleteCallback)
        {
            // A null array counts as empty, so the callback still fires.
            foreach (string path in paths ?? new string[0])
            {
                if (loadedClips.ContainsKey(path))
                {
                    continue;
                }
                ResourceRequest request = Resources.LoadAsync<AudioClip>(path);
                // Each request is awaited before the next starts, so clips load one after another.
                yield return request;
                AudioClip clip = request.asset as AudioClip;
                // A missing clip is logged and skipped, and the others still load.
                if (clip == null)
                {
                    Debug.LogError("[VRMeetingAudioLoader] Audio not found: " + path);
                    continue;
                }
                loadedClips[path] = clip;
            }
            // The count covers every clip loaded so far, e.g. 5 whole-app clips and then 3 meeting
            // clips log 8.
            Debug.LogFormat("[VRMeetingAudioLoader] {0} audio clips loaded", loadedClips.Count);
            // The callback runs even when every path failed.
            if (loadCompleteCallback != null)
            {
                loadCompleteCallback();
            }
        }

        private void Unload(string[] paths)
        {
            foreach (string path in paths ?? new string[0])
            {
                AudioClip clip;
                if (loadedClips.TryGetValue(path, out clip))
                {
                    loadedClips.Remove(path);
                    // The clip is removed from the dictionary before its asset is released, so a
                    // later load of that group fetches it again.
                    Resources.UnloadAsset(clip);
                }
            }
        }
    }
}
