/*
 * Immutable message holding a PersonalOfficeRoomInfo list. The list is shared with the sender, not
 * copied, so its contents can still change.
 */
using System.Collections.Generic;
using VRMeeting.NoneVR;

namespace VRMeeting.Events.PersonalOffice
{
	public class PersonalOfficeListUpdateEvent
	{
		public readonly List<PersonalOfficeRoomInfo> roomInfoList;

		public PersonalOfficeListUpdateEvent(List<PersonalOfficeRoomInfo> roomInfoList)
		{
			this.roomInfoList = roomInfoList;
		}
	}
}
