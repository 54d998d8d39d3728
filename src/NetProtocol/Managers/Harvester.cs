/*
 * Items go into one shared queue, and each Enqueue starts a worker task only while the running
 * count stays within the limit. Each worker drains the queue through the OnDequeue handler,
 * releases its slot, then rechecks the queue and reserves a slot again. This way an item queued
 * while a worker was stopping still gets a worker.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;

using NetProtocol.Interfaces;

using Task = System.Threading.Tasks.Task;

namespace NetProtocol.Managers
{
	public class Harvester<T>:IHarvester<T>
	{
		public event Action<T> OnDequeue;
		private readonly ConcurrentQueue<T> _queue=new ConcurrentQueue<T>();
		private readonly int _maxTasks;
		private int _countTasks;
		public Harvester(int maxTasks=1)
		{
			if(maxTasks<=0)
			{
				throw new ArgumentOutOfRangeException("maxTasks");
			}
			_maxTasks=maxTasks;
		}

		public void Enqueue(T item)
		{
			_queue.Enqueue(item);
			// With maxTasks 2 and two workers running, this reaches 3, so it is undone and the
			// item waits for a running worker.
			if(Interlocked.Increment(ref _countTasks)<=_maxTasks)
			{
				Task.Factory.StartNew(Process);
			}
			else
			{
				Interlocked.Decrement(ref _countTasks);
			}
		}

		private void Process()
		{
			// Taken once per task, so handlers subscribed later are not seen by that task.
			var act=OnDequeue??(obj => {});
			var item=default(T);
			do
			{
				try
				{
					while(_queue.TryDequeue(out item))
					{
						act(item);
					}
				}
				finally
				{
					// The slot is released after the queue was found empty or a handler failed.
					Interlocked.Decrement(ref _countTasks);
				}
			}
			while(!_queue.IsEmpty&&TryReserve());
		}

		private bool TryReserve()
		{
			if(Interlocked.Increment(ref _countTasks)<=_maxTasks)
			{
				return true;
			}
			Interlocked.Decrement(ref _countTasks);
			return false;
		}
	}
}
