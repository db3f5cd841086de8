/*
 * id picks the model as a 64-bit number, and data carries the model's state as text.
 */
using System;

namespace VRMeeting.Session
{
    /// <summary>
    /// Body of the requests that update or remove one shared 3D model of the content room (and the model as answered).
    /// </summary>
    [Serializable]
    public class UpdateOrRemoveContentRoomModelInput
    {
        public string roomId;
        public string token;
        public long id;
        public string data;
    }
}
