/*
 * Declares the set of hotkey actions, a two-value scope enumeration and the interface through
 * which a triggered action is handed to a receiver. The Description text on each action is
 * attribute metadata and does not change the enum values.
 */
using System.ComponentModel;

using GUI.MAT.OptimizationChart;

namespace GUI.Services
{
    /// <summary>
    /// Members have implicit values in declaration order, 0 for OrderForm up to 38 for
    /// StopCurrentRobot, with BuyMKT at 24. Inserting or reordering members shifts later values, so
    /// any stored integer form would then name a different action.
    /// </summary>
    public enum HotkeyAction
    {
        [Description( "Вызов формы «Торговое поручение»" )]
        OrderForm,
        [Description( "Переход на предыдущую вкладку" )]
        TabPrev,
        [Description("Переход на следующую вкладку")]
        TabNext,
        [Description( "Отключиться от серверов" )]
        DisconnectFrontEnds,
        [Description( "Подключится к серверам" )]
        ConnectFrontEnds,
        [Description( "Настройки терминала ")]
        Settings,
        [Description("Загрузить конфигурацию")]
        LoadConfig,
        [Description("Сохранить конфигурацию")]
        SaveConfig,
        [Description("Центрирование главной панели")]
        MainFormCenter,
        [Description("Автоподбор ширины колонок")]
        AutoWidthColumn,
        [Description("Настройка окна")]
        WindowSetting,
        [Description("Редактирование колонок")]
        ColumnSettings,
        [Description("Перейти к следующему окну")]
        GotoNextWindow,
        [Description("Экспорт")]
        Export,
        [Description("Экспорт в XLS")]
        ExportToXLS,
        [Description("Дублировать")]
        Clone,
        [Description("Добавление инструмента")]
        AddInstrument,
        [Description("Удаление инструмента")]
        DeleteInstrument,
        /// <summary>
        /// Same description text as TabPrev, and OrderTabNext repeats TabNext's, so a lookup by
        /// description text cannot tell these pairs apart.
        /// </summary>
        [Description("Переход на предыдущую вкладку")]
        OrderTabPrev,
        [Description("Переход на следующую вкладку")]
        OrderTabNext,
        [Description("Переключение вида курсора")]
        ChangeChartMode,
        [Description("Добавить индикатор")]
        AddIndicator,
        [Description("Скрыть / открыть торговую область")]
        ShowHideTradeArea,
        [Description("В конец графика")]
        ScrollToEnd,
        //Чисто торговые хоткеи
        [Description("Купить сколько указано в поле объем (MKT)")]
        BuyMKT,
        [Description("Продать сколько указано в поле объем (MKT)")]
        SellMKT,
        [Description("Купить (LMT по цене Bid / Bid + 1 / Ask – как настроено)")]
        BuyLMT,
        [Description("Продать (LMT по цене Bid / Bid + 1 / Ask – как настроено)")]
        SellLMT,
        [Description("Закрыть позицию")]
        ClosePosition,
        [Description("Перевернуть позицию")]
        ReversePosition,
        [Description("Удвоить позицию")]
        DoublePosition,
        [Description("Снять заявки")]
        KillAllOrders,
        [Description("Снять заявки покупки")]
        KillBuyOrders,
        [Description("Снять заявки продажи")]
        KillSellOrders,
        [Description("Центрировать стакан")]
        CenterQueue,
        [Description("Новая стратегия")]
        NewStrategy,
        //Чисто стратегийные хоткеи
        [Description("Остановить всех роботов")]
        StopAllRobots,
        [Description("Запустить текущего робота")]
        StartCurrentRobot,
        /// <summary>
        /// The trailing comma after the last member is legal C# and adds no member.
        /// </summary>
        [Description("Остановить текущего робота")]
        StopCurrentRobot,
    }
    public enum HotkeyActionType
    {
        Common,
        SingleWindow
    }
    /// <summary>
    /// OnHotkey receives only the action value, so any context such as the target window or
    /// instrument must already be held by the receiver.
    /// </summary>
    public interface IHotkeyReceiver
    {
        void OnHotkey( HotkeyAction hotkeyAction );
    }
}
