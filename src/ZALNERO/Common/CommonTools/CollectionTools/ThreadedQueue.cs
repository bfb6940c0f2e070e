/*
 * A producer-consumer queue: callers add items under a lock and signal an auto-reset event, and
 * one background thread removes items one at a time and passes each non-null item to the OnDequeue
 * handlers. Items enqueued before StartThread stay queued until the worker runs. StopThread and
 * Dispose set a volatile stop flag, wake the worker and join it, unless they are called from the
 * worker itself.
 */
namespace ZALNERO.Common.CommonTools.CollectionTools
{
	using System;
	using System.Collections.Generic;
	using System.Threading;

	using Logic.Tools;

	public class ThreadedQueue<T> : IDisposable where T : class
	{
		private readonly Queue<T> baseQueue = new Queue<T>();
		[NonSerialized]
		private readonly AutoResetEvent newDataEvent = new AutoResetEvent(false);
		private readonly object syncLock = new object();
		private Thread thread;
		private DequeueDelegate onDequeue;
		private volatile bool stopThread;
		private readonly ThreadPriority threadPriority;
		private readonly object startStopLock = new object();
		private readonly string name;

		public delegate void DequeueDelegate(T item);

		#region Constructors
		public ThreadedQueue()
			: this(null, ThreadPriority.Normal) {}

		public ThreadedQueue(ThreadPriority threadPriority)
			: this(null, threadPriority) {}

		public ThreadedQueue(string name)
			: this(name, ThreadPriority.Normal) {}

		public ThreadedQueue(string name, ThreadPriority threadPriority)
		{
			this.name = name ?? string.Format("ThreadedQueue<{0}> thread", typeof(T).Name);
			this.threadPriority = threadPriority;

			AutoDispose.Add(this);
		}
		#endregion

		public Queue<T> BaseQueue
		{
			get
			{
				return baseQueue;
			}
		}

		public event DequeueDelegate OnDequeue
		{
			add
			{
				// The add is lock-free: it builds a combined delegate and retries the
				// compare-exchange until no other thread changed the field in between.
				DequeueDelegate current = onDequeue;
				DequeueDelegate previous;
				do
				{
					previous = current;
					DequeueDelegate _new = (DequeueDelegate)Delegate.Combine(previous, value);
					current = Interlocked.CompareExchange(ref onDequeue, _new, previous);
				} while ((object)current != previous);
			}

			remove
			{
				DequeueDelegate current = onDequeue;
				DequeueDelegate previous;
				do
				{
					previous = current;
					DequeueDelegate _new = (DequeueDelegate)Delegate.Remove(previous, value);
					current = Interlocked.CompareExchange(ref onDequeue, _new, previous);
				} while ((object)current != previous);
			}
		}

		public void StartThread()
		{
			lock (startStopLock)
			{
				if (thread != null)
				{
					// When this is called from the worker, for example inside a handler, it only
					// clears the stop flag so that the running loop carries on and is not
					// replaced.
					if (thread.ManagedThreadId == Thread.CurrentThread.ManagedThreadId)
					{
						stopThread = false;
						return;
					}
					StopThread();
				}

				stopThread = false;

				thread = new Thread(QueueThread) { Priority = threadPriority, Name = name };
				thread.Start();
			}
		}

		public void StopThread()
		{
			lock (startStopLock)
			{
				stopThread = true;
				newDataEvent.Set();

				if (thread == null)
					return;

				try {
					if (thread.ManagedThreadId == Thread.CurrentThread.ManagedThreadId)
						return;

					thread.Join();
				} catch (ThreadStateException) {
				}
			}
		}

		public void Enqueue(T item)
		{
			lock (syncLock)
			{
				baseQueue.Enqueue(item);
			}
			newDataEvent.Set();
		}

		private void QueueThread()
		{
			while (true)
			{
				// The 100 ms timeout makes the worker recheck the stop flag and the queue even
				// when no signal arrives.
				newDataEvent.WaitOne(100, false);

				if (stopThread)
					return;

				T item;
				lock (syncLock)
				{
					if (baseQueue.Count == 0)
						continue;

					item = baseQueue.Dequeue();
				}
				// The field is copied into a local so a concurrent unsubscribe cannot change it
				// between the null check and the call.
				DequeueDelegate handler = onDequeue;
				if (item != null && handler != null)
					handler(item);

				// One Set can stand for several enqueued items, so signalling again here lets the
				// worker drain the rest without waiting for the timeout.
				if (baseQueue.Count > 0)
					newDataEvent.Set();
			}
		}

		public void Dispose()
		{
			StopThread();
		}
	}
}
