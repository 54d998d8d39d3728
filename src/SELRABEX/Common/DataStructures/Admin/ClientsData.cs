/*
 * Result wrapper for client-account commands, picked by AdminRequestBind when T derives from
 * ClientsDataDynamic. The body is deserialized into ClientsDataDto. Like MarginCallDynamic, the
 * dynamic base accepts a dynamic "Process" call and returns null.
 */
using System;
using SELRABEX.Common.DataStructures.Interfaces;
using Core.Admin;

namespace SELRABEX.Common.DataStructures.Admin
{
    public class ClientsData : AdminApiResultData<ClientsDataDynamic>
    {
        public ClientsData(ICommand command, string json)
            : base(command, json)
        {
        }

        protected override Type GetRealType()
        {
            // Runs during the base constructor, after Command has been set. It needs an
            // AdminCommand, or the as-cast yields null and this line throws.
            var cmd = (Command as AdminCommand).Command;
            switch (cmd)
            {
                case AdminCommands.GetClientAccount:
                case AdminCommands.SetClientAccount:
                    return typeof(ClientsDataDto);
            }
            // The listed cases and the fallthrough return the same type, so every command
            // deserializes to ClientsDataDto.
            return typeof(ClientsDataDto);
        }
    }

    public abstract class ClientsDataDynamic : System.Dynamic.DynamicObject
    {
        public override bool TryInvokeMember(System.Dynamic.InvokeMemberBinder binder, object[] args, out object result)
        {
            result = null;

            if (binder.Name == "Process")
            {
                return true;
            }

            return false;
        }
    }

    public class ClientsDataDto : ClientsDataDynamic
    {
        public int    Code { get; set; }
        public string Message { get; set; }
        public bool   Success { get; set; }

        /// <summary>
        /// The only field beyond the Code/Message/Success shape that MarginCallDto also has.
        /// </summary>
        public string Account { get; set; }
    }
}
