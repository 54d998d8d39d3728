/*
 * Provides a flat, XML-serializable copy of a SignalPoint, with a constructor that copies from a
 * point and GetSignalPoint that copies back. The strategy id is read from the point's worker when
 * saving. On loading it is written to StrategyID, and no worker reference is set.
 */
using SELRABEX.Common.DataStructures;
using System;
using TA.Script;

namespace MTS.Saving.Reports
{
    public class SignalSaveClass
    {
        public DateTime DateTime { get; set; }
        public long Identity { get; set; }
        /// <summary>
        /// Serialized under this name; renaming it would change the XML element and break reading
        /// existing reports.
        /// </summary>
        public int _strategyID { get; set; }
        public int SignalID { get; set; }
        public enumOrderType OrderType { get; set; }
        public AvailableActions ActionType { get; set; }
        public AvailableActions ActionSuperType { get; set; }
        public double SignalPrice { get; set; }
        public int OperationSize { get; set; }
        public int OperationRest { get; set; }
        public long CurrentPosition { get; set; }
        public double AveragePrice { get; set; }
        public double OperationPrice { get; set; }
        public enumOperationState _operationState { get; set; }
        public int TradesCount { get; set; }
        public DateTime EnterTime { get; set; }
        public DateTime ExitTime { get; set; }
        public double OrderPrice { get; set; }
        public double ReservePrice { get; set; }
        public DateTime OperationTime { get; set; }

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor.
        /// </summary>
        public SignalSaveClass( )
        {
        }

        public SignalSaveClass(SignalPoint point)
        {
            DateTime = point.DateTime;
            Identity = point.Identity;
            // Reads point.MTS, so the point must have its worker set;
            // ReportSignalsSaver.GetAllSignalPoints sets it on every stored signal.
            _strategyID = point.MTS.MTSID;
            SignalID = point.SignalID;
            OrderType = point.OrderType;
            ActionType = point.ActionType;
            ActionSuperType = point.ActionSuperType;
            SignalPrice = point.SignalPrice;
            OperationSize = point.OperationSize;
            OperationRest = point.OperationRest;
            CurrentPosition = point.CurrentPosition;
            AveragePrice = point.AveragePrice;
            OperationPrice = point.OperationPrice;
            _operationState = point.OperationState;
            TradesCount = point.TradesCount;
            EnterTime = point.EnterTime;
            ExitTime = point.ExitTime;
            OrderPrice = point.OrderPrice;
            ReservePrice = point.ReservePrice;
            OperationTime = point.OperationTime;
        }

        /// <summary>
        /// Builds a new point with no worker attached. ReportSignalsSaver.GetAllSignalPoints sets
        /// MTS later.
        /// </summary>
        public SignalPoint GetSignalPoint()
        {
            var point = new SignalPoint();
            point.DateTime = DateTime;
            point.Identity = Identity;
            point.StrategyID = _strategyID;
            point.SignalID = SignalID;
            point.OrderType = OrderType;
            point.ActionSuperType = ActionSuperType;
            point.ActionType = ActionType;
            point.SignalPrice = SignalPrice;
            point.OperationSize = OperationSize;
            point.OperationRest = OperationRest;
            point.CurrentPosition = CurrentPosition;
            point.AveragePrice = AveragePrice;
            point.OperationPrice = OperationPrice;
            point.OperationState = _operationState;
            point.TradesCount = TradesCount;
            point.EnterTime = EnterTime;
            point.ExitTime = ExitTime;
            point.OrderPrice = OrderPrice;
            point.ReservePrice = ReservePrice;
            point.OperationTime = OperationTime;
            return point;
        }
    }
}
