/*
 * Holds a date with a day count and works out how many days ahead to look from a given moment.
 * Default, with Date at DateTime.MinValue and Days 1, is the case that DaysForward treats
 * specially.
 */
using SELRABEX.Common.Helpers;
using System;

namespace SELRABEX.Common.DataStructures
{
    public sealed class AbnormalDateEntity : EntityBase, IIdCompressed<Int32>
    {
        public override EntityType TypeID
        {
            get { return EntityType.AbnormalDate; }
        }

        public static readonly AbnormalDateEntity Default = new AbnormalDateEntity { Date = DateTime.MinValue, Days = 1 };

        public Int32 IdAbnormalDate { get; set; }
        public DateTime Date { get; set; }
        public Int32 Days { get; set; }

        public int IdCompressed
        {
            get { return IdAbnormalDate; }
        }

        public override String ToString()
        {
            return String.Format("AbnormalDate {0},Date: {1}, Days: {2}.",
                                 IdAbnormalDate, Date, Days);
        }

        /// <summary>
        /// True once Days exceeds 3, so Days 4 gives true and Default, with Days 1, gives false.
        /// </summary>
        public Boolean TodBlocked
        {
            get
            {
                return Days > 3;
            }
        }

        /// <summary>
        /// Returns Days, except when Date is DateTime.MinValue and now falls on a Friday, where it
        /// returns 3. For example, Default checked on a Friday gives 3 and on a Thursday gives 1.
        /// Only the weekday of now.Date is used, not the time of day.
        /// </summary>
        public Int32 DaysForward(DateTime now)
        {
            if (Date == DateTime.MinValue) // every week pirridoc check
            {
                if (now.Date.DayOfWeek == DayOfWeek.Friday)
                { return 3; }
            }
            return Days;
        }
    }
}
