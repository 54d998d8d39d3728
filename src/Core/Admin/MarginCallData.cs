/*
 * Result wrapper for margin-call commands. MarginCallData always deserializes the body into
 * MarginCallDto. AdminRequestBind picks it when T derives from MarginCallDynamic.
 */
using System;
using SELRABEX.Common.DataStructures.Interfaces;

namespace Core.Admin
{
    public class MarginCallData : AdminApiResultData<MarginCallDynamic>
    {
        public MarginCallData(ICommand command, string json)
            : base(command, json)
        { }

        protected override Type GetRealType()
        {
            return typeof(MarginCallDto);
        } 
    }

    public abstract class MarginCallDynamic : System.Dynamic.DynamicObject
    {
        /// <summary>
        /// A dynamic call named "Process" binds and returns null. Any other method not defined on
        /// the type fails to bind and throws a RuntimeBinderException.
        /// </summary>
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

    public class MarginCallDto : MarginCallDynamic
    {
        public int Code { get; set; }
        public string Message { get; set; }
        public bool Success { get; set; }
    }
}
