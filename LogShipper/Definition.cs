/*
 * Shared constants for uploads; categoryList fills the form's category drop-down, in this order.
 */
namespace LogShipper
{
	public static class Definition
	{
		public const string protocolVersion = "2";
		public const string appName = "Sync";
		public const string platform = "Windows";

		public const string serverUrl = "https://logs.example:554/";

		public static string[] categoryList =
		{
			"Common",
			"Avatar",
			"Network",
			"Server",
			"UI",
			"Video",
			"Crash",
		};
	}
}
