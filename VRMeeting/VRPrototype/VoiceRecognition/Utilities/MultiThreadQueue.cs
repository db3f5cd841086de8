/*
 * A blocking producer–consumer queue under one monitor. Enqueue adds an item and pulses one
 * waiter, TryDequeue waits with a timeout, and Dispose closes the queue, drops pending items and
 * wakes every waiter.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace VRPrototype.VoiceRecognition.Utilities
{
    /// <summary>
    /// Queue filled on the main thread and drained by a worker thread; Dispose wakes the waiting worker.
    /// </summary>
    public class MultiThreadQueue<T> : IDisposable
    {
        private readonly Queue<T> queue = new Queue<T>();
        private readonly object syncRoot = new object();
        private bool isDisposed = false;

        public bool IsDisposed
        {
            get { lock (syncRoot) { return isDisposed; } }
        }

        public void Enqueue(T item)
        {
            lock (syncRoot)
            {
                if (isDisposed)
                {
                    // Items enqueued after Dispose are dropped without error.
                    return;
                }
                queue.Enqueue(item);
                Monitor.Pulse(syncRoot);
            }
        }

        /// <summary>
        /// Waits for the next item. Returns false once the queue is disposed.
        /// </summary>
        public bool TryDequeue(out T item, int timeoutMilliseconds)
        {
            lock (syncRoot)
            {
                // A loop rather than a single wait, so a woken thread checks again. Each wake-up
                // that finds no item restarts the full timeout, so the total wait can exceed it.
                while (queue.Count == 0 && !isDisposed)
                {
                    // Monitor.Wait returns false on timeout: with 100 ms and nothing enqueued, the
                    // call returns false after about 100 ms.
                    if (!Monitor.Wait(syncRoot, timeoutMilliseconds))
                    {
                        item = default(T);
                        return false;
                    }
                }

                if (isDisposed)
                {
                    item = default(T);
                    return false;
                }

                item = queue.Dequeue();
                return true;
            }
        }

        public void Dispose()
        {
            lock (syncRoot)
            {
                isDisposed = true;
                queue.Clear();
                Monitor.PulseAll(syncRoot);
            }
        }
    }
}
