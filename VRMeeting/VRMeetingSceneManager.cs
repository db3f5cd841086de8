/*
 * Maps VRMeetingScene values to scene names and room scene names back to their keys, asking the
 * VRMeetingSceneConfig for every answer, and owns the rooms' LogoManager. The config comes from
 * the Inspector or, failing that, from a search of the loaded scenes when Awake runs.
 */
using UnityEngine;
using VRMeeting.Scenes;

namespace VRMeeting
{
    /// <summary>
    /// Names of the app's scenes, from the scene config the first scene holds.
    /// </summary>
    public class VRMeetingSceneManager : MonoBehaviour
    {
        private static VRMeetingSceneManager _instance;

        public static VRMeetingSceneManager instance
        {
            get
            {
                // Searches the loaded scenes only when no manager has registered yet or the
                // registered one was destroyed; returns null if none exists.
                if (_instance == null)
                {
                    _instance = FindObjectOfType<VRMeetingSceneManager>();
                }
                return _instance;
            }
        }

        [SerializeField]
        private VRMeetingSceneConfig sceneConfig;

        private void Awake()
        {
            _instance = this;
            if (sceneConfig == null)
            {
                sceneConfig = FindObjectOfType<VRMeetingSceneConfig>();
            }
        }

        private void OnDestroy()
        {
            if (_instance == this)
            {
                _instance = null;
            }
        }

        /// <summary>The scene name of a scene; for the room scene, the room scene of the key.</summary>
        public string GetNameOfScene(VRMeetingScene scene, string roomSceneKey)
        {
            // Every value other than the four named ones, RoomScene included, falls to default,
            // which is the only case that uses roomSceneKey; the other cases ignore it.
            switch (scene)
            {
                case VRMeetingScene.InitScene:
                    return sceneConfig.InitSceneName;
                case VRMeetingScene.UserLoginScene:
                    return sceneConfig.UserLoginSceneName;
                case VRMeetingScene.LogoScene:
                    return sceneConfig.LogoSceneName;
                case VRMeetingScene.LobbyScene:
                    return sceneConfig.LobbySceneName;
                default:
                    return sceneConfig.RoomSceneName(roomSceneKey);
            }
        }

        /// <summary>The room scene key of a room scene name.</summary>
        public string GetKeyOfScene(string sceneName)
        {
            return sceneConfig.RoomSceneKey(sceneName);
        }

        /// <summary>
        /// Created with the manager and never replaced, so every reader of LogoManager gets the
        /// same object for the manager's life.
        /// </summary>
        private readonly LogoManager logoManager = new LogoManager();

        /// <summary>The logo of the rooms.</summary>
        public LogoManager LogoManager
        {
            get { return logoManager; }
        }
    }
}
