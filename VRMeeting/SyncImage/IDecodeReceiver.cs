/*
 * Abstract component contract: receivers are set up with a room, a token and a target object, can
 * be stopped, and are asked whether acknowledgements are overdue.
 */
using UnityEngine;

namespace SyncImage
{
    /// <summary>
    /// Base of the receivers that show a room's stream on a renderer
    /// </summary>
    public abstract class IDecodeReceiver : MonoBehaviour
    {
        public abstract void Setup(string room, string token, GameObject rendererObj);

        public abstract void Stop();

        public abstract bool IsNotAckTooLong();
    }
}
