/*
 * Provides a flat, XML-serializable copy of a PseudoTrade, converted in both directions. The
 * linked signal object is not stored; only SID is stored, and GetAllOpenTrades and
 * GetAllCloseTrades use it to attach the signal again.
 */
using SELRABEX.Common.DataStructures;
using System;

namespace MTS.Saving.Reports
{
    public class TradeSaveClass
    {
        public int ParentID { get; set; }
        public long OperationID { get; set; }
        public int OperationSize { get; set; }
        public double OperationPrice { get; set; }
        public OrderDirection BuySell { get; set; }
        public DateTime OperationTime { get; set; }
        /// <summary>
        /// Key into the signals dictionary; trades whose SID has no matching signal are dropped on
        /// loading.
        /// </summary>
        public int SID { get; set; }
        public bool IsInitial { get; set; }

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor.
        /// </summary>
        public TradeSaveClass( )
        {
        }

        public TradeSaveClass(PseudoTrade trade)
        {
            ParentID = trade.ParentID;
            OperationID = trade.OperationID;
            OperationSize = trade.OperationSize;
            OperationPrice = trade.OperationPrice;
            BuySell = trade.BuySell;
            OperationTime = trade.OperationTime;
            SID = trade.SID;
            IsInitial = trade.IsInitial;
        }

        public PseudoTrade GetPseudoTrade()
        {
            PseudoTrade trade = new PseudoTrade();
            trade.ParentID = ParentID;
            trade.OperationID = OperationID;
            trade.OperationSize = OperationSize;
            trade.OperationPrice = OperationPrice;
            trade.BuySell = BuySell;
            trade.OperationTime = OperationTime;
            trade.SID = SID;
            trade.IsInitial = IsInitial;
            return trade;
        }
    }
}
