/*
 * Keeps one settings menu instance in a static field, makes it on the first open and destroys it
 * on close, so the next open builds a fresh one. Opening sets the launch method first, then opens
 * the menu, then switches to the requested page. Section requests reuse this path and then scroll
 * the chosen page.
 */
using UnityEngine;

namespace VRMeeting.Menu
{
    /// <summary>
    /// Opens the settings menu (the app's one PDSGlobalSettingsMenuController, made from the Resources prefab
    /// "PDSGlobalSettingsMenu" the first time) on a page; PreviousOpened keeps the page it showed last.
    /// </summary>
    public static class PDSSettingsMenuHelper
    {
        public enum SettingsPage
        {
            /// <summary>
            /// Has no case in the page switch, so no tab is pressed and the menu keeps the page it
            /// shows. After CloseSettingsMenu that is a newly made instance.
            /// </summary>
            PreviousOpened,
            Privacy,
            General,
            Language,
            Audio,
            Help,
        }

        /// <summary>
        /// A section of a settings page a feature's "try it now" or shortcut opens the menu at.
        /// </summary>
        public enum SettingsSection
        {
            SafeZone,
            ScreenshotResolution,
        }

        private const string settingsMenuPrefabPath = "PDSGlobalSettingsMenu";

        /// <summary>
        /// Static, so all callers share it. It is null before the first open, after a failed prefab
        /// load and after CloseSettingsMenu.
        /// </summary>
        private static PDSGlobalSettingsMenuController settingsMenu;

        public static void OpenSettingsMenu(SettingsPage page, LaunchSettingsMenuMethod method)
        {
            if (settingsMenu == null)
            {
                GameObject prefab = Resources.Load<GameObject>(settingsMenuPrefabPath);
                if (prefab == null)
                {
                    Debug.LogError("[PDSSettingsMenuHelper][OpenSettingsMenu] Settings menu prefab not found: " + settingsMenuPrefabPath);
                    return;
                }
                settingsMenu = Object.Instantiate(prefab).GetComponent<PDSGlobalSettingsMenuController>();
            }

            settingsMenu.SetLaunchSettingsMenuMethod(method);
            settingsMenu.Open();
            // The page is chosen after Open, and each case calls the same tab handler as that
            // page's button.
            switch (page)
            {
                case SettingsPage.Privacy:
                    settingsMenu.OnPrivacySettingPressed();
                    break;
                case SettingsPage.General:
                    settingsMenu.OnGeneralSettingPressed();
                    break;
                case SettingsPage.Language:
                    settingsMenu.OnLanguageSettingPressed();
                    break;
                case SettingsPage.Audio:
                    settingsMenu.OnAudioSettingPressed();
                    break;
                case SettingsPage.Help:
                    settingsMenu.OnHelpSettingPressed();
                    break;
            }
        }

        /// <summary>Closes the settings menu if one is open.</summary>
        public static void CloseSettingsMenu()
        {
            if (settingsMenu == null)
            {
                return;
            }
            settingsMenu.Close();
            // Unity destroys the GameObject at the end of the frame. The field is cleared now, so
            // the next open makes a new instance.
            Object.Destroy(settingsMenu.gameObject);
            settingsMenu = null;
        }

        /// <summary>
        /// Opens the settings menu at the section (the safe zone on the privacy page, the screenshot resolution on the
        /// general page).
        /// </summary>
        public static void OpenSettingsMenuSection(SettingsSection section, LaunchSettingsMenuMethod method)
        {
            Debug.Log("[PDSSettingsMenuHelper][OpenSettingsMenuSection] section: " + section);
            // PreviousOpened is used because each GoTo method switches to its own page anyway.
            OpenSettingsMenu(SettingsPage.PreviousOpened, method);
            if (settingsMenu == null)
            {
                return;
            }
            // Any section other than SafeZone takes the screenshot resolution branch.
            if (section == SettingsSection.SafeZone)
            {
                settingsMenu.GoToSafeZoneSection();
            }
            else
            {
                settingsMenu.GoToScreenshotResolutionSection();
            }
        }

        /// <summary>
        /// True while the settings menu is open.
        /// </summary>
        public static bool IsSettingsMenuExist()
        {
            // False when there is no instance, or when it or any parent is inactive.
            return settingsMenu != null && settingsMenu.gameObject.activeInHierarchy;
        }
    }
}
