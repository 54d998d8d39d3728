/*
 * Sends AdminCommand requests to the admin web API, whose base address is set once by Initialize
 * and read by AdminCommand.GetUri. Each request is a GET that carries a forms authentication
 * cookie, built for the configured user name and scoped to the target host. GetNames reads and
 * deserializes the reply on the calling thread. The Async methods go through GetDataAsync, which
 * starts the request and returns at once. FinishGetResponse then wraps the JSON in
 * PhoneSessionData and calls the success callback, or calls the failure callback on any exception.
 */
namespace Core.Admin {
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Text;
    using System.IO;
    using System.Web;
    using System.Web.Security;
    using ADUtils;
    using SELRABEX.Common.Helpers;
    using Newtonsoft.Json;

    #endregion

    public class AdminWebApiController {
        /// <summary>
        /// Milliseconds, so 60 seconds. Only GetDataAsync applies it, as both Timeout and
        /// ReadWriteTimeout.
        /// </summary>
        public static readonly int HttpTimeout = 60000;

        public static string AdminWebApi { get; private set; }

        /// <summary>
        /// Must run before any command is turned into a URI: GetUri throws while AdminWebApi is
        /// null or empty, and GetDataAsync returns false.
        /// </summary>
        public static void Initialize(string connection) {
            AdminWebApi = connection;
        }

        /// <summary>
        /// Blocks until the whole body is read, then deserializes it as T with Json.NET. It keeps
        /// the request's default timeouts, and exceptions from GetUri or GetResponse reach the
        /// caller.
        /// </summary>
        private static T GetData<T>(AdminCommand command) {
            var uri = command.GetUri();

            // создать запрос
            var request = WebRequest.Create(uri) as HttpWebRequest;

            // задать параметры запроса
            request.Method = "GET";

            // A fresh container per request holds only the auth cookie. Its domain is the final
            // URI's host, so the cookie matches the server being called.
            var cookieContainer = new CookieContainer();
            cookieContainer.Add(GenerateAuthCookie(uri.Host));
            request.CookieContainer = cookieContainer;

            // выполнить запрос и получить ответ
            string json;
            using (WebResponse response = request.GetResponse()) {
                // получить поток ответа, используя объект response
                // и определенным образом обработать полученные данные
                Stream responseStream = response.GetResponseStream();
                using (var reader = new StreamReader(responseStream)) {
                    // получить ответ в виде строки
                    json = reader.ReadToEnd();
                }
            }

            return JsonConvert.DeserializeObject<T>(json);
        }

        private static Uri BuildUri(string api, string command, Dictionary<string, string> parameters) {
            var uri = new StringBuilder(api);
            uri.Append(command);
            if (!parameters.IsEmpty()) {
                int count = 0;
                foreach (var param in parameters) {
                    uri.AppendFormat("{0}{1}={2}", count == 0 ? "?" : "&", param.Key, param.Value);
                    count++;
                }
            }

            // создать адрес
            var finalUri = new Uri(uri.ToString());

            return finalUri;
        }

        /// <summary>
        /// Creates a persistent forms authentication cookie for AppConfig.Connection.UserName and
        /// rebinds it to the given domain. It then converts it to the System.Net cookie type that a
        /// CookieContainer takes.
        /// </summary>
        private static Cookie GenerateAuthCookie(string domain) {
            HttpCookie authCookie = FormsAuthentication.GetAuthCookie(AppConfig.Connection.UserName, true);
            authCookie.Domain = domain;

            var cookie = authCookie.ToNetCookie();

            return cookie;
        }

        #region Поиск и выбор менеджера

        /// <summary>
        /// Returns the matching managers, or null when the request or deserialization fails. The
        /// error is logged, not rethrown, so callers must check for null.
        /// </summary>
        public static IList<ManagerDto> GetNames(string key) {
            try {
                var command = AdminCommand.CreateCommand(AdminCommands.SearchUser, new UriParameter { Name = "name", Value = key });

                return GetData<List<ManagerDto>>(command);
            } catch (Exception ex) {
                LogFileManager.AddError("GetNames", ex, "error");
            }

            return null;
        }

        #endregion

        #region Запрос сведений о состоянии сессии

        public static bool ProcessCommandAsync(AdminCommand command, Action<PhoneSessionData> onSuccess, Action<AdminRequestBind> onFailure) {
            return GetDataAsync(onSuccess, onFailure, command);
        }

        /// <summary>
        /// Same search as GetNames, but the result arrives at onSuccess wrapped in PhoneSessionData
        /// instead of being returned as a list.
        /// </summary>
        public static bool GetNamesAsync(string key, Action<PhoneSessionData> onSuccess, Action<AdminRequestBind> onFailure) {
            var command = AdminCommand.CreateCommand(AdminCommands.SearchUser, new UriParameter { Name = "name", Value = key });

            return GetDataAsync(onSuccess, onFailure, command);
        }

