using System.Collections.Generic;
using SELRABEX.Common.DataStructures;
using TA;
using TA.Script;

namespace MTS
{
    /// <summary>
    /// Класс, ответственный за обработку сигналов полученных в методе GetSignal
    /// </summary>
    public interface ISignalProcessorCounter
    {        
        /// <summary>
        /// Формирует Pair заявки
        /// </summary>
        ISignalOrderPair GetSignalOrderPair(SignalPoint signalPoint, OrderDirection orderDirection, OrderType ordType, LifeTime lifeTime);
        /// <summary>
        /// Убивает активные заявки
        /// </summary>
        KillActiveOrdersObject DoKillActiveOrders(ISignalOrderPair signalOrderPair = null, List<ISignalOrderPair> ordersZeroNumEDocument = null);
        /// <summary>
        /// Вспомогательный метод для осуществления перебить заявки
        /// </summary>
        CloseBuySellDate GetCloseBuySellDateTime();

        /// <summary>
        /// Takes the same order pair that GetSignalOrderPair returns.
        /// </summary>
        void SendRealOrder(ISignalOrderPair order);

        List<OperationEntityClient> GetOperationsManually(ISignalOrderPair activeOrder);

        /// <summary>
        /// Same lookup as IOrderManager.GetOrderZeroNumEDocument, but without the mtsId argument.
        /// </summary>
        OrderZeroNumEDocument GetOrderZeroNumEDocumentManually(string clientNumEDocument, long numEDocument);

        /// <summary>
        /// Writes settings from the stop order pair into stopParams.
        /// </summary>
        void FillStopParams(ISignalOrderPair stop, ActiveOrderParameters stopParams);

        /// <summary>
        /// These two checks mirror the IOrderManager methods with the same names.
        /// </summary>
        bool AreServersConnected();

        bool IsKeyLoaded();

        bool IsNewBarOnTradeInput { get; }
    }
}
