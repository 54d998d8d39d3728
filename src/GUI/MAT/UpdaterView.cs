using System;
using System.Collections.Generic;
using System.ComponentModel;
using SELRABEX.Common.DataStructures;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using MTS;

namespace GUI.MAT
{
    /// <summary>
    /// Перечень возможных действий для недобавленных из базы знаний в БД роботов
    /// </summary>
    public enum UpdateAction
    {
        /// <summary>
        /// Description holds the short action label for the grid, and EnumDescription holds the
        /// status text. None has empty text in both, so nothing shows for rows without an action.
        /// </summary>
        [Description("")]
        [EnumDescription("", null)]
        None = 0,
        /// <summary>
        /// A robot not yet in the database is added. Its status reads as pending installation.
        /// </summary>
        [Description("Установить")]
        [EnumDescription("Будет установлен", null)]
        Add = 1,
        /// <summary>
        /// A robot already present gets updated. Its status reads as pending update.
        /// </summary>
        [Description("Обновить")]
        [EnumDescription("Будет обновлен", null)]
        Update = 2
    }

    /// <summary>
    /// Перечень возможных значений для группировки роботов 
    /// </summary>
    public enum enumStrategyGrouping
    {
        /// <summary>
        /// Explicit values. None (0) means no grouping, and the other two group robots by security
        /// or by working mode.
        /// </summary>
        None = 0,
        BySecurity = 1,
        ByWorkingMode = 2
    }

    /// <summary>
    /// Перечень возможных значений для группировки сигналов
    /// </summary>
    public enum enumSignalsGrouping
    {
        /// <summary>
        /// Signals are either ungrouped (0) or grouped by the strategy they belong to.
        /// </summary>
        None = 0,
        ByStrategy = 1
    }

    /// <summary>
    /// Перечень возможных значений для группировки библиотеки
    /// </summary>
    public enum enumLibraryGrouping
    {
        /// <summary>
        /// Library items are ungrouped (0), grouped by type, or grouped by developer.
        /// </summary>
        None = 0,
        ByType = 1,
        ByDeveloper = 2
    }

    /// <summary>
    /// Перечень возможных значений для группировки шаблонов роботов
    /// </summary>
    public enum enumStrategyTemplates
    {
        /// <summary>
        /// These Description strings are lowercase words, unlike the captions used on UpdateAction.
        /// </summary>
        [Description("actions")]
        Actions = 0,
        [Description("conditions")]
        Conditions = 1
    }

    /// <summary>
    /// Метод, выполняющий обновление данных в таблице
    /// </summary>
    /// <returns>Результат updater операции</returns>
    public delegate bool UpdateDataHandler(ComplexGrid sender);
    /// <summary>
    /// Метод, вызываемый при запросе строки в таблице по номеру строки и колонки
    /// </summary>
    /// <param name="row">Номер строки</param>
    /// <param name="cell">Номер колонки</param>
    public delegate string GetGridFieldHandler(int row, int cell);

    /// <summary>
    /// Делегат для получения сделок
    /// </summary>
    /// <param name="index">Текущее смещение в списке сделок</param>
    /// <param name="count">Количество элементов списка, начиная с индекса index, которые необходимо запросить</param>
    /// <param name="total">Общее количество сделок, которое будет получено при запросе списка сделок с начальным индексом 0</param>
    /// <returns>Список сделок</returns>
    public delegate IList<PseudoTrade> GetTradesHandler(ref Int32 index, ref Int32 count, ref Int32 total);

    /// <summary>
    /// Делегат смещения позиции таблицы в методе MoveTableCursor
    /// </summary>
    /// <param name="row">Индекс текущей смещаемой строки</param>
    /// <param name="delta">Величина смещения(-1 или 1)</param>
    /// <param name="count">Количество строк в таблице</param>
    /// <returns>Новый индекс строки после смещения</returns>
    public delegate int MoveTableCursorHandler(ref Int32 row, Int32 delta, Int32 count);

    /// <summary>
    /// Интерфейс, представляющий собой View для диалога
    /// </summary>
    public interface IDialogView
    {
        /// <summary>
        /// Событие, вызываемое после закрытии формы
        /// </summary>
        event Action ViewClosed;
        /// <summary>
        /// Метод, позволяющий открыть форму, передав в качестве аргумента
        /// собой строку "фильтра", используемую для поиска нужного элемента
        /// (в режиме поиска)
        /// </summary>
        /// <param name="filterText">Строка фильтра</param>
        /// <param name="strategy">Флаг для сигнала поиска. True - для поиска роботов.</param>
        void ViewShowDialog(String filterText, bool strategy);

        /// <summary>
        /// Показать окошко с сообщением об ошибке updater-а
        /// </summary>
        /// <param name="errorText">Текст ошибки</param>
        /// <param name="errorCaption">Заголовок для окошка с ошибкой (опционально)</param>
        void ShowErrorMessage(string errorText, string errorCaption = null);
    }

    /// <summary>
    /// Update dialog for robots. It adds a card request by int id, a grid refresh event and a row
    /// source of StrategyRow.
    /// </summary>
    public interface IUpdateStrategiesView : IDialogView
    {
        /// <summary>
        /// Событие вызова отображения карточки робота
        /// </summary>
        event Action<Int32> RequestSiteStrategyEvent;
        /// <summary>
        /// Событие, приказывающее перерисовать грид
        /// </summary>
        event Action RefreshStrategyListEvent;
        /// <summary>
        /// Метод, позволяющий установить грид, содержащий объекты, подлежащие
        /// обновлению
        /// </summary>
        /// <param name="newDataSource">Грид, содержащий объекты, подлежащие обновлению</param>
        void SetStrategiesDataSource(List<StrategyRow> newDataSource);
    }

    /// <summary>
    /// Same shape as IUpdateStrategiesView, but for indicators, with IndicatorRow as the row type.
    /// </summary>
    public interface IUpdateIndicatorsView : IDialogView
    {
        /// <summary>
        /// Событие вызова отображения карточки индикатора
        /// </summary>
        event Action<Int32> RequestSiteIndicatorEvent;
        /// <summary>
        /// Событие, приказывающее перерисовать грид
        /// </summary>
        event Action RefreshIndicatorsListEvent;
        /// <summary>
        /// Метод, позволяющий установить грид, содержащий объекты, подлежащие
        /// обновлению
        /// </summary>
        /// <param name="newDataSource">Грид, содержащий объекты, подлежащие обновлению</param>
        void SetIndicatorsDataSource(List<IndicatorRow> newDataSource);
    }
}
