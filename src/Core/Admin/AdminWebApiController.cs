/*
 * Client for the admin web API. Initialize stores the base address in a static property shared by
 * all instances and read by AdminCommand.GetUri, so it must run before any request. Each public
 * method builds an AdminCommand for the current user. GetNames fetches synchronously through
 * GetData, which deserializes the JSON directly. The other methods go through GetDataAsync, which
 * begins the request with an AdminRequestBind as state. FinishGetResponse then reads the body, has
 * the bind wrap it in a typed result and calls the success or failure callback. Every request
 * carries a forms-authentication cookie made for the user and the target host.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using System.Web.Security;
using SELRABEX.Common.DataStructures.Admin;
using SELRABEX.Common.DataStructures.Interfaces;
using SELRABEX.Common.Helpers;
using Administration;
using Newtonsoft.Json;

namespace Core.Admin
{
    public class AdminWebApiController : IAdminController
    {
        /// <summary>
        /// Called on every read of User, so each command is built for whoever the delegate returns
        /// at that moment.
        /// </summary>
        private readonly Func<string> _getUser;
        /// <summary>
        /// Limit in characters, not bytes, on a response body read by FinishGetResponse.
        /// </summary>
        private static readonly int MaxResponseLength = 60000;

        /// <summary>
        /// Milliseconds (60 s), applied to both Timeout and ReadWriteTimeout in GetDataAsync.
        /// </summary>
        public static readonly int HttpTimeout = 60000;


        /// <summary>
        /// Static, so the last Initialize call on any instance sets the address for all of them.
        /// </summary>
        public static string AdminWebApi { get; private set; }

        public void Initialize(string connection)
        {
            AdminWebApi = connection;
        }

        public string User
        {
            get { return _getUser(); }
        }

        public AdminWebApiController(Func<string> getUser)
        {
            _getUser = getUser;
            // The forms cookie is made for the host's site path, which a program has not: Mono's
            // FormsAuthentication needs one (Windows' does without), so the program's is the root.
            if (Type.GetType("Mono.Runtime") != null)
                AppDomain.CurrentDomain.SetData(".appVPath", "/");
        }

        /// <summary>
        /// Synchronous fetch. It returns null when WebRequest.Create yields no HttpWebRequest, for
        /// example for a non-HTTP scheme. Exceptions from GetResponse, including WebException for
        /// an error status, go to the caller. No timeouts are set here, so the library defaults
        /// apply.
        /// </summary>
        private T GetData<T>(AdminCommand command) where T : class
        {
            var uri = command.GetUri();
            var request = WebRequest.Create(uri) as HttpWebRequest;

            if (request == null)
            {
                return null;
            }

            request.Method = "GET";
            CookieContainer cokies = new CookieContainer();
            cokies.Add(GenerateAuthCookie(uri.Host));
            request.CookieContainer = cokies;
			
            string json;
            using (var response = request.GetResponse())
            {
                var stream = response.GetResponseStream();
                if (stream == null)
                {
                    // With the class constraint, default(T) is null.
                    return default(T);
                }

                using (var reader = new StreamReader(stream))
                {
                    json = reader.ReadToEnd();
                }
            }

            // A body of "null" deserializes to null, so callers must handle a null result even on
            // success.
            return JsonConvert.DeserializeObject<T>(json);
        }

        private static Uri BuildUri(string api, string command, Dictionary<string, string> parameters)
        {
            var builder = new StringBuilder(api);
            builder.Append(command);
            if (parameters != null && parameters.Count > 0)
            {
                var i = 0;
                foreach (var parameter in parameters)
                {
                    builder.AppendFormat("{0}{1}={2}", i == 0 ? "?" : "", parameter.Key.ToString(), parameter.Value.ToString());
                    i++;
                }
            }

            
            return new Uri(builder.ToString());
        }

        /// <summary>
        /// GetAuthCookie makes a persistent forms ticket cookie for User. Its Domain is set to the
        /// request host because CookieContainer.Add(Cookie) rejects a cookie without a domain.
        /// </summary>
        private Cookie GenerateAuthCookie(string domain)
        {
            var hCookie = FormsAuthentication.GetAuthCookie(User, true);
            hCookie.Domain = domain;
            return hCookie.ToNetCookie();
        }
	
        /// <summary>
        /// Returns null both when the call fails, after logging to the "error" category, and when
        /// GetData itself yields null.
        /// </summary>
        public System.Collections.Generic.IList<ManagerDto> GetNames(string key)
        {
            try
            {
                var command = AdminCommand.CreateCommand(User, AdminCommand.PhoneSession, AdminCommands.GetManagersNames, new UriParameter { Name = "name", Value = key });
                return GetData<System.Collections.Generic.List<ManagerDto>>(command);
            }
            catch (Exception e)
            {
                LogFileManager.AddError("GetNames", e, "error");
            }

            return null;
        }

        /// <summary>
        /// T chooses the result wrapper; see AdminRequestBind.CreateResultData.
        /// </summary>
        public bool ProcessCommandAsync<T>(AdminCommand command, Action<IAdminApiResultData> onSuccess, Action<IAdminRequestBind> onFailure) where T : System.Dynamic.DynamicObject
        {
            return GetDataAsync<T>(onSuccess, onFailure, command);
        }

        public bool GetNamesAsync(string key, Action<IAdminApiResultData> onSuccess, Action<IAdminRequestBind> onFailure)
        {
            var command = AdminCommand.CreateCommand(User, AdminCommand.PhoneSession, AdminCommands.GetManagersNames, new UriParameter { Name = "name", Value = key });
            return GetDataAsync<PhoneSessionDynamic>(onSuccess, onFailure, command);
        }

        /// <summary>
        /// Returns false only when no base address is set. True means the request was started, not
        /// that it succeeded; the outcome reaches the caller only through the callbacks from
        /// FinishGetResponse.
        /// </summary>
        private bool GetDataAsync<T>(Action<IAdminApiResultData> onSuccess, Action<IAdminRequestBind> onFailure, AdminCommand command) where T : System.Dynamic.DynamicObject
        {
            if (String.IsNullOrEmpty(AdminWebApi))
            {
                return false;
            }

            var uri = command.GetUri();
            var request = (HttpWebRequest)WebRequest.Create(uri);
            request.Method = "GET";
            // A ServicePoint is shared per host, so this limit of 100 connections also affects
            // other requests to the same host.
            request.ServicePoint.ConnectionLimit = 100;
            request.ProtocolVersion = HttpVersion.Version11;
            request.ReadWriteTimeout = HttpTimeout;
            request.Timeout = HttpTimeout;
            CookieContainer cookies = new CookieContainer();
            cookies.Add(GenerateAuthCookie(uri.Host));
            request.CookieContainer = cookies;

            // The bind is the only link between this call and FinishGetResponse, which gets it
            // back as AsyncState.
            var bind = new AdminRequestBind<T>
            {
                Command    = command,
                Request    = request,
                OnSuccess  = onSuccess,
                OnFailure  = onFailure
            };

            // Logging the command calls its ToString, which builds the URI again.
            LogFileManager.AddError(string.Format("GetData.Begin: {0}", command), null, "admin");
            // BeginGetResponse returns at once, so the "End" entry below is written before the
            // response arrives.
            request.BeginGetResponse(FinishGetResponse, bind);
            LogFileManager.AddError(string.Format("GetData.End: {0}", command), null, "admin");
        
            return true;
        }

        public bool GetSessionAsync(Action<IAdminApiResultData> onSuccess, Action<IAdminRequestBind> onFailure)
        {
            var command = AdminCommand.CreateCommand(User, AdminCommand.PhoneSession, AdminCommands.GetSessionState);
            return GetDataAsync<PhoneSessionDynamic>(onSuccess, onFailure, command);
        }

        public bool GetPasswordAsync(string client, Action<IAdminApiResultData> onSuccess, Action<IAdminRequestBind> onFailure)
        {
            // The client argument is sent under the query name "manager", as in the two session
            // methods below.
            var command = AdminCommand.CreateCommand(User, AdminCommand.PhoneSession, AdminCommands.CreateClientAccessPassword, new UriParameter { Name = "manager", Value = client });
            return GetDataAsync<PhoneSessionDynamic>(onSuccess, onFailure, command);
        }

        public bool StartSessionAsync(string client, Action<IAdminApiResultData> onSuccess, Action<IAdminRequestBind> onFailure)
        {
            var command = AdminCommand.CreateCommand(User, AdminCommand.PhoneSession, AdminCommands.TurnOnClientSession, new UriParameter { Name = "manager", Value = client });
            return GetDataAsync<PhoneSessionDynamic>(onSuccess, onFailure, command);
        }

        public bool StopSessionAsync(string client, Action<IAdminApiResultData> onSuccess, Action<IAdminRequestBind> onFailure)
        {
            var command = AdminCommand.CreateCommand(User, AdminCommand.PhoneSession, AdminCommands.TurnOffClientSession, new UriParameter { Name = "manager", Value = client });            
            return GetDataAsync<PhoneSessionDynamic>(onSuccess, onFailure, command);
        }

        /// <summary>
        /// Completion callback for GetDataAsync. Every exception, whether from the network, the
        /// size limit, JSON parsing or the success callback itself, is caught, logged and turned
        /// into a call to the failure callback.
        /// </summary>
        private void FinishGetResponse(IAsyncResult ar)
        {
            var requestBind = (IAdminRequestBind)ar.AsyncState;

            LogFileManager.AddError(string.Format("FinishGetResponse: {0}", "start"), null, "admin");

            try
            {
                // EndGetResponse completes the request already begun; any exception here goes to
                // the failure callback.
                var response = requestBind.Request.EndGetResponse(ar);
                LogFileManager.AddError(string.Format("FinishGetResponse.Response: {0}", response.ContentType), null, "admin");

            
                using (var stream = response.GetResponseStream())
                {
                    // When there is no stream, neither callback runs.
                    if (stream != null)
                    {
                        var bytes = new StringBuilder();
                        // Decoded as UTF-8 whatever the response's content type says.
                        using (var reader = new StreamReader(stream, Encoding.UTF8))
                        {
                            int c;
                            // The limit is checked before each append: a body of exactly 60000
                            // characters ends the loop when Read returns -1. At the 60001st
                            // character Length is already 60000 and the exception is thrown.
                            while ((c = reader.Read()) != -1)
                            {
                                if (bytes.Length >= MaxResponseLength)
                                {
                                    throw new ArgumentOutOfRangeException("Response is too big!");
                                }
                                bytes.Append((char)c);
                            }
                        }

                        var text = bytes.ToString();
                        LogFileManager.AddError(string.Format("FinishGetResponse.Text length: {0}", text.Length), null, "admin");
                        // Deserialization happens inside the wrapper's constructor, so malformed
                        // JSON throws here and reaches the catch below.
                        var data = requestBind.CreateResultData(text);
                        LogFileManager.AddError(string.Format("FinishGetResponse.Data: {0}", data), null, "admin");
                        // If OnSuccess throws, the catch still runs ProcessFailure, so both
                        // callbacks can fire for one request.
                        requestBind.ProcessSuccess(data);
                    }
                }
            }
            catch (Exception e)
            {
                LogFileManager.AddError("Admin.FinishGetResponse", e, "admin");
                // The failure callback gets the bind itself, so the handler can inspect the
                // Command and Request that failed.
                requestBind.ProcessFailure();
            }

            LogFileManager.AddError(string.Format("FinishGetResponse: {0}", "end"), null, "admin");

        }

        public bool UserHasRightsAsync(Action<IAdminApiResultData> onSuccess, Action<IAdminRequestBind> onFailure)
        {
            // Margin-call commands use MarginCallDto, which AdminRequestBind maps to
            // MarginCallData.
            var command = AdminCommand.CreateCommand(User, AdminCommand.MarginCall, AdminCommands.HasAccess);
            return GetDataAsync<MarginCallDto>(onSuccess, onFailure, command);
        }
        
        public bool StartMarginCallsAsync(Action<IAdminApiResultData> onSuccess, Action<IAdminRequestBind> onFailure)
        {
            var command = AdminCommand.CreateCommand(User, AdminCommand.MarginCall, AdminCommands.TurnOnClientSession);
            return GetDataAsync<MarginCallDto>(onSuccess, onFailure, command);
        }

        public bool StopMarginCallsAsync(Action<IAdminApiResultData> onSuccess, Action<IAdminRequestBind> onFailure)
        {
            var command = AdminCommand.CreateCommand(User, AdminCommand.MarginCall, AdminCommands.TurnOffClientSession);
            return GetDataAsync<MarginCallDto>(onSuccess, onFailure, command);
        }

        /// <summary>
        /// The start result is discarded, so with no base address nothing happens and no callback
        /// fires. Every command here is wrapped as MarginCallData.
        /// </summary>
        public void ExecuteCommandAsync(AdminCommand command, Action<IAdminApiResultData> onSuccess, Action<IAdminRequestBind> onFailure)
        {
            GetDataAsync<MarginCallDto>(onSuccess, onFailure, command);
        }
    }
}
