/*
 * Static helpers for delays, scheduled actions, subscription requests and threads. Thread bodies
 * are wrapped so that exceptions are logged under the thread name instead of ending the process.
 * The threads are returned unstarted, so the caller must call Start.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using Task = System.Threading.Tasks.Task;
using Timer = System.Timers.Timer;

namespace Core.Classes
{
    public static class CoreHelper
    {
        /// <summary>
        /// Completes the task from a one-shot System.Timers.Timer, which is disposed in its own
        /// handler. The Interval setter throws ArgumentException for values of zero or less.
        /// </summary>
        public static Task Delay(double milliseconds)
        {
            var tcs = new TaskCompletionSource<object>();

            var timer = new Timer();

            timer.Elapsed += (obj, args) =>
            {
                timer.Dispose();
                tcs.TrySetResult(null);
            };

            timer.Interval = milliseconds;
            timer.AutoReset = false;
            timer.Start();

            return tcs.Task;
        }

        /// <summary>
        /// Планирование выполнения асинхронной задачи
        /// </summary>
        /// <param name="delay"> Временная задержка </param>
        /// <param name="action"> Действие </param>
        /// <param name="token"> Токен отмены действия </param>
        public static Task ScheduleTask(TimeSpan delay, Action action, CancellationToken token = default(CancellationToken))
        {
            // The action runs only if the delay finishes normally. If the token is canceled, the
            // returned task ends canceled and the action is skipped. A null action is ignored, and
            // an exception from the action faults the returned task.
            return Task.Delay(delay, token).ContinueWith(t => action?.Invoke(),
                TaskContinuationOptions.OnlyOnRanToCompletion);
        }

        /// <summary>
        /// Подписка на поток данных
        /// </summary>
        /// <param name="list"> Список запросов к серверу </param>
        /// <param name="type"> Запрошенный тип потока данных </param>
        /// <param name="version"> Номер версии, начиная с которого требуется отправка данных </param>
        public static void Subscribe(this IList<IADSerializable> list,
            EntityType type, long version = 0)
        {
            // Appends the request without sending it; version 0 asks for data from the start.
            list.Add(
                new DataFlowSubscribeEntity
                {
                    DataFlowType = type,
                    Version = version,
                    SubscribeType = SubscribeType.Subscribe
            });
        }

        #region Методы для запуска фоновых потоков с обработкой исключений

        /// <summary>
        /// Создание нового фонового потока
        /// </summary>
        public static Thread GetThread(ThreadStart threadMethod, bool background, string name)
        {
            // The method runs inside ThreadRunner, so an exception is logged with this name and
            // the thread simply ends.
            var thread = new Thread(() => ThreadRunner(threadMethod, name))
            {
                IsBackground = background,
                Name = name
            };
            return thread;
        }

        /// <summary>
        /// Создание нового фонового потока
        /// </summary>
        public static Thread GetThreadWithParameters(ParameterizedThreadStart threadMethod, bool background,
            string name)
        {
            var thread = new Thread(obj => ThreadRunner(obj, threadMethod, name))
            {
                IsBackground = background,
                Name = name
            };
            return thread;
        }

        /// <summary>
        /// Logs any exception from the method using the given name as the message, and does not
        /// rethrow it.
        /// </summary>
        public static void ThreadRunner(ThreadStart method, string name)
        {
            try
            {
                method();
            }
            catch (Exception ex)
            {
                LogFileManager.AddError(name, ex, "error");
            }
        }

        public static void ThreadRunner(object obj, ParameterizedThreadStart method, string name)
        {
            try
            {
                method(obj);
            }
            catch (Exception ex)
            {
                LogFileManager.AddError(name, ex, "error");
            }
        }

        #endregion
    }
}
