using Core.Admin;
using SELRABEX.Common.DataStructures.Interfaces;

namespace SELRABEX.Common.DataStructures.Admin
{
    /// <summary>
    /// A parsed admin reply: the command it answers and the payload read from the JSON.
    /// </summary>
    public interface IAdminApiResultData
    {
        dynamic Data { get; }
        ICommand Command { get; }
        bool Is(AdminCommands command);
        bool In(params AdminCommands[] commands);
    }

    /// <summary>
    /// The session part of a reply (Core.Admin.PhoneSessionResultDto): result code and text.
    /// </summary>
    public interface IAdminResult
    {
        int Code { get; }
        string Message { get; }
    }
}
