/*
 * Holds the app's prefab references in two forms: groups of prefabs filled in the inspector, and
 * typed views of the sets a VRMeetingPrefabLoader loads on request. The Load methods start a load
 * only when that set is not already loading, and OnPrefabLoaded clears the mark when the loader
 * calls back and logs whether the set ended up loaded. The static instance is set in Awake, looked
 * up in the scene if it is read before then, and cleared when its object is destroyed. The set
 * properties and load flags ask the loader directly each time they are read.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using VRMeeting.CommonPrefabs;
using VRMeeting.InitPrefabs;
using VRMeeting.InMeetingPrefabs;
using VRMeeting.LobbyPrefabs;

namespace VRMeeting
{
    /// <summary>
    /// The app's prefabs: the prefab sets VRMeetingPrefabLoader loads (init at start, common and lobby from the
    /// lobby on, in-meeting for a room) and the prefabs the scene wires to the manager itself.
    /// </summary>
    public class VRMeetingPrefabManager : MonoBehaviour
    {
        /// <summary>
        /// Each group is a [Serializable] class so Unity shows and saves it as a foldout of these
        /// fields; nothing in this class reads them, other code reaches them through the category
        /// fields below.
        /// </summary>
        [Serializable]
        public class DevicePrefabs
        {
            public GameObject altatroPortalDevicePrefab;
            public GameObject annotationDevicePrefab;
            public GameObject controllerStatusPrefab;
            public GameObject draw3DDevicePrefab;
            public GameObject emojiDevicePrefab;
            public GameObject freeUserUsageDevicePrefab;
            public GameObject hostControlDevicePrefab;
            public GameObject laserPenPrefab;
            public GameObject localMicDevicePrefab;
            public GameObject localSpeechToTextDevicePrefab;
            public GameObject meetingMinutesDevicePrefab;
            public GameObject modelViewingDevicePrefab;
            public GameObject noteDevicePrefab;
            public GameObject participantInfoDevicePrefab;
            public GameObject pdsStackUiDevicePrefab;
            public GameObject safeZoneDevicePrefab;
            public GameObject screenCaptureNetworkDevice;
            public GameObject syncMenuDevicePrefab;
            public GameObject tableDevice;
            public GameObject tutorialDeviceSurvivalGuidePrefab;
            public GameObject tutorialDeviceSurvivalGuideForPersonalOfficePrefab;
            public GameObject tutorialDeviceSurvivalGuideForPersonalSpacePrefab;
            public GameObject userInVideo360ModeDevicePrefab;
            public GameObject userRoleDevicePrefab;
            public GameObject webAndVirtualDestopDevicePrefab;
            public GameObject whiteboardDevicePrefab;
        }

        [Serializable]
        public class HandTrackingPrefabs
        {
            public GameObject teleportCircularProgressBarPrefab;
            public GameObject teleportRotateUIPrefab;
        }

        [Serializable]
        public class MenuPrefabs
        {
            public GameObject avatarMirrorPrefab;
            public GameObject avatarOutfitSelectionMenuPrefab;
            public GameObject avatarSelectionMenuPrefab;
            public GameObject calibrationMenuPrefab;
            public GameObject heightInformationMenuPrefab;
            public GameObject languageSelectionMenu;
            public GameObject modelLoadingMenuPrefab;
            public GameObject portalMenuPrefab;
            public GameObject poseSelectionMenuPrefab;
            public GameObject request3DModelControlUiPrefab;
            public GameObject requestWindowControlUiPrefab;
            public GameObject waitForAvatarDataDownloadMenuPrefab;
        }

        [Serializable]
        public class NewLobbyMenuPrefabs
        {
            public GameObject avatarSelectPrefab;
            public GameObject landingPrefab;
            public GameObject versionCheckBoard;
        }

        [Serializable]
        public class NotePrefabs
        {
            public GameObject imgaeNotePrefab;
            public GameObject textNotePrefab;
        }

        [Serializable]
        public class PDSStackUiPrefabs
        {
            public GameObject pdsStackUiCntWinModelTemplate;
            public GameObject pdsStackUiCntWinMovTemplate;
            public GameObject pdsStackUiCntWinPdfTemplate;
            public GameObject pdsStackUiCntWinPicTemplate;
            public GameObject pdsStackUiCntWinPptTemplate;
            public GameObject pdsStackUiCntWinVirtualDesktopTemplate;
            public GameObject pdsStackUiCntWinWebPageTemplate;
            public GameObject pdsStackUiCntWinWhiteboardTemplate;
        }

        /// <summary>
        /// One chair with its appear and disappear effects; PropPrefabs keeps an array of these
        /// beside its single chairPrefab.
        /// </summary>
        [Serializable]
        public class ChairInRegionPrefabSetting
        {
            public GameObject chairPrefab;
            public GameObject chairAppearVFXPrefab;
            public GameObject chairDisappearVFXPrefab;
        }

        [Serializable]
        public class PropPrefabs
        {
            public GameObject chairPrefab;
            public ChairInRegionPrefabSetting[] chairInRegionPrefabSettings;
        }

        [Serializable]
        public class ToolPrefabs
        {
            public GameObject screenCaptureNetworkPrefab;
        }

        private static VRMeetingPrefabManager _instance;

        public static VRMeetingPrefabManager instance
        {
            get
            {
                // The scene lookup covers reads before Awake has run or after the stored manager
                // was destroyed, since Unity's overloaded == makes a destroyed object compare
                // equal to null; it still gives null when no active manager is in the loaded
                // scenes.
                if (_instance == null)
                {
                    _instance = FindObjectOfType<VRMeetingPrefabManager>();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Filled in the inspector; Awake falls back to a loader on the same GameObject.
        /// </summary>
        [SerializeField]
        private VRMeetingPrefabLoader prefabLoader;

        public DevicePrefabs DevicePrefabsCategory = new DevicePrefabs();
        public HandTrackingPrefabs HandTrackingPrefabsCategory = new HandTrackingPrefabs();
        public MenuPrefabs MenuPrefabsCategory = new MenuPrefabs();
        public NewLobbyMenuPrefabs NewLobbyMenuPrefabsCategory = new NewLobbyMenuPrefabs();
        public NotePrefabs NotePrefabsCategory = new NotePrefabs();
        public PDSStackUiPrefabs PDSStackUiPrefabsCategory = new PDSStackUiPrefabs();
        public PropPrefabs PropPrefabsCategory = new PropPrefabs();
        public ToolPrefabs ToolPrefabsCategory = new ToolPrefabs();

        public InitPrefabSettings InitPrefab
        {
            // The as cast gives null when the loader returns nothing for the set or an object of
            // another type, so readers should check the result before use.
            get { return prefabLoader.GetPrefabAssets(PrefabSourceType.InitPrefab) as InitPrefabSettings; }
        }

        public CommonPrefabSettings CommonPrefab
        {
            get { return prefabLoader.GetPrefabAssets(PrefabSourceType.CommonPrefab) as CommonPrefabSettings; }
        }

        public LobbyPrefabSettings LobbyPrefab
        {
            get { return prefabLoader.GetPrefabAssets(PrefabSourceType.LobbyPrefab) as LobbyPrefabSettings; }
        }

        public InMeetingPrefabSettings InMeetingPrefab
        {
            get { return prefabLoader.GetPrefabAssets(PrefabSourceType.InMeetingPrefab) as InMeetingPrefabSettings; }
        }

        public bool IsCommonPrefabLoaded
        {
            // Asked of the loader, not of the loading set, so the flag stays true after a load
            // although the loading mark is cleared by then.
            get { return prefabLoader.isLoaded(PrefabSourceType.CommonPrefab); }
        }

        public bool IsLobbyPrefabLoaded
        {
            get { return prefabLoader.isLoaded(PrefabSourceType.LobbyPrefab); }
        }

        public bool IsInMeetingPrefabLoaded
        {
            get { return prefabLoader.isLoaded(PrefabSourceType.InMeetingPrefab); }
        }

        private void Awake()
        {
            // Set in Awake, before Start loads anything, so the Start of other objects in the
            // scene can already reach the manager; a later manager's Awake takes the static over.
            _instance = this;
            if (prefabLoader == null)
            {
                prefabLoader = GetComponent<VRMeetingPrefabLoader>();
            }
        }

        // Sets being loaded: a set asked for again while it loads is not loaded a second time (the loader would add it twice).
        private readonly HashSet<PrefabSourceType> loading = new HashSet<PrefabSourceType>();

        private void Start()
        {
            // The init set and the common set (the confirm dialogs, message menus) load at start: the boot states
            // already open dialogs and error menus from the common set. LoadCommonResourceState asks for the common
            // set again with the lobby set; a set that is loaded is not loaded twice.
            prefabLoader.LoadInitPrefab(() => OnPrefabLoaded(PrefabSourceType.InitPrefab));
            // Goes through the guard, so another LoadCommonPrefab call while this load runs is
            // dropped; the init set is not tracked by the guard.
            LoadCommonPrefab();
        }

        private void OnDestroy()
        {
            // A manager that is no longer the registered one leaves the static alone when it is
            // destroyed.
            if (_instance == this)
            {
                _instance = null;
            }
        }

        public void LoadCommonPrefab()
        {
            // Add gives false while the set is in flight: LoadCommonPrefab from Start and again
            // from LoadCommonResourceState before the first load finishes starts a single load.
            if (loading.Add(PrefabSourceType.CommonPrefab))
            {
                prefabLoader.LoadCommonPrefab(() => OnPrefabLoaded(PrefabSourceType.CommonPrefab));
            }
        }

        public void LoadLobbyPrefab()
        {
            if (loading.Add(PrefabSourceType.LobbyPrefab))
            {
                prefabLoader.LoadLobbyPrefab(() => OnPrefabLoaded(PrefabSourceType.LobbyPrefab));
            }
        }

        public void LoadInMeetingPrefab()
        {
            if (loading.Add(PrefabSourceType.InMeetingPrefab))
            {
                prefabLoader.LoadInMeetingPrefab(() => OnPrefabLoaded(PrefabSourceType.InMeetingPrefab));
            }
        }

        private void OnPrefabLoaded(PrefabSourceType type)
        {
            // The mark is cleared on every callback, loaded or not, so a later request reaches the
            // loader again and the log shows the outcome; if the loader never calls back, the set
            // stays marked and later requests are dropped.
            loading.Remove(type);
            Debug.LogFormat("[VRMeetingPrefabManager] {0} loaded: {1}", type, prefabLoader.isLoaded(type));
        }
    }
}
