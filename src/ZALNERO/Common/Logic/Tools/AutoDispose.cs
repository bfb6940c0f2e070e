namespace ZALNERO.Common.Logic.Tools
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Keeps track of objects that must be disposed when their owner shuts down, so a single
	/// <see cref="Cleanup"/> call releases them all (worker threads of queues, for example).
	/// The objects are held weakly: registering does not keep an object alive.
	/// </summary>
	public static class AutoDispose
	{
		private static readonly List<WeakReference> registered = new List<WeakReference>();
		private static readonly object syncLock = new object();

		/// <summary>
		/// Registers an object to be disposed by the next <see cref="Cleanup"/>.
		/// </summary>
		public static void Add(IDisposable disposable)
		{
			if (disposable == null)
				return;

			lock (syncLock)
			{
				registered.RemoveAll(reference => !reference.IsAlive);
				registered.Add(new WeakReference(disposable));
			}
		}

		/// <summary>
		/// Disposes every registered object that is still alive, in reverse order of registration,
		/// and forgets them all.
		/// </summary>
		public static void Cleanup()
		{
			List<WeakReference> current;
			lock (syncLock)
			{
				current = new List<WeakReference>(registered);
				registered.Clear();
			}

			for (int index = current.Count - 1; index >= 0; index--)
			{
				IDisposable disposable = current[index].Target as IDisposable;
				if (disposable != null)
					disposable.Dispose();
			}
		}
	}
}
