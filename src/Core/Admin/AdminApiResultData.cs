/*
 * Typed result of one admin web API call. The constructor keeps the command and deserializes the
 * JSON body with Newtonsoft into the type the subclass's GetRealType picks. That object is exposed
 * as dynamic Data.
 */
using System;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.DataStructures.Admin;
using SELRABEX.Common.DataStructures.Interfaces;
using Newtonsoft.Json;

namespace Core.Admin
{
    public abstract class AdminApiResultData<T> : IAdminApiResultData where T : System.Dynamic.DynamicObject
    {
        protected abstract Type GetRealType();

        protected AdminApiResultData(ICommand command, string json)
        {
            Command = command;
            // GetRealType runs from this base constructor before the subclass's own constructor
            // body, so overrides can rely only on Command, which is set just above.
            Data = JsonConvert.DeserializeObject(json, GetRealType());
        }

        public dynamic Data { get; private set; }

        public ICommand Command { get; private set; }

        public override string ToString()
        {
            return string.Format("Command = {0}; Data = {1}", Command, Data);
        }

        public bool Is(AdminCommands command)
        {
            // Command must be an AdminCommand; with any other ICommand the as-cast gives null and
            // the call throws NullReferenceException.
            return (Command as AdminCommand).Is(command);
        }

        public bool In(params AdminCommands[] commands)
        {
            return (Command as AdminCommand).In(commands);
        }
    }
}
