namespace SELRABEX.Common.Helpers
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Задержанный с контролем максимального времени запуска таймер обработки <see cref="RequestTrigger"/>.
    /// </summary>
    public class ActionTimer
    {
        /// <summary>
        /// Минимальная задержка между вызовом <see cref="RequestTrigger"/> и событием <see cref="Triggered"/>.
        /// </summary>
        public TimeSpan Delay { get; }

        /// <summary>
        /// Максимальная длительность между первым запросом сработки до вызова события <see cref="Triggered"/>.
        /// </summary>
        public TimeSpan MaxDelay { get; }

        private readonly Timer _Timer;

        private SpinLock _Lock;

        private DateTime _FirstRequest = DateTime.MinValue;

        /// <summary>
        /// Событие обработки <see cref="RequestTrigger"/>.
        /// </summary>
        public event EventHandler Triggered;

        /// <summary>
        /// Инициализирует задержанный с контролем максимального времени запуска таймер обработки <see cref="RequestTrigger"/>.
        /// </summary>
        public ActionTimer(TimeSpan delay)
            : this(delay, TimeSpan.Zero)
        {
        }

        /// <summary>
        /// Инициализирует задержанный с контролем максимального времени запуска таймер обработки <see cref="RequestTrigger"/>.
        /// </summary>
        public ActionTimer(TimeSpan delay, TimeSpan maxDelay)
        {
            if (delay < TimeSpan.Zero)
                throw new ArgumentOutOfRangeException(nameof(delay));
            if (maxDelay < TimeSpan.Zero)
                throw new ArgumentOutOfRangeException(nameof(maxDelay));

            Delay = delay;
            MaxDelay = maxDelay;
            // The timer starts disarmed; the period argument is only replaced by RequestTrigger
            // and OnTimer through Change, so nothing fires until the first request.
            _Timer = new Timer(OnTimer, this, TimeSpan.FromMilliseconds(Timeout.Infinite), delay);
        }

        /// <summary>
        /// Проверяет условие задержки и запускает событие с учетом условия <see cref="Delay"/> и <see cref="MaxDelay"/>.
        /// </summary>
        public void RequestTrigger()
        {
            var lockTaken = false;
            _Lock.Enter(ref lockTaken);
            try
            {
                var now = DateTime.UtcNow;
                if (_FirstRequest == DateTime.MinValue)
                    _FirstRequest = now;

                var next = Delay;
                // MaxDelay of zero disables the cap. With Delay 500 ms and MaxDelay 2 s, steady
                // requests every 100 ms still fire 2 s after the first one instead of being pushed
                // back forever.
                if (MaxDelay.Ticks > 0 && now.Add(next) > _FirstRequest.Add(MaxDelay))
                {
                    next = _FirstRequest.Add(MaxDelay).Subtract(now);
                }

                // Once the cap has passed, next is zero or negative and the timer is not re-armed,
                // so the pending due time stands and the event fires at the deadline already set.
                // A zero Delay leaves no due time pending, so the timer is armed to fire at once.
                if (next.Ticks > 0)
                {
                    _Timer.Change(next, TimeSpan.FromMilliseconds(Timeout.Infinite));
                }
                else if (Delay.Ticks == 0)
                {
                    _Timer.Change(TimeSpan.Zero, TimeSpan.FromMilliseconds(Timeout.Infinite));
                }
            }
            finally
            {
                if (lockTaken) _Lock.Exit();
            }
        }

        private void OnTimer(object state)
        {
            var lockTaken = false;
            _Lock.Enter(ref lockTaken);
            try
            {
                // Resetting the first-request time starts a new MaxDelay window for requests that
                // arrive after this tick.
                _FirstRequest = DateTime.MinValue;
                _Timer.Change(TimeSpan.FromMilliseconds(Timeout.Infinite), Delay);
            }
            finally
            {
                if (lockTaken) _Lock.Exit();
            }

            // The event is raised outside the lock and asynchronously, so handlers may call
            // RequestTrigger without deadlocking and a slow handler does not hold the timer
            // thread.
            var handler = Triggered;
            if (handler != null)
                Task.Run(() => handler(this, EventArgs.Empty));
        }
    }
}
