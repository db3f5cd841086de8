/*
 * Callback type that receives the string result of a REST call.
 */
namespace LanneVo.Networking
{
    public delegate void RestAPICallBack(string result);
}
