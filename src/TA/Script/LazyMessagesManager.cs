/*
 * Delivers notification messages in the background through a single lazily created instance.
 * Callers of ShowMessage only enqueue, and a worker thread started in the constructor passes each
 * queued message on to Notifications.Instance.ShowMessage, pausing after each one. The queue is
 * shared under _locker, and _ready wakes the worker when it is idle. Dispose queues a null entry
 * as a stop signal, waits for the worker to finish, then closes the event.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using Core;

namespace TA.Script
{
    public class LazyMessagesManager : IMessagesManager, IDisposable
    {
        private static readonly Lazy<LazyMessagesManager> lazy = new Lazy<LazyMessagesManager>(() => new LazyMessagesManager());
        private readonly Queue<OneMessage> _queue = new Queue<OneMessage>();
        private readonly EventWaitHandle _ready = new AutoResetEvent(false);
        private readonly object _locker = new object();
        private readonly ThreadBase _thread;
        /// <summary>
        /// Cap on pending messages: once 10 are waiting, new ones are dropped instead of blocking
        /// the caller.
        /// </summary>
        private readonly int _queueMaxSize = 10;
        /// <summary>
        /// Pause in milliseconds after each delivered message, so about two messages at most are
        /// shown per second.
        /// </summary>
        private readonly int _waitingTime = 500;

        public static LazyMessagesManager Instance
        {
            get { return lazy.Value; }
        }

        private LazyMessagesManager()
        {

            _thread = new ThreadBase(new ParameterizedThreadStart(ProcessQueue), new ThreadParamsBase("LazyMessagesManager" + Guid.NewGuid().ToString(), ThreadPriority.Normal, null));
            _thread.Start();
        }

        private void ProcessQueue(object obj)
        {
            while (true)
            {
                OneMessage oneMessage = null;
                lock (_locker)
                {
                    if (_queue.Count > 0)
                    {
                        oneMessage = _queue.Dequeue();
                        // A null entry is the stop signal from Dispose, and breaking here ends the
                        // worker loop.
                        if (oneMessage == null)
                            break;
                    }
                }

                if (oneMessage != null)
                {
                    Notifications.Instance.ShowMessage(
                        oneMessage.CurrentTime,
                        oneMessage.Text,
                        oneMessage.Popup,
                        oneMessage.Type);
                    Thread.Sleep(_waitingTime);
                }
                else
                {
                    // Sleeps until EnqueueMessage sets the event. A Set made while the worker was
                    // busy stays set, so this wait returns at once and the queue is checked again.
                    _ready.WaitOne();
                }
            }
        }



        public void ShowMessage(DateTime currentTime, string text,
            bool popup, ClientMessageFlags type)
        {
            EnqueueMessage(new OneMessage
            {
                CurrentTime = currentTime,
                Text = text,
                Popup = popup,
                Type=type
            });
        }

        private void EnqueueMessage(OneMessage oneMessage)
        {
            lock (_locker)
            {
                // The null stop signal skips the size cap, so Dispose can end the worker even when
                // the queue is full.
                if (_queue.Count < _queueMaxSize || oneMessage == null)
                    _queue.Enqueue(oneMessage);
            }
            _ready.Set();
        }

        public void Dispose()
        {
            EnqueueMessage(null);
            // Messages queued ahead of the stop signal are still shown, each followed by the
            // pause.
            _thread.Join(Int32.MaxValue);
            _ready.Close();
        }
    }
}
