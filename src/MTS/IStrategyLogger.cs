/*
 * Logging contract for strategy signal handling: active orders with an optional prefix, a worker
 * snapshot before or after with optional points, exceptions, and signals with price, action and
 * quantity.
 */
using System;
using System.Collections.Generic;
using TA.Script;
using SELRABEX.Common.DataStructures;
using TA;

namespace MTS
{
    /// <summary>
    /// Класс, ответственный за логгирование медоту GetSignal
    /// </summary>
    public interface IStrategyLogger
    {
        void WriteActiveOrders(string log, string prefix = null);
        void WriteAll(MTSWorker worker, bool before, IDictionary<string, List<DataPoint>> points = null);
        void WriteException(Exception ex);
        void WriteSignal(double price, AvailableActions action, int quantity);
    }
}
