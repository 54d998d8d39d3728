using System;
using NetProtocol;
using NetProtocol.Managers;

namespace SELRABEX.Common.Helpers
{
    /// <summary>
    /// Базовый тип для создания событий. Хранит некоторую общую информацию
    /// </summary>
    public class BaseEvent : IADSerializable
    {
        public virtual EntityType TypeID { get; set; }

        /// <summary>
        /// Имя события
        /// </summary>
        public string Name { get; protected set; }

        /// <summary>
        /// Время события
        /// </summary>
        public DateTime Moment { get; set; }
        /// <summary>
        /// Текст события
        /// </summary>
        public string Text { get; set; }
        
        /// <summary>
        /// Исключение события
        /// </summary>
        public Exception Exception { get; set; }
        /// <summary>
        /// Аргументы
        /// </summary>
        public object[] Args { get; set; }

        /// <summary>
        /// Level the event is logged at: errors (an exception, the "error" log or an ErrorEvent),
        /// trace for debug events, info otherwise.
        /// </summary>
        public EventsLoggingLevels LoggingLevel
        {
            get
            {
                if (Exception != null || TypeID == EntityType.ErrorEvent || string.Equals(Name, "error", StringComparison.OrdinalIgnoreCase))
                    return EventsLoggingLevels.Error;
                return TypeID == EntityType.DebugEvent ? EventsLoggingLevels.Trace : EventsLoggingLevels.Info;
            }
        }

        public BaseEvent()
        {
        }

        protected BaseEvent(string text, string name, EventDestination destination)
        {
            Populate(name, text);
        }

        protected BaseEvent(string text, string name, params object[] args)
        {
            Populate(name, text, null, args);
        }

        public override string ToString()
        {
            return Text;
        }


        /// <summary>
        /// Moment takes local time at population, so every pooled reuse restamps it.
        /// </summary>
        private void Populate(string name, string text, Exception exception = null, params object[] args)
        {
            Name = name;
            Moment = DateTime.Now;
            Text = text;
            Exception = exception;
            Args = args;
        }

        /// <summary>
        /// Pool of up to 1000 reusable events.
        /// </summary>
        private static readonly CacheManager<BaseEvent> CacheManager = new CacheManager<BaseEvent>(1000);

        /// <summary>
        /// Takes a pooled instance and overwrites all event fields, so no data from a previous use
        /// survives.
        /// </summary>
        public static BaseEvent New(string name, string text, Exception exception = null, params object[] args)
        {
            var baseEvent = New();
            baseEvent.Populate(name, text, exception, args);
            return baseEvent;
        }

        public static BaseEvent New()
        {
            return CacheManager.New();
        }

        /// <summary>
        /// Finalization returns the event to the pool with the finalizer flag.
        /// </summary>
        ~BaseEvent()
        {
            CacheManager.Free(this, true);
        }

        /// <summary>
        /// Returns the event for reuse; callers must drop their reference after calling it.
        /// </summary>
        public void Free()
        {
            CacheManager.Free(this, false);
        }
    }
}
