/*
 * Pins down the behaviour of the shared tool library with small literal inputs: the threaded
 * queue's worker and shutdown, the sequence extensions, bit arithmetic, and the text and version
 * helpers. Each test checks finished results only, so a failure points at one helper.
 */
namespace GalvoTor.Tests.CommonTools
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading;
	using Xunit;
	using ZALNERO.Common.CommonTools.AssemblyTools;
	using ZALNERO.Common.CommonTools.BitTools;
	using ZALNERO.Common.CommonTools.CollectionTools;
	using ZALNERO.Common.CommonTools.TextTools;
	using ZALNERO.Common.Logic.Tools;

	public class ThreadedQueueTests
	{
		[Fact]
		public void ItemsAreHandedToTheHandlerInOrderOnTheWorkerThread()
		{
			var received = new List<string>();
			var done = new ManualResetEvent(false);
			int callerThread = Thread.CurrentThread.ManagedThreadId;
			// Starts equal to the caller's id, so the NotEqual check also fails if the handler
			// never ran at all.
			int workerThread = callerThread;
			using (var queue = new ThreadedQueue<string>("test queue"))
			{
				queue.OnDequeue += item =>
				{
					workerThread = Thread.CurrentThread.ManagedThreadId;
					received.Add(item);
					// The handler signals only after the third item, so the wait below covers all
					// three.
					if (received.Count == 3)
						done.Set();
				};
				queue.StartThread();
				queue.Enqueue("a");
				queue.Enqueue("b");
				queue.Enqueue("c");
				// Five seconds bounds the wait; the assertion fails rather than hanging if the
				// worker stalls.
				Assert.True(done.WaitOne(5000));
			}

			Assert.Equal(new[] { "a", "b", "c" }, received);
			Assert.NotEqual(callerThread, workerThread);
		}

		[Fact]
		public void AutoDisposeCleanupStopsTheWorker()
		{
			var handled = 0;
			var queue = new ThreadedQueue<object>();
			queue.OnDequeue += item => Interlocked.Increment(ref handled);
			queue.StartThread();

			// After Cleanup the worker must not run the handler. The item stays in BaseQueue, and
			// the 300 ms sleep gives a live worker time to take it.
			AutoDispose.Cleanup();
			queue.Enqueue(new object());
			Thread.Sleep(300);

			Assert.Equal(0, handled);
			Assert.Single(queue.BaseQueue);
		}
	}

	public class CollectionToolsTests
	{
		[Fact]
		public void SplitCutsIntoChunksOfAtMostTheSize()
		{
			var chunks = new[] { 1, 2, 3, 4, 5 }.Split(2).Select(chunk => chunk.ToArray()).ToArray();
			// Five items in chunks of two: two full chunks, then the remaining single item.
			Assert.Equal(new[] { new[] { 1, 2 }, new[] { 3, 4 }, new[] { 5 } }, chunks);
		}

		[Fact]
		public void AlwaysTakePadsWithDefaultsAndCuts()
		{
			Assert.Equal(new[] { 1, 2, 0, 0 }, new[] { 1, 2 }.AlwaysTake(4));
			Assert.Equal(new[] { 1 }, new[] { 1, 2 }.AlwaysTake(1));
		}

		[Fact]
		public void SequenceEqualUnorderedCountsRepeats()
		{
			Assert.True(new[] { 1, 2, 2 }.SequenceEqualUnordered(new[] { 2, 1, 2 }));
			// Both sides hold the same three distinct values, but the counts differ, so the
			// sequences are unequal.
			Assert.False(new[] { 1, 1, 2 }.SequenceEqualUnordered(new[] { 1, 2, 2 }));
		}

		[Fact]
		public void IndexOfAndDuplicates()
		{
			Assert.Equal(2, new[] { 5, 6, 7 }.IndexOf(x => x == 7));
			Assert.Equal(-1, new[] { 5, 6, 7 }.IndexOf(x => x == 8));
			Assert.True(new[] { 1, 2, 1 }.HasDuplicates());
			// Each byte becomes two lower-case hex digits: 10 is 0a and 255 is ff.
			Assert.Equal("0aff", new byte[] { 10, 255 }.ToRawString());
		}
	}

	public class BitHelperTests
	{
		[Fact]
		public void GetBitmaskIgnoresIndexesOutsideTheInt()
		{
			// Bits 1 and 3 give 2 + 8 = 10. In the second call, indexes 33 and -1 fall outside
			// 0–31 and add nothing.
			Assert.Equal(10, BitHelper.GetBitmask(1, 3));
			Assert.Equal(2, BitHelper.GetBitmask(1, 33, -1));
		}

		[Fact]
		public void CountsAndIndexesBits()
		{
			Assert.Equal(32, BitHelper.CountBits(-1));
			Assert.Equal(2, BitHelper.GetIndex(12u));
			Assert.Equal(3, BitHelper.GetHighestIndex(12u));
			Assert.Equal(-1, BitHelper.GetIndex(0u));
			// Clears the bits of 0x3 in 0xF, leaving 0xC.
			Assert.Equal(0xCu, BitHelper.SetBits(0xF, 0x3, false));
		}

		[Fact]
		public void SplitBitsAndJoinBitsAreInverse()
		{
			var parts = BitHelper.SplitBits(0x1234, 4);
			// 0x1234 is split into 4-bit parts, lowest first, giving eight parts to fill 32 bits.
			Assert.Equal(new uint[] { 4, 3, 2, 1, 0, 0, 0, 0 }, parts);
			Assert.Equal(0x1234u, BitHelper.JoinBits(parts, 4));
		}
	}

	public class TextAndVersionTests
	{
		[Fact]
		public void ConvertToAsciiReplacesAccentedLetters()
		{
			Assert.Equal("Cafe", SpecialCharConversion.ConvertToAscii("Caf\u00E9"));
		}

		[Fact]
		public void VersionBuildAndRevisionGiveTheBuildDate()
		{
			// Build 100 counts days from 1 January 2000, which is 10 April. Revision 1800 counts
			// two-second steps, which is 3600 s, or 01:00.
			Assert.Equal(new DateTime(2000, 4, 10, 1, 0, 0), VersionHelper.GetDatetimeFromVersion(new Version(1, 0, 100, 1800)));
			Assert.Equal("1.2-3", VersionHelper.FormatVersion(new Version(1, 2, 3, 4), "{0}.{1}-{2}"));
		}
	}
}
