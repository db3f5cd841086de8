/*
 * Holds scene asset paths set in the inspector and turns them into scene names, which are the file
 * names without extension. Awake copies the roomScenes array into a dictionary keyed by room key.
 * RoomSceneName and RoomSceneKey then translate between keys and scene names, and both fall back
 * to the "Default" entry. Awake must run before either lookup, or the dictionary is empty.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

namespace VRMeeting.Scenes
{
    [System.Serializable]
    public class RoomSceneInfo
    {
        public string key = string.Empty;
        public string path = string.Empty;
    }

    public class VRMeetingSceneConfig : MonoBehaviour
    {
        #region public Fields

        [SerializeField]
        public string sceneConfigName = "[Scene config name]";
        [SerializeField]
        public string initScenePath;

        [SerializeField]
        public string userLoginScenePath;
        [SerializeField]
        public string logoScenePath;
        [SerializeField]
        public string lobbyScenePath;

        [SerializeField]
        public RoomSceneInfo[] roomScenes;
        #endregion

        #region private Fields
        /// <summary>
        /// Maps room key to scene path; it is filled only in Awake, from roomScenes.
        /// </summary>
        private Dictionary<string, string> roomSceneDict = new Dictionary<string, string>();
        #endregion

        #region Getter

        public string SceneConfigName
        {
            get
            {
                return sceneConfigName;
            }
        }

        public string InitSceneName
        {
            get
            {
                // For example, "Assets/Scenes/Init.unity" gives "Init".
                return Path.GetFileNameWithoutExtension(initScenePath);
            }
        }

        public string UserLoginSceneName
        {
            get
            {
                return Path.GetFileNameWithoutExtension(userLoginScenePath);
            }
        }

        public string LogoSceneName
        {
            get
            {
                return Path.GetFileNameWithoutExtension(logoScenePath);
            }
        }

        public string LobbySceneName
        {
            get
            {
                return Path.GetFileNameWithoutExtension(lobbyScenePath);
            }
        }
        #endregion

        #region public Methods

        /// <summary>
        /// Null, empty or unknown keys resolve to the "Default" entry. If no room has the key
        /// "Default", the indexer throws KeyNotFoundException.
        /// </summary>
        public string RoomSceneName(string key)
        {
            if(string.IsNullOrEmpty(key))
            {
                Debug.LogError("[VRMeetingSceneConfig::RoomSceneName] The key is null, use default room.");
                return Path.GetFileNameWithoutExtension(roomSceneDict["Default"]);
            }
            if(!roomSceneDict.ContainsKey(key))
            {
                Debug.LogError("[VRMeetingSceneConfig::RoomSceneName] The key is not found in the dictionary: " + key + " , use default room.");
                return Path.GetFileNameWithoutExtension(roomSceneDict["Default"]);
            }
            return Path.GetFileNameWithoutExtension(roomSceneDict[key]);
        }

        /// <summary>
        /// Reverse lookup by scene name. It lowercases each entry's file name and compares it with
        /// name as given, so name must already be lowercase to match. If several keys share one
        /// scene, the key returned depends on dictionary enumeration order. When nothing matches,
        /// the result is "Default".
        /// </summary>
        public string RoomSceneKey (string name)
        {
            foreach(KeyValuePair<string, string> kvp in roomSceneDict)
            {
                // get the file name without extension
                string file = Path.GetFileNameWithoutExtension(kvp.Value);
                // convert to lower case
                file = file.ToLower();
                if(file == name)
                {
                    // For these two scenes, the "Default" entry is reported under the key "2
                    // Bears" instead of "Default".
                    if(file == "pcroomscene"  && kvp.Key == "Default")
                    {
                        return "2 Bears";
                    }
                    else if(file == "mobileroomscenenew"  && kvp.Key == "Default")
                    {
                        return "2 Bears";
                    }
                    return kvp.Key;
                }
            }

            return "Default";
        }
        #endregion

        #region Overrides
        private void Awake()
        {
            foreach(RoomSceneInfo sceneInfo in roomScenes)
            {
                // A duplicate key makes Add throw ArgumentException, which stops the rest of
                // roomScenes from loading.
                roomSceneDict.Add(sceneInfo.key, sceneInfo.path);
            }
        }
        #endregion
    }
}
