/*
 * Holds progress for a worker's run: a min/max/value range, a state and a text label derived from
 * that state. Setting Start or StartHistory records the start time. Value is read and written
 * under a lock, while MinValue, MaxValue and State are not. Dispose only drops the worker
 * reference.
 */
using System;

namespace MTS
{
    public class ProgressClass: IMTS, IProgress, IDisposable
    {
        /// <summary>
        /// Changed only by ResetMinMaxValues, and only when a positive step is given.
        /// </summary>
        public int Step;
        private MTSWorker _mts;
        private int _value;
        public string Text;
        private ProgressState _State;
        public MTSWorker MTS {get { return _mts; }}

        public int MinValue { get; set; }

        public int MaxValue { get; set; }

        public int Value {
            get
            {
                return GetValue();
            }
            set
            {
                SetValue(value);
            }
        }
        private object locker = new object();

        private void SetValue(int value)
        {
            lock(locker)
            {
                _value = value;
            }
        }

        private int GetValue()
        {
            int res = 0;
            lock (locker)
            {
                res = _value;
            }
            return res;
        }

        public ProgressState State
        {
            get
            {
                return _State;
            }
            set
            {
                SetState(value);
            }
        }

        /// <summary>
        /// Stays DateTime.MaxValue until a start state is set.
        /// </summary>
        public DateTime Started = DateTime.MaxValue;

        private void SetState(ProgressState value)
        {
            _State = value;
            // The time is stamped on every start assignment, so repeating a start state moves the
            // start time forward.
            if (value == ProgressState.Start || value == ProgressState.StartHistory)
                Started = DateTime.Now;
        }

        public ProgressClass(MTSWorker mts)
        {
            _mts = mts;
        }

        public void ResetMinMaxValues(int min, int max, int value, int step = -1)
        {
            MinValue = min;
            MaxValue = max;
            Value = value;
            // A step of zero or less, including the default -1, keeps the previous step.
            if (step > 0)
                Step = step;
        }

        public Action<MTSWorker, ProgressState, ProgressState> OnProgressChanged { get; set; }

        public string ProgressText { get { return GetProgressText(); } }

        /// <summary>
        /// Any state not listed here gives an empty string.
        /// </summary>
        protected virtual string GetProgressText()
        {
            var str = "";
            switch (State)
            {
                case ProgressState.StartHistory:
                case ProgressState.NextHistory:
                    str = "Получение данных";
                    break;
                case ProgressState.Start:
                case ProgressState.Next:
                    str = "Формирование сигналов";
                    break;
                case ProgressState.Initialization:
                    str = "Подготовка к тестированию";
                    break;
            }
            return str;
        }

        public void Dispose()
        {
            _mts = null;
        }
    }
}
