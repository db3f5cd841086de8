/*
 * Immutable message holding a single on/off flag, fixed at construction.
 */
namespace VRMeeting.Events.PDS
{
	public class PDSPodOnOffSettingChangedEvent
	{
		public readonly bool isOn;

		public PDSPodOnOffSettingChangedEvent(bool isOn)
		{
			this.isOn = isOn;
		}
	}
}
