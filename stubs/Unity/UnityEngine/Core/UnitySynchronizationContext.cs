// Stand-in for UnityEngine.UnitySynchronizationContext (Unity engine): the main thread's SynchronizationContext, so an
// await begun in a frame goes on on the main thread: Post hands the continuation to the player loop (UnityHost.Post).
using System.Threading;

namespace UnityEngine
{
    internal sealed class UnitySynchronizationContext : SynchronizationContext
    {
        public override void Post(SendOrPostCallback d, object state) => UnityHost.Post(() => d(state));
    }
}
