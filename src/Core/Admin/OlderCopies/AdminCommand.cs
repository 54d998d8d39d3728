/*
 * Pairs an AdminCommands value with query parameters and turns them into a request URI. The
 * constructor is private, so CreateCommand is how callers build one. GetUri starts from
 * AdminWebApiController.AdminWebApi, so Initialize must have run first; otherwise it throws.
 */
namespace Core.Admin {
    using System;
    using System.Collections.Generic;

    public class AdminCommand {
        public List<UriParameter> Parameters = new List<UriParameter>();

        private AdminCommand(AdminCommands command, params UriParameter[] parameters) {
            Command = command;
            if (parameters != null) {
                foreach (var parameter in parameters) {
                    Parameters.Add(parameter);
                }                
            }
        }

        public AdminCommands Command { get; private set; }

        public static AdminCommand CreateCommand(AdminCommands command, params UriParameter[] parameters) {
            return new AdminCommand(command, parameters);
        }
        
        public Uri GetUri() {
            if (String.IsNullOrEmpty(AdminWebApiController.AdminWebApi)) {
                throw new Exception("Web-Admin не проинициализирован! Проверьте файл ConnectionInfo.cfg.");
            }

            var uri = new UriBuilder(AdminWebApiController.AdminWebApi);
            
            uri.Path = String.Format("ps/{0}", Command.GetDescription().Text);
            
            foreach (var parameter in Parameters) {
                uri.AddParameter(parameter);
            }

            return uri.Uri;
        }

        /// <summary>
        /// Builds the URI each time, so logging a command before Initialize throws.
        /// </summary>
        public override string ToString() {
            return GetUri().ToString();
        }
    }
}
