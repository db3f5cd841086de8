/*
 * One instance is made eagerly and holds a single flag. Listening starts on, and
 * StopListeningInRoomEvents turns it off once; later calls return without logging again.
 */
using UnityEngine;

namespace VRMeeting
{
    /// <summary>
    /// Listens to the in-room events that play a sound effect; the room's disconnection state stops it when the
    /// user leaves the room.
    /// </summary>
    public class AudioSfxsListener
    {
        private static readonly AudioSfxsListener s_instance = new AudioSfxsListener();

        /// <summary>
        /// Nothing in this class sets it back to true, so a stop lasts for the rest of the process.
        /// </summary>
        private bool isListeningInRoomEvents = true;

        public static AudioSfxsListener instance
        {
            get { return s_instance; }
        }

        public void StopListeningInRoomEvents()
        {
            if (!isListeningInRoomEvents)
            {
                return;
            }
            isListeningInRoomEvents = false;
            Debug.Log("[AudioSfxsListener] Stop listening to the in-room events");
        }
    }
}
