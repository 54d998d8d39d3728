using System;
using System.Runtime.Serialization;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// Throttling settings for one command type, with attempt limits and call counts over a window
    /// of Dt ticks.
    /// </summary>
    [DataContract]
    [Serializable]
    public sealed class ClientRestrictions : EntityBase
    {
        /// <summary>
        /// 65535 is the largest value a 16-bit unsigned length can hold.
        /// </summary>
        public const int MaxPacketSize = 65535;
        public override EntityType TypeID
        {
            get
            {
                return EntityType.MC19_ClientRestrictions;
            }
        }

        [DataMember]
        public EntityType CommandType { get; set; }

        /// <summary>
        /// Количество тиков
        /// </summary>
        [DataMember]
        public Int64 Dt { get; set; }

        /// <summary>
        /// максимальное количество раз подряд операция может завершиться неудачей
        /// </summary>
        [DataMember]
        public Int32 TotalAttemptsMax { get; set; }

        /// <summary>
        /// Текущее кол-во попыток
        /// </summary>
        [DataMember]
        public Int32 TotalAttempts { get; set; }

        /// <summary>
        /// максимальное количество вызов для конкретной операции
        /// </summary>
        [DataMember]
        public Int32 CountMaxDt { get; set; }

        /// <summary>
        /// Текущее количество вызовов для конкретной операции
        /// </summary>
        [DataMember]
        public Int32 CountDt { get; set; }

        [DataMember]
        public Int32 InnerCountMax { get; set; }

        /// <summary>
        /// Dt converted from ticks to milliseconds with integer division. For example, 25,000 ticks
        /// gives 2 ms.
        /// </summary>
        public Int64 msDt
        {
            get { return Dt / TimeSpan.TicksPerMillisecond; }
        }
    }
}
