/*
 * A ScriptableObject asset that maps each UI kind to an enter clip and an exit clip. Play picks
 * the clip and hands it to one shared AudioSource, which it makes on first use. A missing entry or
 * clip plays nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VRMeeting
{
    /// <summary>
    /// The sounds of the UI: for each kind of UI object, the clip played when the pointer enters it (or it opens) and
    /// when it exits (or it closes).
    /// </summary>
    public class AudioUiController : ScriptableObject
    {
        public enum AudioType
        {
            SyncMenu,
        }

        public enum PointerType
        {
            Enter,
            Exit,
        }

        [Serializable]
        public class AudioUiClips
        {
            public AudioType audioType;
            public AudioClip enterClip;
            public AudioClip exitClip;
        }

        public List<AudioUiClips> clips = new List<AudioUiClips>();

        private AudioSource audioSource;

        public void Play(AudioType audioType, PointerType pointerType)
        {
            // If the list holds the same type twice, the first entry wins.
            AudioUiClips entry = clips.Find(c => c.audioType == audioType);
            AudioClip clip = entry == null ? null : (pointerType == PointerType.Enter ? entry.enterClip : entry.exitClip);
            if (clip == null)
            {
                return;
            }
            // The source lives on its own object that is kept across scene loads. The field is not
            // serialized, so a new source is made whenever it is null or its object was destroyed.
            // Sharing one source means a new clip cuts off the clip that is playing.
            if (audioSource == null)
            {
                GameObject player = new GameObject("[AudioUiController]");
                DontDestroyOnLoad(player);
                audioSource = player.AddComponent<AudioSource>();
                audioSource.playOnAwake = false;
            }
            audioSource.clip = clip;
            audioSource.Play();
        }
    }
}
