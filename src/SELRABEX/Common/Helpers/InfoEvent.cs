/*
 * Defines an informational event tagged InfoEvent, sent by default to file and console through the
 * shared writable DefaultEventDestination, named "info" unless a name is given.
 */
using System;


/// <summary>
/// Any information for Administrator. 
/// </summary>
namespace SELRABEX.Common.Helpers
{
    [Serializable]
    public class InfoEvent : BaseEvent
    {
        public static EventDestination DefaultEventDestination = EventDestination.File | EventDestination.Console;
        public InfoEvent()
        {
            TypeID = EntityType.InfoEvent;
        }

        public InfoEvent(string eventText)
            : base(eventText, "info", InfoEvent.DefaultEventDestination) 
        {
            TypeID = EntityType.InfoEvent;            
        }

        /// <summary>
        /// The only overload where the caller picks the destination instead of the default.
        /// </summary>
        public InfoEvent(string eventText, EventDestination eventDestination, string eventName)
            : base(eventText, eventName, eventDestination) 
        {
            TypeID = EntityType.InfoEvent;            
        }

        public InfoEvent(string eventText, string eventName)
            : base(eventText, eventName, InfoEvent.DefaultEventDestination)
        {
            TypeID = EntityType.InfoEvent;            
        }

        /// <summary>
        /// Forwards the arguments to BaseEvent's args overload, which takes no destination, so the
        /// default is not passed.
        /// </summary>
        public InfoEvent(string eventText, string eventName, params object[] args)
            : base(eventText, eventName, args) 
        {
            TypeID = EntityType.InfoEvent;
        }
    }
}
