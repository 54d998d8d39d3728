/*
 * Describes one admin web API request: user, controller path segment, command and query
 * parameters. Instances come only from CreateCommand, since the constructor is private. GetUri
 * joins the static AdminWebApiController.AdminWebApi base address with a "controller/description"
 * path and appends each parameter in list order.
 */
using System;
using System.Linq;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.DataStructures.Admin;
using SELRABEX.Common.DataStructures.Interfaces;
using Administration;

namespace Core.Admin
{
    public class AdminCommand : ICommand
    {
        /// <summary>
        /// Controller segments that AdminWebApiController passes to CreateCommand.
        /// </summary>
        public static readonly string PhoneSession = "ps";
        public static readonly string MarginCall = "mc";
        public static readonly string Clients = "clients";
        
        
        public static AdminCommand CreateCommand(string user, string controller, AdminCommands command, params UriParameter[] parameters)
        {
            return new AdminCommand(controller, command, parameters) { User = user };
        }

        public string User { get; set; }
        public string Controller { get; private set; }
        public AdminCommands Command { get; private set; }

        public System.Collections.Generic.List<UriParameter> Parameters = new System.Collections.Generic.List<UriParameter>(); 
	
        private AdminCommand(string controller, AdminCommands command, params UriParameter[] parameters)
        {
            Controller = controller;
            Command = command;

            // Parameters stays empty when a caller passes null explicitly for the params array.
            if (parameters != null)
            {
                Parameters.AddRange(parameters);
            }
        }

        public Uri GetUri()
        {
            // AdminWebApi is set by AdminWebApiController.Initialize, so every URI build throws
            // until that has run.
            if (String.IsNullOrEmpty(AdminWebApiController.AdminWebApi))
            {
                throw new Exception("Web-Admin не проинициализирован! Проверьте файл ConnectionInfo.cfg.");
            }

            // Setting Path replaces any path in the base address: controller "ps" plus a command
            // described as X gives "/ps/X".
            var builder = new UriBuilder(AdminWebApiController.AdminWebApi) { Path = string.Format("{0}/{1}", Controller, Command.GetDescription().Text) };

            foreach (var parameter in Parameters)
            {
                builder.AddParameter(parameter);
            }

            return builder.Uri;
        }
        
        public bool Is(AdminCommands command)
        {
            return Command == command;
        }

        public bool In(params AdminCommands[] commands)
        {
            return commands.Contains(Command);
        }

        /// <summary>
        /// ToString builds the full URI, so it throws the same way GetUri does while the base
        /// address is unset.
        /// </summary>
        public override string ToString()
        {
            return GetUri().ToString();
        }
    }
}
