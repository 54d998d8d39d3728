using System;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// Нерабочий день до котоого можно внести заявки на сделку с исполнением на следующий рабочий день.
    /// Типовая ситуация - в пятницу вечером заявок торизить нельзя, а надо запрет снять на субботу и, если надо, воскресенье.
    /// </summary>
    public sealed class AbnormalDateEntity : EntityBase, IIdCompressed<int>
    {
        /// <summary>
        /// Сущность по умолчанию
        /// </summary>
        public static readonly AbnormalDateEntity Default = new AbnormalDateEntity {Date = DateTime.MinValue, Days = 1};

        /// <summary>
        /// Возвращает тип сущности.
        /// </summary>
        /// <value>The type ID.</value>
        public override EntityType TypeID
        {
            get
            {
                return EntityType.AbnormalDateEntity;
            }
        }

        /// <summary>
        /// Идентификатор нерабочего для момента на бирже.
        /// Поле не выступает в качестве идентификатора и было порождено для декомпрессии. = IdCompressed
        /// </summary>
        public int IdAbnormalDate { get; set; }

        /// <summary>
        /// Идентификатор нераб. даты
        /// </summary>
        public DateTime Date { get; set; }

        /// <summary>
        /// На сколько вперед может идти исполнение сделки
        /// </summary>
        public int Days { get; set; }

        /// <summary>
        /// Идентификатор сжатого объекта
        /// </summary>
        public int IdCompressed
        {
            // The compressed id is the same value as IdAbnormalDate.
            get { return IdAbnormalDate; }
        }

        /// <summary>
        /// Returns a <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
        /// </returns>
        public override string ToString()
        {
            return string.Format("AbnormalDate {0},Date: {1}, Days: {2}.", IdAbnormalDate, Date, Days);
        }
        /// <summary>
        /// Returns a value indicating whether [tod blocked], TOD темные можно снять на три дня вперед с любого нержабочего дня
        /// </summary>
        public bool TodBlocked
        {
            // More than three days forward blocks TOD. For example, Days = 4 gives true and Days =
            // 3 gives false.
            get { return Days > 3; }
        }

        /// <summary>
        /// Количество дней вперед сдвигаемое стандартными дополнительными условиями
        /// при пятнице для TOD темных можно двигать попаравке вперед на три дня
        /// </summary>
        public int DaysForward(DateTime now)
        {
            // The Default entity uses DateTime.MinValue for Date, so only that default gets the
            // Friday rule. An entity with a real date always returns Days.
            if (Date == DateTime.MinValue)
            {
                if (now.Date.DayOfWeek == DayOfWeek.Friday)
                {
                    // For the default entity on a Friday the result is 3, to cover Saturday to
                    // Monday. On any other weekday it returns Days, which is 1 for Default.
                    return 3;
                }
            }
            return Days;
        }
    }
}