        /// <summary>
        /// Returns false without sending anything while no address is set. True means only that the
        /// request was started; the outcome comes later through onSuccess or onFailure.
        /// </summary>
        private static bool GetDataAsync(Action<PhoneSessionData> onSuccess, Action<AdminRequestBind> onFailure, AdminCommand command) {
            if (String.IsNullOrEmpty(AdminWebApi)) {
                return false;
            }

            var uri = command.GetUri();

            // создать запрос
            var request = (HttpWebRequest)WebRequest.Create(uri);

            // задать параметры запроса
            request.Method = "GET";
            // Raises the connection limit on the service point shared by all requests to this
            // host, so concurrent admin requests are not held back by the default.
            request.ServicePoint.ConnectionLimit = 100;
            request.ProtocolVersion = HttpVersion.Version11;

            request.ReadWriteTimeout = HttpTimeout;
            request.Timeout = HttpTimeout;

            var cookieContainer = new CookieContainer();
            cookieContainer.Add(GenerateAuthCookie(uri.Host));
            request.CookieContainer = cookieContainer;

            // выполнить запрос и получить ответ
            var bind = new AdminRequestBind {
                Command = command,
                Request = request,
                OnSuccess = onSuccess,
                OnFailure = onFailure
            };

            LogFileManager.AddError(String.Format("GetData.Begin: {0}", command), null, "admin");
            // The callback can run on another thread, so onSuccess and onFailure must not assume
            // the caller's thread. The bind comes back to FinishGetResponse as AsyncState.
            request.BeginGetResponse(FinishGetResponse, bind);
            // Logged right after the request starts and before any reply, so Begin and End in the
            // log do not bracket the round trip.
            LogFileManager.AddError(String.Format("GetData.End: {0}", command), null, "admin");

            return true;
        }

        #region Команды сессии

        public static bool GetSessionAsync(Action<PhoneSessionData> onSuccess, Action<AdminRequestBind> onFailure) {
            var command = AdminCommand.CreateCommand(AdminCommands.GetSession);
            return GetDataAsync(onSuccess, onFailure, command);
        }

        /// <summary>
        /// This method and the other session commands below send their string argument as the
        /// manager query parameter.
        /// </summary>
        public static bool GetPasswordAsync(string client, Action<PhoneSessionData> onSuccess, Action<AdminRequestBind> onFailure) {
            var command = AdminCommand.CreateCommand(AdminCommands.GetPassword, new UriParameter { Name = "manager", Value = client });
            return GetDataAsync(onSuccess, onFailure, command);
        }

        public static bool StartSessionAsync(string client, Action<PhoneSessionData> onSuccess, Action<AdminRequestBind> onFailure) {
            var command = AdminCommand.CreateCommand(AdminCommands.StartSession, new UriParameter { Name = "manager", Value = client });
            return GetDataAsync(onSuccess, onFailure, command);
        }

        public static bool StopSessionAsync(string client, Action<PhoneSessionData> onSuccess, Action<AdminRequestBind> onFailure) {
            var command = AdminCommand.CreateCommand(AdminCommands.StopSession, new UriParameter { Name = "manager", Value = client });
            return GetDataAsync(onSuccess, onFailure, command);
        }

        #endregion

        /// <summary>
        /// EndGetResponse rethrows transport, timeout and HTTP error status failures into the
        /// catch. So do errors while reading or parsing the body, and any exception thrown by
        /// onSuccess itself, which then also triggers onFailure.
        /// </summary>
        private static void FinishGetResponse(IAsyncResult ar) {
            var bind = (AdminRequestBind)ar.AsyncState;

            LogFileManager.AddError(String.Format("FinishGetResponse: {0}", "start"), null, "admin");
            try {
                var request = bind.Request;
                // EndGetResponse(ar) is called on the request to collect
                // the result of the asynchronous call.
                var response = request.EndGetResponse(ar);
                LogFileManager.AddError(String.Format("FinishGetResponse.Response: {0}", response.ContentType), null, "admin");
                using (Stream stream = response.GetResponseStream()) {
                    // Decodes the body as UTF-8 whatever charset the response declares.
                    var sr = new StreamReader(stream, Encoding.UTF8);
                    string json = sr.ReadToEnd();
                    LogFileManager.AddError(String.Format("FinishGetResponse.Text length: {0}", json.Length), null, "admin");
                    var args = new PhoneSessionData(bind.Command, json);
                    LogFileManager.AddError(String.Format("FinishGetResponse.Data: {0}", args), null, "admin");
                    bind.ProcessSuccess(args);
                }
            } catch (Exception ex) {
                LogFileManager.AddError("Admin.FinishGetResponse", ex, "admin");
                bind.ProcessFailure();
            }
            LogFileManager.AddError(String.Format("FinishGetResponse: {0}", "end"), null, "admin");
        }

        #endregion
    }
}
