/*
 * Callback type with one string, used for results, errors and retries.
 */
namespace LanneVo.Networking
{
    public delegate void StringDelegate(string str);
}
