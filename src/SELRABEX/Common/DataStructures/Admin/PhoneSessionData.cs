/*
 * Wraps an admin API reply for phone sessions and, from the command that produced it, chooses the
 * DTO type that the JSON is parsed into, as ClientsData does for client accounts.
 */
using System;
using SELRABEX.Common.DataStructures.Interfaces;
using Core.Admin;

namespace SELRABEX.Common.DataStructures.Admin
{
    public class PhoneSessionData : AdminApiResultData<PhoneSessionDynamic>
    {
        public PhoneSessionData(ICommand command, string json)
            : base(command, json)
        { }

        /// <summary>
        /// Precondition: Command must be an AdminCommand, since the as-cast otherwise gives null
        /// and reading its Command property throws.
        /// </summary>
        protected override Type GetRealType()
        {
            // The reply type depends on the command; any command not listed is parsed as
            // PhoneSessionResultDto.
            var cmd = (Command as AdminCommand).Command;
            switch (cmd)
            {
                case AdminCommands.GetManagersNames:
                    return typeof(PhoneSessionManagersDto);
                // Both password-related commands share one reply shape.
                case AdminCommands.AskForPassword:
                case AdminCommands.CreateClientAccessPassword:
                    return typeof(PhonePasswordDto);
                default:
                    return typeof(PhoneSessionResultDto);
            }
        }
    }
}
