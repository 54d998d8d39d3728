/*
 * Order states with explicit values 0 through 26 and none skipped, so each integer stays fixed if
 * the members are reordered; None is the default. The Serializable attribute lets the enum pass
 * through .NET binary serialization by its integer value.
 */
using System;

namespace SELRABEX.Common.DataStructures
{
    [Serializable]
    public enum OrderStatus
    {
        None = 0,
        Parked = 1,
        New = 2,
        Offer = 3,
        Sign = 4,
        HiddenTime = 5,
        HiddenOrder = 6,
        HiddenB = 7,
        HiddenPrice = 8,
        Limit = 9,
        Accepted = 10,
        Transit = 11,
        HiddenPeriod = 12,
        HiddenZ = 13,
        Working = 14,
        Kill = 15,
        Deleting = 16,
        ExchangeDeleted = 17,
        Rejected = 18,
        ExchangeFilled = 19,
        Filled = 20,
        Cancelled = 21,
        Verify = 22,
        Edit = 23,
        Moving = 24,
        ExchangeRejected = 25,
        ExchangeRemoved = 26
    }
}
