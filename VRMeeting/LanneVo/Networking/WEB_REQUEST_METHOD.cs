/*
 * HTTP methods the request manager builds requests for; other values produce no request.
 */
namespace LanneVo.Networking
{
    public enum WEB_REQUEST_METHOD
    {
        Get,
        Post
    }
}
