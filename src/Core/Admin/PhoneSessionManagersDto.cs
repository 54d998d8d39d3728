namespace Core.Admin {
    using System.Collections.Generic;

    /// <summary>
    /// Reply to a staff search.
    /// </summary>
    public class PhoneSessionManagersDto : PhoneSessionDynamic {
        public int Code { get; set; }

        public string Message { get; set; }

        /// <summary>
        /// Список менеджеров, соответствующих ключу поиска
        /// </summary>
        public IList<ManagerDto> Managers { get; set; }
    }
}
