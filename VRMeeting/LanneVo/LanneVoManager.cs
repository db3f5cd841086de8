/*
 * Scene-wide settings for the avatar system, reached through a lazily found or created singleton.
 * Its serialized switches control self-avatar facial animation, SRanipal face and eye tracking and
 * the sitting pose, which other code reads through properties. It also holds the avatar and chair
 * prefabs and effects, per-region chair settings, and a coroutine that preloads animator
 * controllers.
 */
using System.Collections;
using UnityEngine;

namespace LanneVo
{
    /// <summary>The avatar SDK's scene-wide settings: facial tracking switches, the sitting pose, chair and effect prefabs.</summary>
    public class LanneVoManager : MonoBehaviour
    {
        private static LanneVoManager s_Instance;

        [SerializeField] private bool isEnableSelfAvatarFacial = true;
        [SerializeField] private bool isAutoEnableSRanipal = true;
        [SerializeField] private bool isEnableSRanipalFacialTracking = true;
        [SerializeField] private bool isEnableSRanipalEyeTracking = true;
        [SerializeField] private bool isEnableSittingPose = true;
        [SerializeField] private GameObject avatarAppearVFXPrefab;
        [SerializeField] private GameObject chairPrefab;
        [SerializeField] private GameObject chairAppearVFXPrefab;
        [SerializeField] private GameObject chairDisappearVFXPrefab;
        [SerializeField] private ChairPrefabSetting[] chairPrefabSettings;

        public static LanneVoManager instance
        {
            get
            {
                // The first access searches the scene; if none exists, a new GameObject named
                // LanneVoManager receives one.
                if (s_Instance == null)
                {
                    s_Instance = FindObjectOfType<LanneVoManager>();
                    if (s_Instance == null)
                    {
                        // The created manager has only serialized defaults: every switch true and
                        // every prefab null.
                        s_Instance = new GameObject(typeof(LanneVoManager).Name).AddComponent<LanneVoManager>();
                    }
                }
                return s_Instance;
            }
        }

        public bool IsEnableSelfAvatarFacial { get => isEnableSelfAvatarFacial; set => isEnableSelfAvatarFacial = value; }
        public bool IsAutoEnableSRanipal { get => isAutoEnableSRanipal; set => isAutoEnableSRanipal = value; }
        public bool IsEnableSRanipalFacialTracking { get => isEnableSRanipalFacialTracking; set => isEnableSRanipalFacialTracking = value; }
        public bool IsEnableSRanipalEyeTracking { get => isEnableSRanipalEyeTracking; set => isEnableSRanipalEyeTracking = value; }
        /// <summary>
        /// Read each frame by LanneVoPoseDetector; turning it off stops all sit and stand switching
        /// there.
        /// </summary>
        public bool IsEnableSittingPose { get => isEnableSittingPose; set => isEnableSittingPose = value; }
        public GameObject AvatarAppearVFXPrefab { get => avatarAppearVFXPrefab; set => avatarAppearVFXPrefab = value; }
        public GameObject ChairPrefab { get => chairPrefab; set => chairPrefab = value; }
        public GameObject ChairAppearVFXPrefab { get => chairAppearVFXPrefab; set => chairAppearVFXPrefab = value; }
        public GameObject ChairDisappearVFXPrefab { get => chairDisappearVFXPrefab; set => chairDisappearVFXPrefab = value; }
        /// <summary>Chairs by chair index (regions of the room); a chair index outside them uses the default chair.</summary>
        public ChairPrefabSetting[] ChairPrefabSettings { get => chairPrefabSettings; set => chairPrefabSettings = value; }

        /// <summary>Loads the avatar animator controllers ahead of the first avatar (see AvatarAnimationUtils).</summary>
        public IEnumerator LoadAnimationDataAsync()
        {
            // Requests one animator controller per skeleton and hand-mode pair, yielding a frame
            // after each to spread the cost over frames.
            foreach (SkeletonType skeleton in System.Enum.GetValues(typeof(SkeletonType)))
            {
                foreach (HandMode hand in System.Enum.GetValues(typeof(HandMode)))
                {
                    AvatarAnimationUtils.GetAnimatorController(skeleton, hand);
                    yield return null;
                }
            }
        }

        /// <summary>One selectable chair: its prefab and the effects played when it appears and disappears.</summary>
        [System.Serializable]
        public class ChairPrefabSetting
        {
            /// <summary>
            /// A null field here has no fallback inside this class.
            /// </summary>
            public GameObject chairPrefab;
            public GameObject chairAppearVFXPrefab;
            public GameObject chairDisappearVFXPrefab;
        }
    }
}
