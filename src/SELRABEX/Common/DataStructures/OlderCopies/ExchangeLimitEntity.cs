using System;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// биржевой лимит по счету
    /// </summary>
    [Serializable]
    public sealed class ExchangeLimitEntity
    {
        /// <summary>
        /// счет на бирже
        /// </summary>
        public string ExchangeAccount { get; set; }

        /// <summary>
        /// денежный лимит
        /// </summary>
        public double Money { get; set; }

        /// <summary>
        /// лимит залога
        /// </summary>
        public double Pledge { get; set; }

        /// <summary>
        /// лимит спот
        /// </summary>
        public double Spot { get; set; }
    }
}
