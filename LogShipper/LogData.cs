/*
 * Holds, in read-only fields, what one upload needs: the target server, the app and platform
 * names, the room, the destination path on the server, and the local files to send.
 */
namespace LogShipper
{
	public class LogData
	{
		public readonly string serverUrl;
		public readonly string appName;
		public readonly string roomId;
		public readonly string platform;
		public readonly string destLogPathOnServer;
		public readonly string[] localLogPaths;
		
		public LogData(string serverUrl, string appName, string roomId, string platform, string destLogPathOnServer, string[] localLogPaths)
		{
			this.serverUrl = serverUrl;
			this.appName = appName;
			this.roomId = roomId;
			this.platform = platform;
			this.destLogPathOnServer = destLogPathOnServer;
			this.localLogPaths = localLogPaths;
		}
	}
}
