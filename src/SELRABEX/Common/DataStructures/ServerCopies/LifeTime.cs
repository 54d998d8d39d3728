using System.ComponentModel;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// Stored as sbyte and numbered implicitly from None = 0, so reordering changes the stored
    /// values. Descriptions hold the Russian display text.
    /// </summary>
    public enum LifeTime : sbyte
    {
        /// <summary>
        /// Неопределённость
        /// </summary>
        [Description("Неопределённость")]
        None,
        /// <summary>
        /// Немедленно или отменить
        /// </summary>
        [Description("Немедленно или отменить")]
        IMM,
        /// <summary>
        /// На закрытии
        /// </summary>
        [Description("На закрытии")]
        CLS,
        /// <summary>
        /// На открытии
        /// </summary>
        [Description("На открытии")]
        OPN,
        /// <summary>
        /// На аукционе
        /// </summary>
        [Description("На аукционе")]
        AU,
        /// <summary>
        /// Сессия
        /// </summary>
        [Description("Сессия")]
        DAY,
        /// <summary>
        /// До даты
        /// </summary>
        [Description("До даты")]
        GTD,
        /// <summary>
        /// До даты/времени
        /// </summary>
        [Description("До даты/времени")]
        GTT,
        /// <summary>
        /// Финализировать в дату/время
        /// </summary>
        [Description("Финализировать в дату/время")]
        FIN,
        /// <summary>
        /// D30 has no XML summary; its description reads "30 days".
        /// </summary>
        [Description("30 дней")]
        D30
    };
}
