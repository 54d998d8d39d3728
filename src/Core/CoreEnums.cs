/*
 * Holds small enums used across Core: connection stages, subscription filters and index slots,
 * grid grouping, aggregator kind and working circuit. Most use implicit numbering from 0, so
 * inserting a member shifts the value of every member after it.
 */
using System;

namespace Core
{
    public enum Aggregators
    {
        Regular, Equity
    }

    public enum GridGroupType
    {
        None, Account, SubAccount, Unused
    }

    public enum LogicConnectionStatus
    {
        /// <summary>
        /// Values run 0 to 4 in the listed order, so any numeric comparison of statuses depends on
        /// this order.
        /// </summary>
        LoggedOff,
        ConnectingToWeb,
        ConnectingToClientFrontServers,
        HalfConnected,
        Connected
    }

    /// <summary>
    /// Each member is its own bit, so values combine: Protocol | Connection = 4 + 8 = 12. No member
    /// is 0, so an empty set has no name.
    /// </summary>
    [Flags]
    public enum SoftwareTypes
    {
        Installiation = 1,
        MobileTerminal = 2,
        Protocol = 4,
        Connection = 8,
        Administration = 16,
        AboutVersion = 32
    }

    public enum StatName
    {
        OrdersSend, OrdersReceived
    }

    public enum SubscribeFilterType
    {
        Queue,
        Quotes,
        MarketTrades,
        MarketTradesWithInits,
        News,
        FinInfoExt,
        FinInfo,
        Balance,
        BestCurrentPrice,
        PositionBalance
    }

    public enum SubscribeIndexNumber
    {
        Primary,
        Subscribed,
        ForSubscribe,
        ForUnSubscribe
    }

    public enum WorkingCircuit
    {
        /// <summary>
        /// Unknown to Preproduction take 0 to 3 implicitly. A new member added right after
        /// Preproduction would also get 4 and share its value with NORMAL.
        /// </summary>
        Unknown,
        Production,
        Development,
        Preproduction,
        // Names Core uses; codes past the ones above are not known here.
        NORMAL = 4,
    }
}
