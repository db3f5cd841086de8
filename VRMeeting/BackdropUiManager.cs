/*
 * One backdrop renderer, reached through a lazy singleton. Showing it sets its render queue one
 * below the menu's queue and activates it; hiding deactivates it. Each enum member's value is a
 * menu's render queue.
 */
using UnityEngine;

namespace VRMeeting
{
    /// <summary>
    /// The dark backdrop shown behind a modal menu: drawn just before the given render queue, so only that menu
    /// stays bright, and hidden again when the menu goes.
    /// </summary>
    public class BackdropUiManager : MonoBehaviour
    {
        public enum BackdropUiId
        {
            CommonConfirmMessageMenuController = 3079,
        }

        [SerializeField]
        private Renderer backdrop;

        private static BackdropUiManager backdropUiManager;

        public static BackdropUiManager instance
        {
            get
            {
                // Looks for a manager in the scene first and makes a new bare one only if none is
                // found. Once the cached manager is destroyed, it is looked up again.
                if (!backdropUiManager)
                {
                    backdropUiManager = FindObjectOfType(typeof(BackdropUiManager)) as BackdropUiManager;
                    if (!backdropUiManager)
                    {
                        backdropUiManager = new GameObject("BackdropUiManager").AddComponent<BackdropUiManager>();
                    }
                }
                return backdropUiManager;
            }
        }

        public void ShowBackdropUi(BackdropUiId id)
        {
            ShowBackdropUi((int)id);
        }

        public void ShowBackdropUi(int renderQueueOfMenu)
        {
            // Unity draws lower queues first, so 3079 puts the backdrop at 3078, behind the menu.
            // Reading material gives this renderer its own copy of the material.
            backdrop.material.renderQueue = renderQueueOfMenu - 1;
            backdrop.gameObject.SetActive(true);
        }

        public void HideBackdropUi()
        {
            backdrop.gameObject.SetActive(false);
        }
    }
}
