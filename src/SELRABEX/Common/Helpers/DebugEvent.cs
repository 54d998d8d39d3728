/*
 * Defines a debug event, tagged DebugEvent and sent to file and console, named "debug" unless a
 * name is given.
 */
using System;


/// <summary>
/// Any information for Administrator. 
/// </summary>
namespace SELRABEX.Common.Helpers
{
    [Serializable]
    public class DebugEvent : BaseEvent
    {
        /// <summary>
        /// Sets only the type tag; text, name and destination are left to BaseEvent's parameterless
        /// constructor.
        /// </summary>
        public DebugEvent()
        {
            TypeID = EntityType.DebugEvent;
        }

        public DebugEvent(string eventText)
            : base(eventText, "debug", EventDestination.File | EventDestination.Console) 
        {
            TypeID = EntityType.DebugEvent;
        }

        public DebugEvent(string eventText, string eventName)
            : base(eventText, eventName, EventDestination.File | EventDestination.Console) 
        {
            TypeID = EntityType.DebugEvent;
        }
    }
}
