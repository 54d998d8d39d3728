/*
 * Defines an error event that keeps the exception behind it, a warning flag, and an exception text
 * that can be set apart from that exception. Constructors without a destination read the shared
 * static DefaultEventDestination when they run, so reassigning it changes only events built
 * afterwards.
 */
using System;


/// <summary>
/// Error event.
/// </summary>
namespace SELRABEX.Common.Helpers
{
    public class ErrorEvent : BaseEvent
    {
        public static EventDestination DefaultEventDestination = EventDestination.File | EventDestination.Console | EventDestination.Screen;
        public ErrorEvent()
        {
            TypeID = EntityType.ErrorEvent;
        }
        public Exception InnerException { get; set; }

        public Boolean isWarning { get; set; }
        public ErrorEvent(string eventText, Exception innerException)
            : base(eventText, "error", DefaultEventDestination)  
        {
            isWarning = false;
            TypeID = EntityType.ErrorEvent;
            InnerException = innerException;
        }

        public ErrorEvent(string eventText, Exception innerException, string eventName)
            : base(eventText, eventName, ErrorEvent.DefaultEventDestination) { 
            isWarning = false;
            TypeID = EntityType.ErrorEvent;
            InnerException = innerException;
        }

        /// <summary>
        /// Hands the extra arguments to BaseEvent's args overload, which takes no destination, so
        /// DefaultEventDestination is not applied here.
        /// </summary>
        public ErrorEvent(string eventText, Exception innerException, string eventName, params object[] args)
            : base(eventText, eventName, args) {
            isWarning = false;
            TypeID = EntityType.ErrorEvent;
            InnerException = innerException;
        }

        private string innerExceptionString = null;
        /// <summary>
        /// Returns the stored text when set, else InnerException.ToString(), else null; a set value
        /// therefore hides the live exception text.
        /// </summary>
        public string InnerExceptionString
        {
            get {
                return innerExceptionString ?? (InnerException==null ? null : InnerException.ToString());
            }
            set {
                innerExceptionString = value;
            }
        }
    }
}
