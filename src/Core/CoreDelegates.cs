/*
 * Collects the delegate types that Core uses for connection, certificate, message, packet, chart
 * and archive callbacks. Several take a FrontEndType first, so one handler can serve several front
 * ends and tell them apart. GetPointsDelegate is the type IDataAggregator.GetLastBarsFrom takes as
 * defaultFunc.
 */
using System;
using System.Collections.Generic;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;

namespace Core
{
    /// <summary>
    /// Reports through isKeyLoaded whether a key is loaded once the certificate step is done.
    /// </summary>
    public delegate void AfterCerificateManipulationHandle(bool isKeyLoaded);

    public delegate void BeforeCerificateManipulationHandle();

    public delegate bool ConfirmOrderDelegate(string text, OrderDirection buySell);

    public delegate void ConnectionChangedHandler(LogicConnectionStatus newStatus);

    public delegate void ConnectionStatusChangedEvent(FrontEndType type, ConnectionStatus status);

    public delegate void DataRecievedHandler(ChartData data, int where);

    /// <summary>
    /// The list is passed by ref, so the callee may replace it and the caller then sees the new
    /// list; the meaning of the int result is left to the implementation.
    /// </summary>
    public delegate int GetPointsDelegate(int id, ref List<DataPoint> points);

    public delegate void InitFinishedEvent(FrontEndType type, EntityType entityType);

    /// <summary>
    /// MsgParams defaults to null, so an invocation with two arguments passes null and handlers
    /// must cope with a null array.
    /// </summary>
    public delegate void NewMessageEvent(FrontEndType type, uint MsgID, object[] MsgParams = null);

    public delegate void NewMessageHandler(ClientMessageEntity message, Core.Model.ClientMessages.ClientMessageOptions messageOptions = null);

    /// <summary>
    /// The byte array is passed by reference, so a handler that keeps it shares the same array with
    /// the caller.
    /// </summary>
    public delegate void NewPacketEvent(FrontEndType type, byte[] packet, DateTime packetTime, bool newPacket);

    public delegate void OnConfigChangedHandler();

    public delegate void OnMarketTradesEvent(AllTradeEntity MarketTrade);

    public delegate void RestrictionsSet(FrontEndType type);

    public delegate void SmallChartPointAdded(int timeFrame, int idFI, long pointTime);

    public delegate void SmallChartRecalculated(int timeFrame, int idFI);

    public delegate void SocketConnectionFailedEvent(FrontEndType type, string connectionString, string reason);

    public delegate void SocketDisconnectedEvent(FrontEndType type, string Reason);

    public delegate void TrustedIntervalCreatedHandler(TrustedInterval interval, CandleType candle, BaseTimeFrame timeframe, int idFI);
}
