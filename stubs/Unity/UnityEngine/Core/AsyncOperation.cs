// Stand-in for UnityEngine.AsyncOperation (Unity engine): a background job (scene load, resource load, web request)
// that a coroutine can wait for. The engine side completes it with Complete().
using System;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        private Action<AsyncOperation> completedHandlers;
        private bool done;

        public AsyncOperation() { UnityHost.Track(this); }

        /// <summary>Set by the engine side when the job has finished.</summary>
        public virtual bool isDone => done;

        public virtual float progress { get; internal set; }

        /// <summary>Marks the job done and calls the completed handlers.</summary>
        protected internal void Complete()
        {
            if (done) return;
            done = true;
            progress = 1f;
            Action<AsyncOperation> h = completedHandlers;
            completedHandlers = null;
            h?.Invoke(this);
        }
    }
}
