/*
 * Numbers the order types from 0 to 21 in a byte-backed enum, covering system, market, limit
 * variants, stop and trailing combinations and several more kinds. The explicit values keep each
 * number fixed.
 */
using SELRABEX.Common.Helpers;


namespace SELRABEX.Common.DataStructures
{
    public enum OrderTypeOld : byte
    {
	    Sys = 0,
	    Market = 1,
	    MarketOnClose = 2,
	    Limit = 3,
	    LimitUSD = 4,
	    LimitWAP = 5,
	    LimitVolume = 6,
	    LimitYeild = 7,
	    LimitIceberg = 8,
	    LimitSplit = 9,
	    LimitAllOrNone = 10,
	    LimitImmediateOrCancel = 11,
	    LimitFillOrKill = 12,
	    TrailingLimit = 13,
	    StopLimit = 14,
	    TrailingStopLimit = 15,
	    LimitAndStopLimit = 16,
	    LimitAndTrailingStopLimit = 17,
	    Repo = 18,
	    Expiration = 19,
	    Depo = 20,
	    Mony = 21
	}
}
