/*
 * Keeps a set of co-owner ids inside one comma-joined string, so the class serializes as two plain
 * string fields. Every query or change splits that string into a list, works on the list and, for
 * changes, joins it back. Empty pieces are dropped on each split, so stray commas disappear after
 * the next add or remove.
 */
using System.Collections.Generic;

namespace VRMeeting.ModelInteraction
{
    /// <summary>
    /// Who may control a shared model with its owner (co-owners: comma separated ids, as the server keeps them) and
    /// who is asking to now.
    /// </summary>
    [System.Serializable]
    public class ModelCoOwnerData
    {
        private const char CoOwnerIdSeparator = ',';

        public string coOwnerIds = string.Empty;
        public string requestingUser = string.Empty;

        /// <summary>
        /// For example, "a,,b" yields [a, b], and a null or empty string gives an empty list.
        /// </summary>
        private List<string> GetCoOwnerIdList()
        {
            List<string> ids = new List<string>();
            if (!string.IsNullOrEmpty(coOwnerIds))
            {
                foreach (string id in coOwnerIds.Split(CoOwnerIdSeparator))
                {
                    if (!string.IsNullOrEmpty(id))
                    {
                        ids.Add(id);
                    }
                }
            }
            return ids;
        }

        public bool IsCoOwnerEmpty()
        {
            return GetCoOwnerIdList().Count == 0;
        }

        public bool HasCoOwnerId(string inId)
        {
            return !string.IsNullOrEmpty(inId) && GetCoOwnerIdList().Contains(inId);
        }

        public void AddCoOwnerId(string inId)
        {
            // Skipping duplicates keeps each id once; for example, adding b to "a,b" leaves the
            // string unchanged.
            if (string.IsNullOrEmpty(inId) || HasCoOwnerId(inId))
            {
                return;
            }
            List<string> ids = GetCoOwnerIdList();
            ids.Add(inId);
            coOwnerIds = string.Join(CoOwnerIdSeparator.ToString(), ids);
        }

        public void RemoveCoOwnerId(string inId)
        {
            List<string> ids = GetCoOwnerIdList();
            // Removes every copy of the id; for an absent id the string is still rejoined, which
            // drops any empty pieces.
            ids.RemoveAll(id => id == inId);
            coOwnerIds = string.Join(CoOwnerIdSeparator.ToString(), ids);
        }
    }
}
