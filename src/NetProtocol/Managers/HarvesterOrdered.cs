/*
 * Starts one endless polling task per slot at construction, each owning its own queue. Enqueue
 * picks the queue from the key function, so items with equal keys are handled by one task in the
 * order they were queued. Workers sleep 100 ms when their queue is empty and swallow handler
 * exceptions.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

using NetProtocol.Interfaces;

namespace NetProtocol.Managers
{
	public class HarvesterOrdered<T>:IHarvester<T>
	{
		public event Action<T> OnDequeue;
		private readonly Task[] _tasks;
		private readonly ConcurrentQueue<T>[] _queues;
		private readonly Func<T,int> _getKey;

		public HarvesterOrdered(Func<T,int> getKey,int maxTasks=1)
		{
			if(getKey==null)
			{
				throw new ArgumentNullException("getKey");
			}
			if(maxTasks<=0)
			{
				throw new ArgumentOutOfRangeException("maxTasks");
			}
			_getKey=getKey;
			_tasks=new Task[maxTasks];
			_queues=new ConcurrentQueue<T>[maxTasks];
			for(var i=0;i<maxTasks;++i)
			{
				var queue=new ConcurrentQueue<T>();
				_queues[i]=queue;
				// A per-iteration copy, so each task names itself with its own index.
				var j=i;
				_tasks[i]=Task.Factory.StartNew(() => {
					Thread.CurrentThread.Name="HarvesterOrdered["+j+']';
					Process(queue);
				});
			}
		}

		public void Enqueue(T item)
		{
			// The key must lie from 0 to maxTasks-1; with maxTasks 4, a key of 4 throws
			// IndexOutOfRangeException.
			_queues[_getKey(item)].Enqueue(item);
		}

		private void Process(ConcurrentQueue<T> queue)
		{
			var item=default(T);
			while(true)
			{
				if(queue.TryDequeue(out item))
				{
					// Read per item, so handlers added after construction are still used.
					var act=OnDequeue;
					if(act!=null)
					{
						try
						{
							act(item);
						}
						catch(Exception)
						{
						}
					}
				}
				else
				{
					Thread.Sleep(100);
				}
			}
		}
	}
}
