using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using SELRABEX.Common.DataStructures;
using TA.Script;

namespace MTS
{
    /// <summary>
    /// Контракт параметров робота
    /// </summary>
    public interface IParametersOfMTS
    {
        //для инициализации индикаторов
        List<AdsInput> GetInputs();
        List<AdsFuncParameter> GetParameters();

        /// <summary>
        /// Takes values without names, so their order is what pairs them with the parameters.
        /// </summary>
        void SetParameters(List<double> parameters);
        /// <summary>
        /// The limits are integers here, while MinShort and MaxLong are doubles.
        /// </summary>
        void SetStartParameters(int longLimit, int shortLimit, double slippage, string pseudonym);

        /// <summary>
        /// ReportType has only a getter in this contract, so changing it goes through this method.
        /// </summary>
        void ChangeReportTypeAndRecalc(ReportType reportType);

        void SetCurrentPosition(decimal price, int newCurrentPosition);

        //Для того, чтобы можно было определить как добавлять лимиты
        LimitsControl LimitType { get; set; }
        /// <summary>
        /// The batch optimizer sets these as a negative short bound and a positive long bound.
        /// </summary>
        double MinShort { get; set; }
        double MaxLong { get; set; }
        double GetBalance();
        double StartCapital { get; set; }

        //Закрывать ли позицию на последнем баре        
        bool ClosePositionLastBar { get; set; }

        //Выполнять ли заявки на открытии или закрытии.
        FillMarketType FillMarketType { get; set; }

        //Способ загрузки данных
        HistoryTypes HistoryType { get; set; }
        //Тип отчета
        ReportType ReportType { get; }
        //Количество баров, зарезервированных для расчета
        int CountedBars { get; set; }
       /// <summary>
       /// Read-only, unlike CountedBars.
       /// </summary>
       int BarsForLoadOnlyHistory { get; }
        //Параметр для загрузки данных DATES
        DateTime HistoryStart { get; set; }

        //Параметр для загрузки данных DATES
        DateTime HistoryEnd { get; set; }

        /// <summary>
        /// Uses the same SlippageTypes enum as SlippageType; the batch optimizer sets both to
        /// POINTS.
        /// </summary>
        SlippageTypes CommissionType { get; set; }
        double Commission { get; set; }
        double RepoCommission { get; set; }

        OrderType OrderType { get; set; }

        SlippageTypes SlippageType { get; set; }

        WorkingModes WorkingMode { get; }
        double OrderSlippage { get; set; }
        string GetSlippageString();

        /// <summary>
        /// Raised with a list of global variables; GetGlobalVars returns the current list.
        /// </summary>
        event Action<List<AdsPropertyStr>> SaveGlobalVarsEvent;
        List<AdsPropertyStr> GetGlobalVars();

        string GetSourceCode();
        ReadOnlyCollection<IndicatorToDraw> IndicatorsToDraw { get; }

        //Нужно ли логировать в наш чат
        bool NotifyChat { get; }

        //сериализованные правила закрытия сделок
        string GetStopRulesSerialized();
        //списки строк правил закрытия сделок (для записи в Grid)
        List<string[]> GetStopRulesStrings();

        void SetStopRules(StopRulesList stopRules);
   
        //сериализованные правила построения позиции
        string GetTimeManagementListSerialized();        
        //списки строк правил построения позиции (для записи в Grid)
        List<string[]> GetTimeManagementListStrings();
        /// <summary>
        /// init defaults to false.
        /// </summary>
        void SetTimeManagementList(TimeManagementRulesList timeManagementList, bool init = false);

        MTSReaction ReactionMode { get; set; }

        bool UseEnterMKT { get; }
        bool UseCloseLMT { get; }

        bool ClearQueueOnCancelFilled { get; }

        bool IsDisposed { get; }

        bool OneSignalOnBar { get; }
        string StrategyPseudonym { get; }
        bool UpdateStrategyRayStartDate(AdsInput ip, long minPointsDate);
        /// <summary>
        /// setError defaults to true.
        /// </summary>
        void StopByNonCorrect(bool logAndStop, string msg, bool setError = true);
    }
}
