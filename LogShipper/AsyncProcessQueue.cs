/*
 * Runs a caller-supplied action on each queued item, one at a time, on the single background
 * thread that Start creates. Enqueue can add items from any thread, and Dispose cancels the shared
 * token so the worker's blocking Take throws and the loop ends.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace LogShipper
{
	public class AsyncProcessQueue<T> : IDisposable
	{
		bool isDisposed;
		readonly Action<T> process;
		readonly BlockingCollection<T> queue;
		readonly CancellationTokenSource cancelTokenSrc;

		public AsyncProcessQueue(Action<T> process)
		{
			if (process == null)
			{
				throw new ArgumentNullException(nameof(process));
			}
			this.process = process;
			queue = new BlockingCollection<T>(new ConcurrentQueue<T>());
			cancelTokenSrc = new CancellationTokenSource();
		}

		public Thread Start()
		{
			var thread = new Thread(() => ProcessQueue(cancelTokenSrc.Token));
			thread.Start();
			return thread;
		}

		public void Enqueue(T value)
		{
			queue.Add(value);
		}

		void ProcessQueue(CancellationToken cancelToken)
		{
			while (!cancelToken.IsCancellationRequested)
			{
				try
				{
					var value = queue.Take(cancelToken);
					process(value);
				}
				catch (OperationCanceledException)
				{
					break;
				}
				catch (Exception ex)
				{
					Console.Error.WriteLine(ex);
				}
			}
		}

		protected virtual void Dispose(bool disposing)
		{
			if (!isDisposed)
			{
				if (disposing)
				{
					cancelTokenSrc.Cancel();
					cancelTokenSrc.Dispose();
					queue.Dispose();
				}
				isDisposed = true;
			}
		}
		
		public void Dispose()
		{
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
		}
	}
}
