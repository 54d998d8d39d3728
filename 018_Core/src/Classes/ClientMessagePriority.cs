using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Configuration;
using Core.Model;

namespace Core.Classes
{
    /// <summary>
    /// None is 0 and therefore the default value.
    /// </summary>
    public enum ClientMessagePriority
    {
        None, Critical
    }
}
