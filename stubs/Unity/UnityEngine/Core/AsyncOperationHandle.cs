// Stand-in for UnityEngine.ResourceManagement.AsyncOperations.AsyncOperationHandle<T> (Unity Addressables package):
// the handle of an asset load; a coroutine can yield it (it is an enumerator that waits while the load runs).
using System;
using System.Collections;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    /// <summary>
    /// This has only Result. The Addressables handle also gives Status, IsDone, Completed and Task.
    /// </summary>
    public struct AsyncOperationHandle<TObject> : IEnumerator
    {
        private readonly Func<TObject> load;
        private readonly ResourceRequest request;

        internal AsyncOperationHandle(ResourceRequest request, Func<TObject> load)
        {
            this.request = request;
            this.load = load;
        }

        private bool IsDone => request == null || request.isDone;

        public TObject Result => IsDone && load != null ? load() : default;

        public object Current => null;

        public bool MoveNext() => !IsDone;

        public void Reset() { }
    }
}
