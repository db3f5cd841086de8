/*
 * Immutable message pairing a SettingsItemId with its new value, both set once.
 */
namespace VRMeeting.Events.PDS
{
	public class PDSSettingsChangedEvent
	{
		public readonly SettingsItemId settingItemId;
		/// <summary>
		/// Typed as object, so a receiver must cast it, and a wrong cast throws at runtime.
		/// </summary>
		public readonly object newSettingValue;

		public PDSSettingsChangedEvent(SettingsItemId settingItemId, object newSettingValue)
		{
			this.settingItemId = settingItemId;
			this.newSettingValue = newSettingValue;
		}
	}
}
