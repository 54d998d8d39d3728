/*
 * Order status codes, each set explicitly and running from 0 to 26 without gaps, so a member keeps
 * its number if members are reordered.
 */
namespace SELRABEX.Common.DataStructures
{
    #region Enum OrderStatus
    [System.Serializable]
    public enum OrderStatus
    {
        /// <summary>
        /// Zero is the default, so an unset OrderStatus reads as None rather than as any real
        /// status.
        /// </summary>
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
    #endregion
}
