/*
 * Carries one outgoing or incoming multiplayer message between the avatar code and the multiplayer
 * manager.
 */
namespace CommonComponent
{
    /// <summary>
    /// A multiplayer message: its receivers, id and serialized payload.
    /// </summary>
    public class MessageInfo
    {
        public NetworkTargets targets;
        public int messageId;
        /// <summary>
        /// The array reference is stored as given, so later changes to it by the caller show in
        /// this message.
        /// </summary>
        public byte[] data;
        public string targetPlayerId;
        public int targetActorId;

        /// <summary>
        /// Callers that address receivers only through NetworkTargets can leave out the player id
        /// and the actor id, which then default to "" and -1.
        /// </summary>
        public MessageInfo(NetworkTargets targets, int messageId, byte[] data, string targetPlayerId = "", int targetActorId = -1)
        {
            this.targets = targets;
            this.messageId = messageId;
            this.data = data;
            this.targetPlayerId = targetPlayerId;
            this.targetActorId = targetActorId;
        }
    }
}
