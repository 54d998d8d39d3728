/*
 * Holds a flat snapshot of a worker's settings and running state for storage. Enum values are
 * stored as ints, the GUID as a string, and rules as serialized strings. WorkerNeedUpdate pairs a
 * worker with a flag.
 */
using SELRABEX.Common.DataStructures;
using TA.Script;
using System;

namespace MTS.Saving
{
    public class WorkerSaveObject
    {
        public WorkerSaveObject() { }

        /// <summary>
        /// Parameters, Inputs, Securities4Trade, RealWorkingMode, LastActivity, Bin and Src are not
        /// set here and keep their defaults. ReportSignalsSaver.GetObjectForSave fills
        /// RealWorkingMode and clears Bin afterwards.
        /// </summary>
        public WorkerSaveObject(MTSWorker worker)
        {
            MTSID = worker.MTSID;
            GUID = worker.ID.ToString();
            ItemName = worker.ItemName;
            StrategyName = worker.StrategyName;

            IdSubAccount = worker.IdSubAccount;
            SubAccountStr = worker.Account;
            CountedBars = worker.CountedBars;
            LimitType = (int)worker.LimitType;
            MaxLong = worker.MaxLong;
            MinShort = worker.MinShort;

            OrderType = (int)worker.OrderType;

            StateOfWork = (int)worker.StateOfWork;

            ReactionMode = (int)worker.ReactionMode;
            WorkingMode = (int)worker.WorkingMode;

            CommissionType = (int)worker.CommissionType;
            Commission = worker.Commission;
            RepoCommission = worker.RepoCommission;

            SlippageType = (int)worker.SlippageType;
            OrderSlippage = worker.OrderSlippage;

            CurrentPosition = worker.CurrentPosition;
            AveragePrice = worker.AveragePrice;

            LastSignalID = worker.LastSignalId;
            SignalID = worker.SignalID;

            SystemMoney = worker.SystemMoney;
            StartTime = worker.StartTime;

            OrderDeviation = worker.OrderDeviation;
            OrderStopPrice = worker.OrderStopPrice;

            SignalSaverType = (int)worker.SignalSaverType;

            NotifyChat = worker.NotifyChat;
            // Count of the worker's signals at the moment of the snapshot.
            SignalsCountDb = worker.GetSignals().Count;

            StopRules = worker.GetStopRulesSerialized();
            TimeRules = worker.GetTimeManagementListSerialized();
            // Without a strategy, LiveBarTimeout stays 0.
            if (worker.Strategy != null)
            {
                LiveBarTimeout = worker.Strategy.LiveBarTimeout;
            }
            ReportType = (int) worker.ReportType;
            StrategyPseudonym = worker.StrategyPseudonym;
            PortfolioName = worker.PortfolioName;
        }

        public int MTSID { get; set; }
        public string GUID { get; set; }
        public string ItemName { get; set; }
        public string StrategyName { get; set; }
        public int IdSubAccount { get; set; }
        public string SubAccountStr { get; set; }
        public int CountedBars { get; set; }
        public int LimitType { get; set; }
        public double MaxLong { get; set; }
        public double MinShort { get; set; }
        public int OrderType { get; set; }
        public int StateOfWork { get; set; }
        public int ReactionMode { get; set; }
        /// <summary>
        /// In report files this is always FromFile. ReportSignalsSaver overwrites it with the
        /// requested mode before rebuilding the worker.
        /// </summary>
        public int WorkingMode { get; set; }
        /// <summary>
        /// Mode the worker actually ran in; the report loader restores position state only for Auto
        /// or OnlySgl.
        /// </summary>
        public int RealWorkingMode { get; set; }
        public int CommissionType { get; set; }
        public double Commission { get; set; }
        public double RepoCommission { get; set; }
        public int SlippageType { get; set; }
        public double OrderSlippage { get; set; }
        public string Parameters { get; set; }
        public string Inputs { get; set; }
        public string Securities4Trade { get; set; }
        public int CurrentPosition { get; set; }
        public double AveragePrice { get; set; }
        public int LastSignalID { get; set; }
        public int SignalID { get; set; }
        /// <summary>
        /// In report files this holds the start capital, because SaveToFile writes StartCapital
        /// here.
        /// </summary>
        public double SystemMoney { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime LastActivity { get; set; }
        public double OrderDeviation { get; set; }
        public double OrderStopPrice { get; set; }
        public int SignalSaverType { get; set; }
        public byte[] Bin { get; set; }
        public string Src { get; set; }
        public bool NotifyChat { get; set; }
        public int SignalsCountDb { get; set; }
        public int LiveBarTimeout { get; set; }
        public string StopRules { get; set; }
        public string TimeRules { get; set; }
        public int ReportType { get; set; }
        public string StrategyPseudonym { get; set; }
        public string PortfolioName { get; set; }
    }

    /// <summary>
    /// Immutable pair that returns a worker together with a flag telling the caller whether it
    /// needs updating.
    /// </summary>
    public class WorkerNeedUpdate
    {
        public WorkerNeedUpdate(MTSWorker worker, bool needUpdate)
        {
            Worker = worker;
            NeedUpdate = needUpdate;
        }

        public MTSWorker Worker { get; private set; }
        public bool NeedUpdate { get; private set; }
    }

}
