/*
 * Message bundling a success flag, data and error strings, a UTC time and a screen index; all of
 * its fields are public and can be reassigned.
 */
namespace VRMeeting.Events.RoomDataEvents
{
	public class RequestRoomDataEvent
	{
		/// <summary>
		/// The false and 0 initializers are always overwritten, because the class has only this one
		/// constructor.
		/// </summary>
		public bool success = false;
		public string data;
		public string error;
		public ulong utcTime = 0;
		public int screenIndex;

		public RequestRoomDataEvent(bool inSuccess, string inData, string inError, ulong inUtcTime, int screenIndex)
		{
			success = inSuccess;
			data = inData;
			error = inError;
			utcTime = inUtcTime;
			this.screenIndex = screenIndex;
		}
	}
}
