/*
 * Defines a two-level message priority; None is 0 and is therefore the default.
 */
using SELRABEX.Common.DataStructures;
using Core.Model;

namespace Core.Classes
{
    public enum ClientMessagePriority
    {
        None, Critical
    }
}
