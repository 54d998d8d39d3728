using System;

namespace Templates
{
    /// <summary>
    /// Данные для генерации сопроводительного письма
    /// </summary>
    public struct TemplateAdditionalParams
    {
        /// <summary>
        /// Имя непосредственного исполнителя (менеджера)
        /// </summary>
        public string ManagerName;
        /// <summary>
        /// Код исполнителя
        /// </summary>
        public string SysName;
        /// <summary>
        /// Текущая дата
        /// </summary>
        public DateTime SystemTime;
        /// <summary>
        /// Код связки счетов
        /// </summary>
        public string ClientNumEDocument;
        /// <summary>
        /// Имя компании
        /// </summary>
        public string BranchName;
    }
}
