// Stand-in for UnityEngine.AsyncOperation (Unity engine): a background job (scene load, resource load, web request)
// that a coroutine can wait for. The engine side completes it with Complete().

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's AsyncOperation, this has no completed event, allowSceneActivation or
    /// priority.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        private bool done;

        public AsyncOperation() { UnityHost.Track(this); }

        /// <summary>Set by the engine side when the job has finished.</summary>
        public virtual bool isDone => done;

        public virtual float progress { get; internal set; }

        /// <summary>Marks the job done.</summary>
        protected internal void Complete()
        {
            if (done) return;
            done = true;
            progress = 1f;
        }
    }
}
