/*
 * Describes one session as the admin API returns it: code, message, manager, client, client
 * details, and start and finish times. GetSession returns the object itself, so a caller holding
 * any PhoneSessionDynamic gets either a real session or the shared Empty instance.
 */
namespace Core.Admin {
    using System;
    using System.Dynamic;

    /// <summary>
    /// Результат работы PhoneSessionDto
    /// </summary>
    public class PhoneSessionResultDto : PhoneSessionDynamic, SELRABEX.Common.DataStructures.Admin.IAdminResult {
        /// <summary>
        /// A single shared instance, so any change made to Empty is seen by every caller that
        /// receives it.
        /// </summary>
        private static PhoneSessionResultDto _Empty = new PhoneSessionResultDto();

        public int Code { get; set; }

        public string Message { get; set; }

        /// <summary>
        /// Менеджер => [Допустимая] пара
        /// </summary>
        public string Manager { get; set; }

        /// <summary>
        /// Клиент => [Проваливается] по сессии
        /// </summary>
        public string Client { get; set; }

        public ManagerDto ClientInfo { get; set; }

        /// <summary>
        /// Время старта
        /// </summary>
        public Nullable<DateTime> Started { get; set; }

        /// <summary>
        /// Время окончания
        /// </summary>
        public Nullable<DateTime> Finished { get; set; }

        public override PhoneSessionResultDto GetSession() {
            return this;
        }

        public static PhoneSessionResultDto Empty {
            get { return _Empty; }
        }

        public override bool TryInvokeMember(InvokeMemberBinder binder, object[] args, out object result) {
            return base.TryInvokeMember(binder, args, out result);
        }

        /// <summary>
        /// Emptiness depends only on Started. Empty itself counts as empty because Started defaults
        /// to null.
        /// </summary>
        public bool IsEmpty {
            get { return !Started.HasValue; }
        }
    }
}
