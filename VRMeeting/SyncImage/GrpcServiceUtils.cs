/*
 * Holds one global, settable address for the web view HTTP service, empty until something assigns
 * it.
 */
namespace SyncImage
{
    /// <summary>
    /// The addresses of the image relay services: the web view http streaming server of the room (the file room data
    /// names it).
    /// </summary>
    public static class GrpcServiceUtils
    {
        public static string WebViewHttpServiceAddress { get; set; } = string.Empty;
    }
}
