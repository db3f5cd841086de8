/*
 * Scrolls the privacy page's list so the safe zone section sits at the top of the view, and keeps
 * the launch method the settings menu passes down. It has no view or model of its own.
 */
using UnityEngine;
using UnityEngine.UI;

namespace VRMeeting.Menu
{
    /// <summary>
    /// The privacy page of the settings menu; it can be opened scrolled to its safe zone section, and knows how the
    /// user came to the settings menu.
    /// </summary>
    public class PDSPrivacySettingsMenuController : MenuController
    {
        [SerializeField] private ScrollRect scrollRect;
        [SerializeField] private RectTransform safeZoneSection;

        /// <summary>
        /// Stays Manually until the settings menu passes its own launch method in.
        /// </summary>
        private LaunchSettingsMenuMethod launchMethod = LaunchSettingsMenuMethod.Manually;

        protected override void SetMenuView(MenuView view)
        {
        }

        protected override void CreateMenuModel()
        {
        }

        public void GoToSafeZoneSection()
        {
            // Returns without scrolling when any of these references is missing.
            if (scrollRect == null || safeZoneSection == null || scrollRect.content == null)
            {
                return;
            }
            // The content scrolls by its height less the view's: the section's top goes to the view's top.
            RectTransform view = scrollRect.viewport != null ? scrollRect.viewport : (RectTransform)scrollRect.transform;
            float scrollHeight = scrollRect.content.rect.height - view.rect.height;
            float sectionTop = -safeZoneSection.anchoredPosition.y;
            // Example: content height 1500 and view height 500 give scrollHeight 1000, and a
            // section at y -400 gives 1 - 400/1000 = 0.6. Content that fits inside the view stays
            // at the top, 1.
            scrollRect.verticalNormalizedPosition = scrollHeight <= 0 ? 1f : Mathf.Clamp01(1f - sectionTop / scrollHeight);
        }

        public void SetLaunchSettingsMenuMethod(LaunchSettingsMenuMethod method)
        {
            launchMethod = method;
        }
    }
}
