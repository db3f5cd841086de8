/*
 * Immutable message handing over one UserRoleRtmGhostHandler reference, set once by the
 * constructor.
 */
using VRMeeting.UserRole;

namespace VRMeeting.Events.PersonalOffice
{
	public class ReturnOfficeRTMGhostHandlerEvent
	{
		public readonly UserRoleRtmGhostHandler rtmHandler;

		public ReturnOfficeRTMGhostHandlerEvent(UserRoleRtmGhostHandler rtmHandler)
		{
			this.rtmHandler = rtmHandler;
		}
	}
}
