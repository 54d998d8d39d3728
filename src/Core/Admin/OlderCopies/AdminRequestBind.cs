/*
 * Carries a started request, its command and both callbacks through BeginGetResponse as async
 * state. Either callback may be null and is then skipped.
 */
namespace Core.Admin {
    using System;
    using System.Net;

    public class AdminRequestBind {
        public AdminCommand Command { get; set; }

        public HttpWebRequest Request { get; set; }

        public Action<PhoneSessionData> OnSuccess { get; set; }

        public Action<AdminRequestBind> OnFailure { get; set; }

        public void ProcessFailure() {
            if (OnFailure != null) {
                OnFailure(this);
            }
        }

        public void ProcessSuccess(PhoneSessionData data) {
            if (OnSuccess != null) {
                OnSuccess(data);
            }
        }
    }
}
