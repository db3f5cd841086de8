/*
 * Immutable message carrying a single OwnerStatus value, set once by the constructor.
 */
using VRMeeting.UserRole;

namespace VRMeeting.Events.PersonalOffice
{
	public class PersonalOfficeOwnerStatusChangedEvent
	{
		public readonly OwnerStatus ownerStatus;

		public PersonalOfficeOwnerStatusChangedEvent(OwnerStatus ownerStatus)
		{
			this.ownerStatus = ownerStatus;
		}
	}
}
