/*
 * Immutable message holding one SubregionDevice reference, set once by the constructor.
 */
namespace VRMeeting.Events.RoomSubregion
{
	/// <summary>
	/// Raised when a <see cref="VRMeeting.RoomSubregion.SubregionDevice"/> registers itself.
	/// </summary>
	public class RegisterSubregionDeviceEvent
	{
		/// <summary>
		/// Fully qualified because a bare RoomSubregion here would resolve to this event namespace
		/// instead of VRMeeting.RoomSubregion.
		/// </summary>
		public readonly VRMeeting.RoomSubregion.SubregionDevice device;

		public RegisterSubregionDeviceEvent(VRMeeting.RoomSubregion.SubregionDevice device)
		{
			this.device = device;
		}
	}
}
