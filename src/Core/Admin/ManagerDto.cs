namespace Core.Admin
{
    /// <summary>
    /// Описывает сотрудника
    /// </summary>
    public class ManagerDto
    {
        /// <summary>
        /// Системное имя
        /// </summary>
        public string SystemName { get; set; }

        /// <summary>
        /// Отображаемое имя
        /// </summary>
        public string FullName { get; set; }

        /// <summary>
        /// Тип сотрудника
        /// </summary>
        public string Type { get; set; }

        /// <summary>
        /// Shown as "FullName (SystemName)", for example "Ivanov I. (iivanov)".
        /// </summary>
        public override string ToString()
        {
            return string.Format("{0} ({1})", FullName, SystemName);
        }
    }
}
