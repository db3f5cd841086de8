/*
 * HTTP verbs for requests; download paths send non-Post values as GET.
 */
namespace VRMeeting
{
    public enum WEB_REQUEST_METHOD
    {
        Get,
        Post,
    }
}
