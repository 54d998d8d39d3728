using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using SELRABEX.Common.Helpers;

namespace GUI
{
    /// <summary>
    /// Runs the delayed steps of the popups (message expiry, opacity ticks, the order ticket's
    /// percentage refresh) on one timer. A window registers under its handle; a step posted for a
    /// handle that is no longer registered is dropped, so nothing runs after the window is gone.
    /// </summary>
    public class PopupCompletitionManager
    {
        private static readonly PopupCompletitionManager instance = new PopupCompletitionManager();
        private static readonly Stopwatch clock = Stopwatch.StartNew();
        private static long lastStamp;

        private readonly object locker = new object();
        private readonly Dictionary<int, PopupMessage> popups = new Dictionary<int, PopupMessage>();
        private readonly List<PopupInfo> pending = new List<PopupInfo>();
        private readonly System.Threading.Timer timer;
        private int processing;

        public static PopupCompletitionManager Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Milliseconds since start; each call gives a new, larger value, so every message
        /// gets its own stamp.
        /// </summary>
        public static long TimeStamp
        {
            get
            {
                long now = clock.ElapsedMilliseconds;
                long last;
                do
                {
                    last = Interlocked.Read(ref lastStamp);
                    if (now <= last)
                        now = last + 1;
                }
                while (Interlocked.CompareExchange(ref lastStamp, now, last) != last);
                return now;
            }
        }

        private PopupCompletitionManager()
        {
            timer = new System.Threading.Timer(_ => Process(), null, 50, 50);
        }

        public void RegisterPopup(PopupMessage popup)
        {
            lock (locker)
                popups[popup.iHandle] = popup;
        }

        /// <summary>
        /// A window that is not a popup message; its steps get null as their argument.
        /// </summary>
        public void RegisterPopup(int handle)
        {
            lock (locker)
                popups[handle] = null;
        }

        public void UnRegisterPopup(PopupMessage popup)
        {
            UnRegisterPopup(popup.iHandle);
        }

        public void UnRegisterPopup(int handle)
        {
            lock (locker)
            {
                popups.Remove(handle);
                pending.RemoveAll(p => p.Action.Key == handle);
            }
        }

        public void Post(PopupInfo info)
        {
            lock (locker)
            {
                if (popups.ContainsKey(info.Action.Key))
                    pending.Add(info);
            }
        }

        /// <summary>
        /// Runs the steps that are due; a tick that comes while the previous one still runs is
        /// skipped, so the steps of one window never run at the same time.
        /// </summary>
        private void Process()
        {
            if (Interlocked.Exchange(ref processing, 1) == 1)
                return;
            try
            {
                ProcessDue();
            }
            finally
            {
                Interlocked.Exchange(ref processing, 0);
            }
        }

        private void ProcessDue()
        {
            var due = new List<KeyValuePair<PopupMessage, Action<PopupMessage>>>();
            long now = clock.ElapsedMilliseconds;
            lock (locker)
            {
                for (int i = pending.Count - 1; i >= 0; i--)
                {
                    var info = pending[i];
                    if (info.DueTime > now)
                        continue;
                    pending.RemoveAt(i);
                    PopupMessage popup;
                    if (popups.TryGetValue(info.Action.Key, out popup))
                        due.Insert(0, new KeyValuePair<PopupMessage, Action<PopupMessage>>(popup, info.Action.Value));
                }
            }
            foreach (var step in due)
            {
                try
                {
                    step.Value(step.Key);
                }
                catch (Exception ex)
                {
                    LogFileManager.AddError("PopupCompletitionManager", ex);
                }
            }
        }

        /// <summary>
        /// One delayed step: the handle of its window and what to do with it.
        /// </summary>
        public class PopupInfo
        {
            public long DueTime { get; private set; }
            public KeyValuePair<int, Action<PopupMessage>> Action { get; private set; }

            /// <summary>
            /// Runs delay milliseconds from now.
            /// </summary>
            public PopupInfo(long delay, KeyValuePair<int, Action<PopupMessage>> action)
                : this(TimeStamp, delay, action)
            {
            }

            /// <summary>
            /// Runs duration milliseconds after the given stamp.
            /// </summary>
            public PopupInfo(long timeStamp, long duration, KeyValuePair<int, Action<PopupMessage>> action)
            {
                DueTime = timeStamp + duration;
                Action = action;
            }
        }
    }
}
