using System;
using System.Threading;

namespace SELRABEX.Common.Helpers
{
    /// <summary>
    /// Класс потоков для протоколов, инкапсулирующий выполняющийся метод 
    /// =================================
    /// Thread https://msdn.microsoft.com/en-us/library/system.threading.thread(v=vs.110).aspx
    /// </summary>
    public sealed class ThreadBase
    {
        private readonly Thread _innerThread;
        public readonly ThreadParamsBase ThreadParameters; // This объект, передаваемый на выполнение

        #region IThread
        public bool IsBackground
        {
            set { _innerThread.IsBackground = value; }
        }

        public string Name
        {
            get { return ThreadParameters == null ? null : ThreadParameters.ThreadName; }
        }

        /// <summary>
        /// Вызывает конструктор Thread
        /// https://msdn.microsoft.com/en-us/library/2f4cx0c4(v=vs.110).aspx
        /// </summary>
        /// <param name="functionReference"> Выполняемая функция </param>
        /// <param name="ThreadName">Имя</param>
        public ThreadBase(ParameterizedThreadStart functionReference, string ThreadName)
            : this(functionReference, new ThreadParamsBase(ThreadName))
        {
        }

        /// <summary>
        /// Вызывает конструктор Thread
        /// </summary>
        /// <param name="functionReference">Выполняемый метод</param>
        /// <param name="threadparams">Параметры</param>
        public ThreadBase(ParameterizedThreadStart functionReference, ThreadParamsBase threadparams)
        {
            ThreadParameters = threadparams;
            ThreadParameters.FunctionName = functionReference.ToString();

            // The wrapper unregisters the thread by name when the function returns normally.
            _innerThread = new Thread(threadParams =>
                                      {
                                          functionReference(threadParams);
                                          ThreadManagerBase.Threads.Remove(ThreadParameters.ThreadName);
                                      })

            {
                // A background thread does not keep the process alive.
                IsBackground = true,
                Name = ThreadParameters.ThreadName,
                Priority = ThreadParameters.Priority
            };
            // Registration happens in the constructor and throws if another registered thread
            // already has the same name.
            ThreadManagerBase.AddNewThread(this);
        }

        /// <summary>
        /// Использование существующего Thread
        /// </summary>
        public ThreadBase(Thread thread, ThreadParamsBase threadparams)
        {
            // FunctionName is left unset for an existing thread.
            ThreadParameters = threadparams;
            _innerThread = thread;

            ThreadManagerBase.AddNewThread(this);
        }

        /// <summary>
        /// Вызывает Thread.Start(); 
        /// </summary>
        public void Start()
        {
            ThreadParameters.StartMoment = DateTime.Now;
            // ManagedThreadId is read after Start.
            _innerThread.Start(ThreadParameters);

            // Get the thread number - now we have one!
            ThreadParameters.ThreadNumber = _innerThread.ManagedThreadId;
        }

        /// <summary>
        /// Для средства Join from Threads - вывести значение можно только в основном средстве
        /// https://msdn.microsoft.com/en-us/library/5263bc2w(v=vs.110).aspx
        /// </summary>
        /// <param name="millisecondsTimeout">If set to Timeout.Infinite (-1), the thread does not time out.</param>
        /// <returns>true if the thread has terminated; false if the thread has not terminated after the amount of time specified by the millisecondsTimeout parameter has elapsed.</returns>
        public bool Join(int millisecondsTimeout = Int32.MaxValue)
        {
            ThreadBase removedThread; //Необходим, так как по контракту использует out
            
            // The thread is taken out of the registry before the join. The join happens
            // whether or not it was still registered.
            ThreadManagerBase.Threads.TryRemove(Name, out removedThread);
            return _innerThread.Join(millisecondsTimeout);

        }

        /// <summary>
        /// https://msdn.microsoft.com/en-us/library/system.threading.thread.abort(v=vs.110).aspx
        /// Обязательный метод для окончания - но лучше через флаги
        /// </summary>
        public void Abort(bool needRemove = true)
        {
            if (needRemove)
                ThreadManagerBase.Threads.Remove(Name);
            // Aborts only a thread that has not already stopped or aborted.
            if (_innerThread.ThreadState != ThreadState.Stopped && _innerThread.ThreadState != ThreadState.Aborted)
                _innerThread.Abort();
        }


        public override string ToString()
        {
            return ThreadParameters==null?string.Format("ThreadName {0} - NO params",Name) : string.Format("{0}", ThreadParameters);
        }

        public void JoinOrAbort(int millisecondsTimeout)
        {
            // Join has already removed the entry, so Abort does not remove it a second time.
            if (!Join(millisecondsTimeout))
                Abort(false);

        }

        public void TrySetApartmentState(ApartmentState state)
        {
            _innerThread.TrySetApartmentState(state);
        }

        public ThreadState ThreadState
        {
            get
            {
                return _innerThread.ThreadState;
            }
        }

        #endregion
    }
}
