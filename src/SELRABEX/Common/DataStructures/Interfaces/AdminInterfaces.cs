using System;
using System.Net;
using SELRABEX.Common.DataStructures.Admin;

namespace SELRABEX.Common.DataStructures.Interfaces
{
    /// <summary>
    /// One admin web call (Core.Admin.AdminCommand); screens hold it opaque and hand it back.
    /// </summary>
    public interface ICommand
    {
    }

    /// <summary>
    /// Admin web-API client (Core.Admin.AdminWebApiController).
    /// </summary>
    public interface IAdminController
    {
    }

    /// <summary>
    /// Screen that drives an admin command (GUI PhoneSessionControl).
    /// </summary>
    public interface IAdminControl
    {
        ICommand ActualCommand { get; set; }
    }

    /// <summary>
    /// One in-flight admin request with its callbacks (Core.Admin.AdminRequestBind&lt;T&gt;).
    /// </summary>
    public interface IAdminRequestBind
    {
        ICommand Command { get; }
        HttpWebRequest Request { get; }
        IAdminApiResultData CreateResultData(string text);
        void ProcessSuccess(IAdminApiResultData data);
        void ProcessFailure();
    }
}
