/*
 * Carries one asynchronous admin request from GetDataAsync to FinishGetResponse as the Begin/End
 * state object: the command, the HttpWebRequest and both callbacks. Its type argument T decides
 * which result wrapper parses the response body.
 */
using System;
using System.Net;
using SELRABEX.Common.DataStructures.Admin;
using SELRABEX.Common.DataStructures.Interfaces;

namespace Core.Admin
{
    public class AdminRequestBind<T> : IAdminRequestBind where T : System.Dynamic.DynamicObject
    {
        public ICommand Command { get; set; }
        public HttpWebRequest Request { get; set; }
        public Action<SELRABEX.Common.DataStructures.Admin.IAdminApiResultData> OnSuccess { get; set; }
        public Action<IAdminRequestBind> OnFailure { get; set; }

        public SELRABEX.Common.DataStructures.Admin.IAdminApiResultData CreateResultData(string text)
        {
            // Tested in order: subclasses of MarginCallDynamic such as MarginCallDto get
            // MarginCallData. A T matching none of the three gets null, which FinishGetResponse
            // still hands to ProcessSuccess.
            if (typeof(T) == typeof(PhoneSessionDynamic) || typeof(T).IsSubclassOf(typeof(PhoneSessionDynamic)))
            {
                return new PhoneSessionData(Command, text);
            }

            if (typeof(T) == typeof(MarginCallDynamic) || typeof(T).IsSubclassOf(typeof(MarginCallDynamic)))
            {
                return new MarginCallData(Command, text);
            }

            if (typeof(T) == typeof(ClientsDataDynamic) || typeof(T).IsSubclassOf(typeof(ClientsDataDynamic)))
            {
                return new ClientsData(Command, text);
            }

            return null;
        }

        /// <summary>
        /// A null callback is skipped, so a missing handler drops the outcome silently.
        /// </summary>
        public void ProcessFailure()
        {
            if (OnFailure != null)
            {
                OnFailure(this);
            }
        }

        /// <summary>
        /// Receives whatever CreateResultData returned, null included.
        /// </summary>
        public void ProcessSuccess(IAdminApiResultData data)
        {
            if (OnSuccess != null)
            {
                OnSuccess(data);
            }
        }
    }
}
