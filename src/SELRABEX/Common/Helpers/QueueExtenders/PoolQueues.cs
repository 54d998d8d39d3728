/*
 * Runs a fixed set of worker loops, each with its own ConcurrentQueue, and routes items by IdLock
 * modulo the pool size, so items sharing an IdLock are handled in FIFO order by one worker. Each
 * loop takes no more items than its Fast and Delay counters announced, passes each to its process
 * delegate, then calls a tail delegate with a time value and a callback saying whether the queue
 * still has items. Enqueue counts an item as fast and wakes a sleeping worker;
 * EnqueueWithOutWakeUp counts it as delayed. Every ReportPeriod minutes a worker sends statistics
 * through the addError callback, which also receives exceptions.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace SELRABEX.Common.Helpers.QueueExtenders
{
    public class PoolQueues<T> where T: IDLockable
    {
        /// <summary>
        /// Per-worker state. It is a struct, so shared counters and the flag must be reached
        /// through _pool[i]; a local copy sees only a snapshot. Flag is true while the worker waits
        /// on its event.
        /// </summary>
        private struct PoolItem
        {
            public ConcurrentQueue<T> Queue;
            public EventWaitHandle Wait;
            public bool Flag;
            public Task Task;
            public CancellationTokenSource CancellationTokenSource;
            public int Fast; // счётчик элементов добавленных как обычные
            public int Delay; // счётчик элементов добавленных с задержкой
        }

        private readonly int _count;
        /// <summary>
        /// Takes a message, an exception or null, and a category ("error" or the pool name). Its
        /// return value is ignored, and a null callback becomes one that does nothing.
        /// </summary>
        private readonly Func<string,Exception, string, bool> _addError;
        private readonly PoolItem[] _pool;
        private readonly Thread[] _threads;
        private const int ReportPeriod = 15; // минут

        /// <summary>
        /// getProcess(i) gives worker i its item handler. If it returns null, an error is reported
        /// and that slot gets no queue, event or task. getTailProcess(i) gives a delegate that
        /// takes the time value, the worker index and a "queue not empty" callback, and returns the
        /// next time value.
        /// </summary>
        public PoolQueues(int count, string name, Func<int,Action<T>> getProcess, Func<int, Func<int,int,Func<bool>,int>> getTailProcess, Func<string, Exception, string, bool> addError)
        {
            _count = count;
            _addError = addError ?? ((s, exception, arg3) => true);
            _pool = new PoolItem[_count];
            _threads = new Thread[_count];
            
            for (int i = 0; i < count; i++)
            {
                Action<T> process = getProcess.Invoke(i);
                if (process == null)
                {
                    _addError($"Для потока {name}[{i}] не получен делаг.", null, "error");
                    continue;
                }
                Func <int,int,Func<bool>,int> tailProcess = getTailProcess.Invoke(i);
                ConcurrentQueue<T> queue = new ConcurrentQueue<T>();
                string threadName = $"{name}[{i}]";
                EventWaitHandle wait = new EventWaitHandle(false, EventResetMode.AutoReset);
                _pool[i].CancellationTokenSource = new CancellationTokenSource();
                CancellationToken cancellationToken = _pool[i].CancellationTokenSource.Token;
                // A copy made for each pass of the loop, so each worker's lambda captures its own
                // index instead of the shared loop variable.
                int thread = i; 
                _pool[i].Task = Task.Factory.StartNew(() =>
                {
                    // The thread is recorded so Stop can dump its stack if the loop does not end.
                    _threads[thread] = Thread.CurrentThread;
                    if (_threads[thread].Name == null)
                        _threads[thread].Name = threadName;
                    int itemsCount = 0;
                    int itemsDequeueMax = 0;
                    long processTimeMax = 0;
                    long processTime = 0;
                    long tailProcessTimeMax = 0;
                    long tailProcessTime = 0;
                    // Starts from TickCount cut down to whole seconds, for example 123456 becomes
                    // 123000; after that, the value is whatever the tail delegate returns.
                    int time = Environment.TickCount / 1000 * 1000;
                    DateTime nextTime = DateTime.Now;
                    // round down to a ReportPeriod minute boundary
                    nextTime = new DateTime(nextTime.Year, nextTime.Month, nextTime.Day, nextTime.Hour, -nextTime.Minute % ReportPeriod + nextTime.Minute, 0);
                    while (!cancellationToken.IsCancellationRequested)
                    {
                        long stampStart = Stopwatch.GetTimestamp();
                        int itemsDequeue = 0;
                        // Adding zero atomically reads the counter another thread may be changing.
                        int countFast = Interlocked.Add(ref _pool[thread].Fast, 0);
                        int countDelay = Interlocked.Add(ref _pool[thread].Delay, 0);
                        // The counter snapshot caps this pass, so items enqueued after the
                        // snapshot wait for the next pass. A throwing handler is reported, and the
                        // loop goes on to the next item.
                        while (itemsDequeue < countFast + countDelay && queue.TryDequeue(out T item))
                        {
                            try
                            {
                                itemsDequeue++;
                                process(item);
                            }
                            catch (Exception ex)
                            {
                                _addError($"Thread: {threadName}, Item: {item}.", ex, "error");
                            }
                        }
                        long stampItemsDequeue = Stopwatch.GetTimestamp();

                        try
                        {
                            time = tailProcess(time, thread, () => !queue.IsEmpty);
                        }
                        catch (Exception ex)
                        {
                            _addError($"Thread: {threadName}, tail.", ex, "error");
                        }
                        long tailProcessStamp = Stopwatch.GetTimestamp() - stampItemsDequeue;
                        long itemsProcessStamp = stampItemsDequeue - stampStart;
                        processTime += itemsProcessStamp;
                        itemsCount += itemsDequeue;
                        if (itemsDequeueMax < itemsDequeue)
                        {
                            itemsDequeueMax = itemsDequeue;
                        }
                        if (processTimeMax < itemsProcessStamp)
                        {
                            processTimeMax = itemsProcessStamp;
                        }
                        tailProcessTime += tailProcessStamp;
                        if (tailProcessTimeMax < tailProcessStamp)
                        {
                            tailProcessTimeMax = tailProcessStamp;
                        }
                        // nextTime starts at or before now, so the first pass reports, if anything
                        // was processed, and moves it to the next boundary. For example, a start
                        // at 10:37 reports at once and next at 10:45.
                        if (nextTime <= DateTime.Now)
                        {
                            nextTime = nextTime.AddMinutes(ReportPeriod);
                            if (itemsCount > 0)
                            {
                                _addError($"Поток: {thread}({Thread.CurrentThread.ManagedThreadId}), " +
                                    $"Обработано: {itemsCount}({TicksInMs * processTime:0.####} ms), " +
                                    $"Макс очередь: {itemsDequeueMax}({TicksInMs * processTimeMax:0.####} ms), " +
                                    $"Хвост: {TicksInMs * tailProcessTime:0.####} ms(макс время: {TicksInMs * tailProcessTimeMax:0.####} ms).", null,
                                    name);
                                itemsCount = 0;
                            }
                            processTime = 0;
                            itemsDequeueMax = 0;
                            processTimeMax = 0;
                            tailProcessTime = 0;
                            tailProcessTimeMax = 0;
                        }

                        // If fewer items came out than were counted, the counters are cut back to
                        // what was actually taken, delayed ones first. Example: delay 3, fast 5,
                        // dequeued 6 gives 3 delayed and 3 fast subtracted. Dequeued 2 gives 2
                        // delayed and 0 fast.
                        if (itemsDequeue < countFast + countDelay)
                        {
                            if (itemsDequeue < countDelay)
                            {
                                countDelay = itemsDequeue;
                                itemsDequeue = 0;
                            }
                            else
                            {
                                itemsDequeue -= countDelay;
                            }

                            if (itemsDequeue < countFast)
                            {
                                countFast = itemsDequeue;
                            }
                        }

                        // The return value is the fast count still pending. Zero means nothing
                        // that asked to wake the worker is left, so it sleeps up to 1000 ms on the
                        // auto-reset event. Delayed items alone are picked up after that timeout.
                        countFast = Interlocked.Add(ref _pool[thread].Fast, -countFast);
                        Interlocked.Add(ref _pool[thread].Delay, -countDelay);

                        if (countFast == 0)
                        {
                            _pool[thread].Flag = true;
                            wait.WaitOne(1000);
                            _pool[thread].Flag = false;
                        }
                    }
                }, cancellationToken);
                _pool[i].Queue = queue;
                _pool[i].Wait = wait;
            }
        }

        /// <summary>
        /// The item goes into the queue before the counter rises, so the worker never counts an
        /// item it cannot yet dequeue. Fast is raised through the array element because pool is a
        /// copy. Flag is read from that copy, taken before the enqueue.
        /// </summary>
        public void Enqueue(T item)
        {
            PoolItem pool = _pool[item.IdLock % _count];
            pool.Queue.Enqueue(item);
            Interlocked.Increment(ref _pool[item.IdLock % _count].Fast);
            if (pool.Flag)
            {
                pool.Wait.Set();
            }
        }

        /// <summary>
        /// No wake-up is sent; the item is handled on the worker's next pass, at the latest after
        /// its one-second wait ends.
        /// </summary>
        public void EnqueueWithOutWakeUp(T item)
        {
            _pool[item.IdLock % _count].Queue.Enqueue(item);
            Interlocked.Increment(ref _pool[item.IdLock % _count].Delay);
        }
  
        /// <summary>
        /// Reports faulted tasks and cancels every worker. It then sleeps 1100 ms, longer than the
        /// 1000 ms wait, so a worker blocked on its event can wake and see the cancellation. Tasks
        /// still running after that are reported and get a stack dump, and completed ones are
        /// disposed.
        /// </summary>
        public void Stop()
        {
            foreach (var activeTask in _pool.Where(o => o.Task != null))
            {
                if (activeTask.Task.Exception != null)
                {
                    this._addError("PoolQueue", activeTask.Task.Exception, "error");
                }
                activeTask.CancellationTokenSource.Cancel();
            }

            Thread.Sleep(1100);
                
            for (int i = 0; i < _pool.Length; i++)
            {
                PoolItem item = _pool[i];
                if (null != item.Task)
                {
                    if (!item.Task.IsCompleted)
                    {
                        this._addError($@"Поток PoolQueue ({i}) не был остановлен.", null, "error");
                        DumpStackTrace(_threads[i]);
                        continue;
                    }
                    item.Task.Dispose();
                }
            }
        }

        /// <summary>
        /// Suspends the thread to capture its stack with file information, resumes it, aborts it,
        /// then reports the trace. Any exception from these calls is reported instead.
        /// </summary>
        private void DumpStackTrace(Thread thread)
        {
            try
            {
                if (null == thread)
                    return;
                thread.Suspend();
                StackTrace stackTrace = new StackTrace(thread, true);
                thread.Resume();
                thread.Abort();

                _addError(stackTrace.ToString(), null, "error");
            }
            catch (Exception ex)
            {
                _addError("DumpStackTrace", ex, "error");
            }
        }

        /// <summary>
        /// Milliseconds per Stopwatch tick; for example, a frequency of 10,000,000 gives 0.0001 ms
        /// per tick.
        /// </summary>
        private static readonly double TicksInMs = 1000.0 / Stopwatch.Frequency;
    }
}
