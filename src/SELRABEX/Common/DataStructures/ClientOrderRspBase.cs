/*
 * Common reply fields for client order requests: the client order number, the assigned document
 * number, the login, and an error code with its text.
 */
using System;
using SELRABEX.Common.Helpers;


namespace SELRABEX.Common.DataStructures
{

    public class ClientOrderRspBase : EntityBase
    {
        public UInt32 ClientOrderNum { get; set; }
        public Int64 NumEDocument { get; set; }
        public Int32 IdLogin { get; set; }
        public Messages ErrorCode { get; set; }
        public String ErrorText { get; set; }
    }
}
