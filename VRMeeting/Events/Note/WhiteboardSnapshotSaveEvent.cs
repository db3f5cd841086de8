/*
 * A request class and a result class for saving whiteboard snapshots; both are keyed by a long
 * uid, so a result can be matched to its request.
 */
using UnityEngine;

namespace VRMeeting.Events.Note
{
    public class WhiteboardSnapshotSaveEvent
    {
        public readonly long uid;
        public readonly Texture2D texture2D;
        public readonly string fileName;

        public WhiteboardSnapshotSaveEvent(long uid, Texture2D texture2D, string fileName)
        {
            this.uid = uid;
            this.texture2D = texture2D;
            this.fileName = fileName;
        }
    }

    public class WhiteboardSnapshotSaveResultEvent
    {
        public readonly long uid;
        /// <summary>
        /// isSucc flags the outcome, and data is the string that comes back with it.
        /// </summary>
        public readonly bool isSucc;
        public readonly string data;

        public WhiteboardSnapshotSaveResultEvent(long uid, bool isSucc, string data)
        {
            this.uid = uid;
            this.isSucc = isSucc;
            this.data = data;
        }
    }
}
