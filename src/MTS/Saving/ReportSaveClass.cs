/*
 * Carries a report between memory and XML: a worker record plus lists of signals, open trades and
 * closed trades. SignalSaveClass and TradeSaveClass each copy every field out of a SignalPoint or
 * PseudoTrade in one constructor, and build a new runtime object from those fields in their Get
 * method. The runtime objects are never serialized directly; only these flat copies are. Each
 * class has a public parameterless constructor, which XmlSerializer needs to create instances
 * while reading.
 */
using System;
using System.Collections.Generic;
using SELRABEX.Common.DataStructures;

namespace MTS.Saving
{
	/// <summary>
	/// Root object of a saved report file; the serializer writes each of the four properties as a
	/// child element, and reading expects all four to be present.
	/// </summary>
	public class ReportSaveClass
	{
		public WorkerSaveObject Worker { get; set; }
		public List<SignalSaveClass> Signals { get; set; }
		public List<TradeSaveClass> OpenTrades { get; set; }
		public List<TradeSaveClass> CloseTrades { get; set; }
	}

	public class SignalSaveClass
	{
		public SignalSaveClass() { }

		/// <summary>
		/// Reads point.MTS.MTSID, so the point must already be attached to a worker or this throws
		/// NullReferenceException.
		/// </summary>
		public SignalSaveClass(SignalPoint point)
		{
			this.DateTime = point.DateTime;
			this.Identity = point.Identity;
			this._strategyID = point.MTS.MTSID;
			this.SignalID = point.SignalID;
			this.OrderType = point.OrderType;
			this.ActionType = point.ActionType;
			this.SignalPrice = point.SignalPrice;
			this.OperationSize = point.OperationSize;
			this.OperationRest = point.OperationRest;
			this.CurrentPosition = point.CurrentPosition;
			this.AveragePrice = point.AveragePrice;
			this.OperationPrice = point.OperationPrice;
			this._operationState = point.OperationState;
			this.TradesCount = point.TradesCount;
			this.EnterTime = point.EnterTime;
			this.ExitTime = point.ExitTime;
			this.OrderPrice = point.OrderPrice;
			this.ReservePrice = point.ReservePrice;
			this.OperationTime = point.OperationTime;
		}

		/// <summary>
		/// The strategy id goes back only as a number in StrategyID; the new point gets no worker
		/// reference here and must be attached to one later.
		/// </summary>
		public SignalPoint GetSignalPoint()
		{
			SignalPoint point = new SignalPoint();
			point.DateTime = this.DateTime;
			point.Identity = this.Identity;
			point.StrategyID = this._strategyID;
			point.SignalID = this.SignalID;
			point.OrderType = this.OrderType;
			point.ActionType = this.ActionType;
			point.SignalPrice = this.SignalPrice;
			point.OperationSize = this.OperationSize;
			point.OperationRest = this.OperationRest;
			point.CurrentPosition = this.CurrentPosition;
			point.AveragePrice = this.AveragePrice;
			point.OperationPrice = this.OperationPrice;
			point.OperationState = this._operationState;
			point.TradesCount = this.TradesCount;
			point.EnterTime = this.EnterTime;
			point.ExitTime = this.ExitTime;
			point.OrderPrice = this.OrderPrice;
			point.ReservePrice = this.ReservePrice;
			point.OperationTime = this.OperationTime;
			return point;
		}

		public DateTime DateTime { get; set; }
		public long Identity { get; set; }
		/// <summary>
		/// XmlSerializer uses property names as element names, so renaming _strategyID or
		/// _operationState changes the file format and stops existing reports from loading these
		/// values.
		/// </summary>
		public int _strategyID { get; set; }
		public int SignalID { get; set; }
		public TA.Script.enumOrderType OrderType { get; set; }
		public TA.Script.AvailableActions ActionType { get; set; }
		public double SignalPrice { get; set; }
		public int OperationSize { get; set; }
		public int OperationRest { get; set; }
		public long CurrentPosition { get; set; }
		public double AveragePrice { get; set; }
		public double OperationPrice { get; set; }
		public TA.Script.enumOperationState _operationState { get; set; }
		public int TradesCount { get; set; }
		public DateTime EnterTime { get; set; }
		public DateTime ExitTime { get; set; }
		public double OrderPrice { get; set; }
		public double ReservePrice { get; set; }
		public DateTime OperationTime { get; set; }
	}

	public class TradeSaveClass
	{
		public TradeSaveClass() { }
		/// <summary>
		/// SID is copied as is; it is the key that later matches each trade back to its signal.
		/// </summary>
		public TradeSaveClass(PseudoTrade trade)
		{
			this.ParentID = trade.ParentID;
			this.OperationID = trade.OperationID;
			this.OperationSize = trade.OperationSize;
			this.OperationPrice = trade.OperationPrice;
			this.BuySell = trade.BuySell;
			this.OperationTime = trade.OperationTime;
			this.SID = trade.SID;
			this.IsInitial = trade.IsInitial;
		}

		public PseudoTrade GetPseudoTrade()
		{
			PseudoTrade pt = new PseudoTrade();
			pt.ParentID = this.ParentID;
			pt.OperationID = this.OperationID;
			pt.OperationSize = this.OperationSize;
			pt.OperationPrice = this.OperationPrice;
			pt.BuySell = this.BuySell;
			pt.OperationTime = this.OperationTime;
			pt.SID = this.SID;
			pt.IsInitial = this.IsInitial;
			return pt;
		}

		public int ParentID { get; set; }
		public long OperationID { get; set; }
		public int OperationSize { get; set; }
		public double OperationPrice { get; set; }
		public OrderDirection BuySell { get; set; }
		public DateTime OperationTime { get; set; }
		public int SID { get; set; }
		public bool IsInitial { get; set; }
	}
}
