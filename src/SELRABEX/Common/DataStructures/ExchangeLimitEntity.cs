/*
 * Holds money, pledge and spot limit values for one exchange account; the type is marked
 * [Serializable].
 */
using System;

namespace SELRABEX.Common.DataStructures
{
    [Serializable]
    public sealed class ExchangeLimitEntity
    {
        public string ExchangeAccount { get; set; }

        public double Money { get; set; }

        public double Pledge { get; set; }

        public double Spot { get; set; }
    }
}
