// Stand-in for UnityEngine.WaitForSeconds (Unity engine): a coroutine waits this many seconds of game time (Time.time).
namespace UnityEngine
{
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
