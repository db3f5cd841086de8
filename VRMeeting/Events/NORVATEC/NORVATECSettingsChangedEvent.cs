/*
 * Carries only which 2D menu setting changed, so listeners decide for themselves whether they
 * care.
 */
namespace VRMeeting.Events.NORVATEC
{
    /// <summary>
    /// A setting of the 2D (viewer) menus changed; the menus showing texts read them again when it is the language.
    /// </summary>
    public class NORVATECSettingsChangedEvent
    {
        /// <summary>
        /// Listeners compare this id to the item they care about, such as the language.
        /// </summary>
        public readonly SettingsItemId settingItemId;

        public NORVATECSettingsChangedEvent(SettingsItemId settingItemId)
        {
            this.settingItemId = settingItemId;
        }
    }
}
