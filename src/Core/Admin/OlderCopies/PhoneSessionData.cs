/*
 * Holds a command together with its reply, deserialized by Json.NET into the type RealType gives
 * for that command.
 */
namespace Core.Admin {
    using System;
    using SELRABEX.Common.Helpers;
    using Newtonsoft.Json;

    public class PhoneSessionData {
        public AdminCommand Command { get; private set; }

        public object Data { get; private set; }

        public PhoneSessionData(AdminCommand command, string json) {
            Command = command;
            // A null json is logged with length 0.
            LogFileManager.AddError(String.Format("Command = {0}; Json length = {1}", command, json == null ? 0 : json.Length), null, "admin");
            // The as cast leaves Data null when the deserialized object is not a
            // PhoneSessionDynamic.
            Data = JsonConvert.DeserializeObject(json, command.RealType()) as PhoneSessionDynamic;
        }

        public override string ToString() {
            return String.Format("Command = {0}; Data = {1}", Command, Data);
        }
    }
}
