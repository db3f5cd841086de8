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

        private LaunchSettingsMenuMethod launchMethod = LaunchSettingsMenuMethod.Manually;

        protected override void SetMenuView(MenuView view)
        {
        }

        protected override void CreateMenuModel()
        {
        }

        public void GoToSafeZoneSection()
        {
            if (scrollRect == null || safeZoneSection == null || scrollRect.content == null)
            {
                return;
            }
            float contentHeight = scrollRect.content.rect.height;
            float sectionTop = -safeZoneSection.anchoredPosition.y;
            scrollRect.verticalNormalizedPosition = contentHeight <= 0 ? 1f : Mathf.Clamp01(1f - sectionTop / contentHeight);
        }

        public void SetLaunchSettingsMenuMethod(LaunchSettingsMenuMethod method)
        {
            launchMethod = method;
        }
    }
}
