using System;
using System.Collections.Generic;
using System.Data;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using TA.Script;
using ChartEngines.Interfaces;
using System.Windows.Forms;

namespace TA.Script
{
    public interface IDataStorageAccess
    {
        string GetSecurityCodeByIdfi(int idfi);

        int GetIdfiBySecurityCode(string code);

        List<string> GetAccounts();

        /// <summary>
        /// Получение кода субсчета по его ID.
        /// </summary>
        /// <param name="idSubAccount">ИД субсчета.</param>
        /// <returns>Код субсчета.</returns>
        string GetCodeSubAccountByIdSubAccount(int idSubAccount);

        /// <summary>
        /// Получение субсчета по кода субсчета.
        /// </summary>
        /// <param name="codeSubAccount">Код субсчета.</param>
        /// <returns>ИД субсчета.</returns>
        int GetIdSubAccountByCodeSubAccount(string codeSubAccount);

        /// <summary>
        /// Заполняет информацию по бумаге.
        /// </summary>
        /// <param name="security">Адаптированная бумага для заполнения.</param>
        bool FillSecurity(AdsSecurity security);

        ExchangeQuoteClient GetQuote(int idFI);
        FinInfoExtEntity GetFinInfo(int idFI);

        DateTime GetServerTime();

        Dictionary<FrontEndType, ConnectionStatus> GetConnectionStatuses();
    }

    /// <summary>
    /// The overloads select a position by instrument and sub-account id, by account code, or by
    /// ticker within a section group.
    /// </summary>
    public interface IPositionDataAccess
    {
        /// <summary>
        /// The money flag is optional in this overload and required in the next one.
        /// </summary>
        CurrentPosition GetPosition(int idfi, int idSubAccount, bool money = false);
        CurrentPosition GetPosition(int idfi, string account, bool money);
        CurrentPosition GetPosition();
        CurrentPosition GetPosition(int idSubAccount, RazdelGroupType razdelGroupType, string ticker);
        CurrentBalance GetBalance(int idSubAccount, RazdelGroupType razdelGroupType);
        /// <summary>
        /// Takes the sub-account as a code, while the overload above takes it as an id.
        /// </summary>
        CurrentBalance GetBalance(string subAccount, RazdelGroupType razdelGroupType);
        double GetCurrencyPosition(int idSubAccount, RazdelGroupType razdelGroupType);
        int GetLotSize(int idfi);
        double GetPriceStep(int idfi);

        CurrentPrice GetCurrentPrice(int idfi);

        /// <summary>
        /// Возвращает статус периода торговли.
        /// </summary>
        /// <param name="idFi">ИД инструмента.</param>
        TradePeriodType GetTradeStatus(int idFi);

        /// <summary>
        /// Возвращает баланс.
        /// </summary>
        /// <returns>Баланс.</returns>
        double GetBalance();

        MarketBoardEntity GetMarketBoard(int idFi);

    }

    /// <summary>
    /// A condition fragment that can render itself as text and report whether it uses a given
    /// variable, input or indicator.
    /// </summary>
    public interface IConditionable
    {
        string GetAsConditionPart(Type type = null);
        /// <summary>
        /// When this returns true, type holds the type of the matched variable.
        /// </summary>
        bool ContainsVariable(AdsFuncParameter param, out Type type);
        bool LookForIndicator(List<AdsIndicatorDefinition> indicators);
        bool IsTheSame(IConditionable value);
        enumGroupsOfConditions Group { get; set; }
        string ID { get; }
        
    }
}

namespace TA
{
    public interface IUpdatableRow
    {
        DataRow AddRow(DataTable table);
    }
    /// <summary>
    /// Интерфейс окон управления.
    /// </summary>
    public interface IEditorForm
    {
        /// <summary>
        /// Инициализация для показа в диалоге.
        /// </summary>
        void Init(params object[] args);

        /// <summary>
        /// Метод отрабатывает под кнопкой "Ок".
        /// </summary>
        object GetSelectedValue();

        DialogResult DoShowDialog();

        /// <summary>
        /// Raised by the form when it is ready to close.
        /// </summary>
        EventHandler ReadyToClose { get; set; }
    }
}
