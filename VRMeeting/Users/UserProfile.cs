/*
 * Holds a user's id, platform id and token, name and location as plain mutable fields, and
 * classifies the location as China by a text match that ignores case.
 */
using UnityEngine;

namespace VRMeeting.Users
{
    public sealed class UserProfile
    {
        private string id;
        private string viveportId;
        private string viveportToken;
        private string name;
        private string location;

        public string Id
        {
            get => id;
            set => id = value;
        }

        public string ViveportId
        {
            get => viveportId;
            set => viveportId = value;
        }

        public string ViveportToken
        {
            get => viveportToken;
            set => viveportToken = value;
        }

        public string Name
        {
            get => name;
            set => name = value;
        }
        public string Location
        {
            get => location;
            set => location = value;
        }

        public UserProfile()
        {

        }

        /// <summary>
        /// Sets only id and name, so the other fields stay null until they are assigned through
        /// their properties.
        /// </summary>
        public UserProfile(string id, string name)
        {
            this.id = id;
            this.name = name;
        }

        /// <summary>
        /// Check if the location is china.
        /// </summary>
        /// <returns>True if the location is china, otherwise false.</returns>
        public bool IsLocationChina()
        {
            // A null or empty location counts as not China, and this check also keeps ToLower from
            // being called on null.
            if (string.IsNullOrEmpty(location))
            {
                return false;
            }

            // For example "CN" or "China" matches, while "PRC" does not.
            if (location.ToLower() == "cn" || location.ToLower() == "china")
            {
                return true;
            }

            return false;
        }
    }
}
