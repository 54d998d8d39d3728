/*
 * Checks the queues of SELRABEX.Common.Helpers. IdLockerQueue hands out one item per IdLock at a
 * time and holds the rest back until Unlock. IdLockerQueueLauncher spreads items over several
 * workers, never letting two of them handle the same id at once and keeping each id's order.
 * BaseQueue feeds one worker in FIFO order until a handler returns Stop.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using SELRABEX.Common.Helpers;
using Xunit;

namespace DormeVio.Tests.Common
{
	public class QueueTests
	{
		/// <summary>
		/// The locking queues group items by IdLock, and Seq records enqueue order for the asserts.
		/// </summary>
		private sealed class Item : IDLockable
		{
			public int IdLock { get; set; }
			public int Seq { get; set; }
		}

		[Fact]
		public void IdLockerQueueHoldsBackItemsOfALockedIdUntilUnlock()
		{
			var queue = new IdLockerQueue<Item>("ids");
			var a = new Item { IdLock = 1, Seq = 1 };
			var b = new Item { IdLock = 1, Seq = 2 };
			var c = new Item { IdLock = 2, Seq = 3 };
			queue.Enqueue(a);
			queue.Enqueue(b);
			queue.Enqueue(c);

			// Taking a locks id 1, so b waits while c (id 2) is free. The timed Dequeue returns
			// null after 50 ms when only locked items remain.
			Assert.Same(a, queue.Dequeue());
			Assert.Same(c, queue.Dequeue(i => true, 50));
			Assert.Null(queue.Dequeue(i => true, 50));
			queue.Unlock(1);
			Assert.Same(b, queue.Dequeue(i => true, 50));
		}

		[Fact]
		public void LauncherWorkersNeverShareAnIdAndKeepEachIdsOrder()
		{
			var launcher = new IdLockerQueueLauncher<Item>("launcher", null);
			var busy = new ConcurrentDictionary<int, int>();
			var seen = new ConcurrentQueue<Item>();
			var overlaps = 0;
			var done = new CountdownEvent(30);
			launcher.SetDataOutThreads(item =>
				{
					// Counts handlers running per id, and a count above one means two workers held
					// the same id at once. The 1 ms sleep widens that window.
					if (busy.AddOrUpdate(item.IdLock, 1, (k, v) => v + 1) > 1)
						Interlocked.Increment(ref overlaps);
					Thread.Sleep(1);
					seen.Enqueue(item);
					busy.AddOrUpdate(item.IdLock, 0, (k, v) => v - 1);
					done.Signal();
					return QueueOperationResult.Success;
				}, 3);

			for (var seq = 0; seq < 10; seq++)
				for (var id = 0; id < 3; id++)
					launcher.Enqueue(new Item { IdLock = id, Seq = seq });

			Assert.True(done.Wait(TimeSpan.FromSeconds(10)));
			launcher.Stop();
			Assert.Equal(0, overlaps);
			for (var id = 0; id < 3; id++)
				Assert.Equal(Enumerable.Range(0, 10), seen.Where(i => i.IdLock == id).Select(i => i.Seq));
		}

		[Fact]
		public void BaseQueueHandsItemsOnInOrderAndAStopResultEndsTheWorker()
		{
			var queue = new BaseQueue<int>("fifo", null);
			var handled = new List<int>();
			var stopped = new ManualResetEventSlim();
			queue.SetDataOutThreads(i =>
				{
					handled.Add(i);
					if (i < 5)
						return QueueOperationResult.Success;
					stopped.Set();
					return QueueOperationResult.Stop;
				}, 1);

			for (var i = 1; i <= 8; i++)
				queue.Enqueue(i);

			Assert.True(stopped.Wait(TimeSpan.FromSeconds(10)));
			// Gives the worker time to take more items if it kept running after Stop; items 6, 7
			// and 8 are expected to stay queued.
			Thread.Sleep(50);
			Assert.Equal(new[] { 1, 2, 3, 4, 5 }, handled);
			Assert.Equal(3, queue.Count);
		}
	}
}
