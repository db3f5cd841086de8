/*
 * Holds one session player's profile, state flags and an integer-keyed bag of custom values. The
 * constructors fill every field at once and copy the given custom-data dictionary into a new one,
 * so later changes to the caller's dictionary do not reach this player. AddCustomData then sets
 * single entries. IsCustomDataSame compares two such bags by content, so a caller can tell whether
 * custom data really changed.
 */
using System.Collections.Generic;

namespace CommonComponent
{
    /// <summary>
    /// A player of the multiplayer session as the network layer knows it, with app-defined custom data.
    /// </summary>
    public class PlayerInfo
    {
        /// <summary>
        /// Kind of player data that changed.
        /// </summary>
        public enum DataType
        {
            IsMute,
            IsAccepted,
            IsRoomOwner,
            CustomData
        }

        public string playerId;
        public string playerName;
        public int ranking;
        public int wins;
        public int loses;
        public bool isLocal;
        public int vrHeadSetDevice;
        public bool isMute;
        public byte[] picture;
        public int orderingOnLeaderboard;
        public int playerNetworkId;
        public int avatarId;
        public bool isAccepted;
        public bool isRoomOwner;
        /// <summary>
        /// Starts empty so that a default-constructed player can take AddCustomData at once; the
        /// full constructor always replaces it with its own dictionary.
        /// </summary>
        public Dictionary<int, object> customData = new Dictionary<int, object>();

        public PlayerInfo()
        {
        }

        /// <summary>
        /// Same as the full constructor with no custom data, which leaves the player with a new
        /// empty dictionary.
        /// </summary>
        public PlayerInfo(string playerId, string playerName, int ranking, int wins, int loses, bool isLocal, int vrHeadSetDevice,
            bool isMute, byte[] picture, int orderingOnLeaderboard, int playerNetworkId, int avatarId, bool isAccepted, bool isRoomOwner)
            : this(playerId, playerName, ranking, wins, loses, isLocal, vrHeadSetDevice, null, isMute, picture, orderingOnLeaderboard, playerNetworkId, avatarId, isAccepted, isRoomOwner)
        {
        }

        public PlayerInfo(string playerId, string playerName, int ranking, int wins, int loses, bool isLocal, int vrHeadSetDevice,
            Dictionary<int, object> customData, bool isMute, byte[] picture, int orderingOnLeaderboard, int playerNetworkId, int avatarId,
            bool isAccepted, bool isRoomOwner)
        {
            this.playerId = playerId;
            this.playerName = playerName;
            this.ranking = ranking;
            this.wins = wins;
            this.loses = loses;
            this.isLocal = isLocal;
            this.vrHeadSetDevice = vrHeadSetDevice;
            // Shallow copy: keys and value references are copied, so a mutable value such as an
            // array is still shared with the caller; null gives an empty dictionary.
            this.customData = customData != null ? new Dictionary<int, object>(customData) : new Dictionary<int, object>();
            this.isMute = isMute;
            // Stored as passed, without copying.
            this.picture = picture;
            this.orderingOnLeaderboard = orderingOnLeaderboard;
            this.playerNetworkId = playerNetworkId;
            this.avatarId = avatarId;
            this.isAccepted = isAccepted;
            this.isRoomOwner = isRoomOwner;
        }

        public void AddCustomData(int key, object value)
        {
            // Indexer assignment adds a new key or overwrites an existing one, so setting key 3
            // twice keeps only the later value.
            customData[key] = value;
        }

        /// <summary>
        /// True when both hold the same keys with equal values (arrays compared item by item).
        /// </summary>
        public static bool IsCustomDataSame(Dictionary<int, object> oldData, Dictionary<int, object> newData)
        {
            if (oldData == null || newData == null)
            {
                // Both null counts as the same; exactly one null counts as different.
                return oldData == newData;
            }
            // Equal counts plus every old key being found in the new bag means both hold exactly
            // the same keys.
            if (oldData.Count != newData.Count)
            {
                return false;
            }
            foreach (KeyValuePair<int, object> kvp in oldData)
            {
                object newValue;
                if (!newData.TryGetValue(kvp.Key, out newValue))
                {
                    return false;
                }
                // Arrays and tuples compare structurally, so two separate byte arrays {1, 2} are
                // equal, while an array against a non-array new value is unequal.
                System.Collections.IStructuralEquatable array = kvp.Value as System.Collections.IStructuralEquatable;
                if (array != null)
                {
                    if (!array.Equals(newValue, System.Collections.StructuralComparisons.StructuralEqualityComparer))
                    {
                        return false;
                    }
                }
                else if (!Equals(kvp.Value, newValue))
                {
                    // Other values use object.Equals, so a boxed int 5 and a long 5L differ
                    // because their types differ.
                    return false;
                }
            }
            return true;
        }
    }
}
