/*
 * Assigns fixed integer ids to toolbar and menu commands and, for most of them, attaches a
 * ToolbarAction attribute. The attribute's first argument places the command in an AdSubMenus
 * group and its second names the member it decorates, followed by text arguments, in the longer
 * forms a ControlType, and a trailing integer. The ids fall into numeric bands: timeframes in
 * negative values, small positive values and 1001–1004; tools and panel buttons in 1100–3015;
 * indicators from 10000; MPV timeframes from 100001. A member with no explicit value takes the
 * previous member's value plus one, so inserting or moving such a member shifts every implicit id
 * after it.
 */
using SELRABEX.Common.DataStructures;

namespace GUI
{
    /// <summary>
    /// The underlying type is the default int. The smallest id, ChartP10 at -30000, and the
    /// largest, SymbolMarketForChart at 1020172, both fit. No two members here share a value, so
    /// ToString on any defined id yields one name. C# would still compile a duplicate, which is why
    /// the implicit runs below are worth checking.
    /// </summary>
    public enum ToolBarAction
    {
        /// <summary>
        /// None is 0, the value of a ToolBarAction field that was never assigned. It has no
        /// attribute, so a lookup of ToolbarAction data for it finds nothing. It is distinct from
        /// Undefined at 200000.
        /// </summary>
        None = 0,
        //---
        [EnumDescription("Таймфрейм", ChartMenuTimeframes)]
        [ToolbarAction(AdSubMenus.asmLeft, ToolBarAction.ChartMenuTimeframes, "Таймфрейм", "Таймфрейм", "", "", "", "", "Таймфрейм", null, ControlType.HighlightedButton, null, 60)]
        ChartMenuTimeframes = 3000,
        /// <summary>
        /// ChartMenuTimeframes, just above, is the only member that also carries an EnumDescription
        /// attribute. Its ToolbarAction uses the thirteen-argument form with
        /// ControlType.HighlightedButton. ChartV10, ChartT10 and ChartP10 carry no attribute; they
        /// sit 10000 apart at -10000, -20000 and -30000.
        /// </summary>
        ChartV10 = -10000,
        /// <summary>
        /// ChartT10 is not used as a base by any member shown here, unlike ChartP10.
        /// </summary>
        ChartT10 = -20000,
        /// <summary>
        /// Price-step ids are ChartP10 plus the tick count. Chart1PriceStep is -30000 + 1 = -29999,
        /// and Chart15PriceStep is -30000 + 15 = -29985. Any count below 10000 stays under ChartT10
        /// at -20000 and far from the second-based ids, which lie between -500 and -1.
        /// </summary>
        ChartP10 = -30000,
        //---
        [ToolbarAction(AdSubMenus.asmPrices, ToolBarAction.Chart1PriceStep, "1 тик", "P1", "1 тик", null, 50)]
        Chart1PriceStep = ChartP10 + 1,
        /// <summary>
        /// Every price-step entry uses the seven-argument form that ends in null and 50, with the
        /// AdSubMenus.asmPrices group.
        /// </summary>
        [ToolbarAction(AdSubMenus.asmPrices, ToolBarAction.Chart2PriceStep, "2 тика", "P2", "2 тик", null, 50)]
        Chart2PriceStep = ChartP10 + 2,
        [ToolbarAction(AdSubMenus.asmPrices, ToolBarAction.Chart3PriceStep, "3 тика", "P3", "3 тик", null, 50)]
        Chart3PriceStep = ChartP10 + 3,
        [ToolbarAction(AdSubMenus.asmPrices, ToolBarAction.Chart4PriceStep, "4 тика", "P4", "4 тик", null, 50)]
        Chart4PriceStep = ChartP10 + 4,
        [ToolbarAction(AdSubMenus.asmPrices, ToolBarAction.Chart5PriceStep, "5 тиков", "P5", "5 тик", null, 50)]
        Chart5PriceStep = ChartP10 + 5,
        [ToolbarAction(AdSubMenus.asmPrices, ToolBarAction.Chart10PriceStep, "10 тиков", "P10", "10 тиков", null, 50)]
        Chart10PriceStep = ChartP10 + 10,
        /// <summary>
        /// Chart15PriceStep is the widest step. Tick counts 6–9 and 11–14 have no member, so
        /// casting -29994, for example, gives an undefined ToolBarAction value.
        /// </summary>
        [ToolbarAction(AdSubMenus.asmPrices, ToolBarAction.Chart15PriceStep, "15 тиков", "P15", "15 тиков", null, 50)]
        Chart15PriceStep = ChartP10 + 15,
        //---
        [ToolbarAction(AdSubMenus.asmSeconds, ToolBarAction.Chart250msec, "¼ секунды", "S¼", "¼ секунды", null, 50)]
        Chart250msec = -250,
        /// <summary>
        /// Second-based timeframes are negative. Whole seconds use minus the second count, and the
        /// quarter and half second use minus the millisecond count. Chart250msec is -250 and
        /// Chart500msec is -500, so neither can equal a whole-second id, all of which lie in
        /// -1..-30.
        /// </summary>
        [ToolbarAction(AdSubMenus.asmSeconds, ToolBarAction.Chart500msec, "½ секунды", "S½", "½ секунды", null, 50)]
        Chart500msec = -500,
        /// <summary>
        /// From here the magnitude counts seconds: Chart1sec is -1 and Chart30sec is -30. The
        /// largest whole-second magnitude, 30, stays well below 250, so the two unit schemes never
        /// overlap.
        /// </summary>
        [ToolbarAction(AdSubMenus.asmSeconds, ToolBarAction.Chart1sec, "1 секунда", "S1", "S1", null, 50)]
        Chart1sec = -1,
        [ToolbarAction(AdSubMenus.asmSeconds, ToolBarAction.Chart2sec, "2 секунды", "S2", "S2", null, 50)]
        Chart2sec = -2,
        [ToolbarAction(AdSubMenus.asmSeconds, ToolBarAction.Chart3sec, "3 секунды", "S3", "S3", null, 50)]
        Chart3sec = -3,
        [ToolbarAction(AdSubMenus.asmSeconds, ToolBarAction.Chart4sec, "4 секунды", "S4", "S4", null, 50)]
        Chart4sec = -4,
        [ToolbarAction(AdSubMenus.asmSeconds, ToolBarAction.Chart5sec, "5 секунд", "S5", "S5", null, 50)]
        Chart5sec = -5,
        [ToolbarAction(AdSubMenus.asmSeconds, ToolBarAction.Chart6sec, "6 секунд", "S6", "S6", null, 50)]
        Chart6sec = -6,
        [ToolbarAction(AdSubMenus.asmSeconds, ToolBarAction.Chart10sec, "10 секунд", "S10", "S10", null, 50)]
        Chart10sec = -10,
        [ToolbarAction(AdSubMenus.asmSeconds, ToolBarAction.Chart12sec, "12 секунд", "S12", "S12", null, 50)]
        Chart12sec = -12,
        [ToolbarAction(AdSubMenus.asmSeconds, ToolBarAction.Chart15sec, "15 секунд", "S15", "S15", null, 50)]
        Chart15sec = -15,
        [ToolbarAction(AdSubMenus.asmSeconds, ToolBarAction.Chart20sec, "20 секунд", "S20", "S20", null, 50)]
        Chart20sec = -20,
        [ToolbarAction(AdSubMenus.asmSeconds, ToolBarAction.Chart30sec, "30 секунд", "S30", "S30", null, 50)]
        Chart30sec = -30,
        /// <summary>
        /// Minute timeframes are positive minute counts. Chart1min is 1 and Chart30min is 30,
        /// mirroring the second-based ids with the sign flipped. Chart1sec is -1 while Chart1min is
        /// 1.
        /// </summary>
        [ToolbarAction(AdSubMenus.asmMinutes, ToolBarAction.Chart1min, "1 минута", "M1", "М1", null, 50)]
        Chart1min = 1,
        [ToolbarAction(AdSubMenus.asmMinutes, ToolBarAction.Chart2min, "2 минуты", "M2", "М2", null, 50)]
        Chart2min = 2,
        [ToolbarAction(AdSubMenus.asmMinutes, ToolBarAction.Chart3min, "3 минуты", "M3", "М3", null, 50)]
        Chart3min = 3,
        [ToolbarAction(AdSubMenus.asmMinutes, ToolBarAction.Chart4min, "4 минуты", "M4", "М4", null, 50)]
        Chart4min = 4,
        [ToolbarAction(AdSubMenus.asmMinutes, ToolBarAction.Chart5min, "5 минут", "M5", "М5", null, 50)]
        Chart5min = 5,
        [ToolbarAction(AdSubMenus.asmMinutes, ToolBarAction.Chart6min, "6 минут", "M6", "М6", null, 50)]
        Chart6min = 6,
        [ToolbarAction(AdSubMenus.asmMinutes, ToolBarAction.Chart10min, "10 минут", "M10", "М10", null, 50)]
        Chart10min = 10,
        [ToolbarAction(AdSubMenus.asmMinutes, ToolBarAction.Chart12min, "12 минут", "M12", "М12", null, 50)]
        Chart12min = 12,
        [ToolbarAction(AdSubMenus.asmMinutes, ToolBarAction.Chart15min, "15 минут", "M15", "М15", null, 50)]
        Chart15min = 15,
        [ToolbarAction(AdSubMenus.asmMinutes, ToolBarAction.Chart20min, "20 минут", "M20", "М20", null, 50)]
        Chart20min = 20,
        [ToolbarAction(AdSubMenus.asmMinutes, ToolBarAction.Chart30min, "30 минут", "M30", "М30", null, 50)]
        Chart30min = 30,
        /// <summary>
        /// Hour ids continue the minute scale: each is the hour count times 60. Chart1hour is 60,
        /// Chart4hour is 4 × 60 = 240, and Chart12hour is 12 × 60 = 720, so every intraday id from
        /// one minute up is a plain minute count.
        /// </summary>
        [ToolbarAction(AdSubMenus.asmHours, ToolBarAction.Chart1hour, "1 час", "H1", "H1", null, 50)]
        Chart1hour = 60,
        [ToolbarAction(AdSubMenus.asmHours, ToolBarAction.Chart2hour, "2 часа", "H2", "H2", null, 50)]
        Chart2hour = 120,
        [ToolbarAction(AdSubMenus.asmHours, ToolBarAction.Chart3hour, "3 часа", "H3", "H3", null, 50)]
        Chart3hour = 180,
        [ToolbarAction(AdSubMenus.asmHours, ToolBarAction.Chart4hour, "4 часа", "H4", "H4", null, 50)]
        Chart4hour = 240,
        [ToolbarAction(AdSubMenus.asmHours, ToolBarAction.Chart6hour, "6 часов", "H6", "H6", null, 50)]
        Chart6hour = 360,
        [ToolbarAction(AdSubMenus.asmHours, ToolBarAction.Chart8hour, "8 часов", "H8", "H8", null, 50)]
        Chart8hour = 480,
        [ToolbarAction(AdSubMenus.asmHours, ToolBarAction.Chart12hour, "12 часов", "H12", "H12", null, 50)]
        Chart12hour = 720,
        /// <summary>
        /// Day, week and month use 1001, 1002 and 1003 rather than minute counts. All three exceed
        /// the largest hourly value, 720, so none of them can be read as an intraday length.
        /// </summary>
        [ToolbarAction(AdSubMenus.asmDays, ToolBarAction.Chart1day, "день", "D", "D", null, 50)]
        Chart1day = 1001,
        [ToolbarAction(AdSubMenus.asmDays, ToolBarAction.ChartWeek, "неделя", "W", "W", null, 50)]
        ChartWeek = 1002,
        [ToolbarAction(AdSubMenus.asmDays, ToolBarAction.ChartMonth, "месяц", "Mon", "Мon", null, 50)]
        ChartMonth = 1003,
        /// <summary>
        /// ChartYear, 1004, follows the day, week and month ids but has no attribute. It gets no
        /// toolbar entry data, unlike its three neighbours.
        /// </summary>
        ChartYear = 1004,
        /// <summary>
        /// ChartDaysCount is 1010 and has no attribute. It lies between ChartYear at 1004 and the
        /// navigation block at 1100.
        /// </summary>
        ChartDaysCount = 1010,
        //---
        NavigationFirst = 1100,
        /// <summary>
        /// NavigationFirst is 1100, and the implicit run numbers from there: NavigationBack 1101
        /// through NavigationLast 1105, then ZoomIn 1106, ZoomOut 1107, ZoomRestore 1108 and
        /// ZoomRect 1109. This attribute uses a seven-argument form with two nulls;
        /// NavigationDoubleBack below passes the same kind of data in six arguments.
        /// </summary>
        [ToolbarAction(AdSubMenus.asmNavigation, ToolBarAction.NavigationBack, "Пол-экрана назад", "Пол-экрана назад", "BtnBackward", null, null, 20)]
        NavigationBack,
        [ToolbarAction(AdSubMenus.asmNavigation, ToolBarAction.NavigationDoubleBack, "Экран назад", "Экран назад", "BtnBackward2", 20)]
        NavigationDoubleBack,
        [ToolbarAction(AdSubMenus.asmNavigation, ToolBarAction.NavigationForward, "Пол-экрана вперед", "Пол-экрана вперед", "BtnForward", 20)]
        NavigationForward,
        [ToolbarAction(AdSubMenus.asmNavigation, ToolBarAction.NavigationDoubleForward, "Экран вперед", "Экран вперед", "BtnForward2", 20)]
        NavigationDoubleForward,
        [ToolbarAction(AdSubMenus.asmNavigation, ToolBarAction.NavigationLast, "В конец", "В конец", "BtnForwardLast", 20)]
        NavigationLast,
        /// <summary>
        /// ZoomIn and ZoomOut are grouped under AdSubMenus.asmUnused rather than asmNavigation.
        /// They use the thirteen-argument form with ControlType.Button and a trailing 20.
        /// </summary>
        [ToolbarAction(AdSubMenus.asmUnused, ToolBarAction.ZoomIn, "Увеличить", "Увеличить", "BtnZoomIn", "BtnZoomIn", "BtnZoomIn", "BtnZoomIn", "Увеличить", null, ControlType.Button, null, 20)]
        ZoomIn,
        [ToolbarAction(AdSubMenus.asmUnused, ToolBarAction.ZoomOut, "Уменьшить", "Уменьшить", "BtnZoomOut", "BtnZoomOut", "BtnZoomOut", "BtnZoomOut", "Уменьшить", null, ControlType.Button, null, 20)]
        ZoomOut,
        /// <summary>
        /// ZoomRestore is 1108 and has no attribute, so it contributes no toolbar data even though
        /// it sits inside an annotated run.
        /// </summary>
        ZoomRestore,
        /// <summary>
        /// ZoomRect takes 1109, the last free value below DrawText's explicit 1110. A member added
        /// anywhere from NavigationFirst to here would push ZoomRect to 1110 and give it the same
        /// value as DrawText.
        /// </summary>
        [ToolbarAction(AdSubMenus.asmNavigation, ToolBarAction.ZoomRect, "Выделить область", "Выделить область", "BtnZoomRect", 20)]
        ZoomRect,
        //---
        [ToolbarAction(AdSubMenus.asmDrawing, ToolBarAction.DrawText, "Текст", "Текст", "BtnDrawText", "TextFormCaptionButton", "TextFormCaptionButton", "TextFormCaptionButton", "Текст", null, ControlType.Check, null, 20)]
        DrawText = 1110,
        /// <summary>
        /// DrawText is fixed at 1110, so DrawSymbol is 1111 and carries no attribute. The drawing
        /// run then continues implicitly: DrawRectangle 1112, DrawEllipse 1113, up to TrendRange at
        /// 1121.
        /// </summary>
        DrawSymbol,
        [ToolbarAction(AdSubMenus.asmDrawing, ToolBarAction.DrawRectangle, "Прямоугольник", "Прямоугольник", "BtnDrawRectangle", "RectangleFormCaptionButton", "RectangleFormCaptionButton", "RectangleFormCaptionButton", "Прямоугольник", null, ControlType.Check, null, 20)]
        DrawRectangle,
        [ToolbarAction(AdSubMenus.asmDrawing, ToolBarAction.DrawEllipse, "Эллипс", "Эллипс", "BtnDrawEllipse", "EllipseFormCaptionButton", "EllipseFormCaptionButton", "EllipseFormCaptionButton", "Эллипс", null, ControlType.Check, null, 20)]
        DrawEllipse,
        [ToolbarAction(AdSubMenus.asmDrawing, ToolBarAction.DrawLinearRegressionChannel, "Канал регрессии", "Канал регрессии", "BtnDrawChannelLR", "LRFormCaptionButton", "LRFormCaptionButton", "LRFormCaptionButton", "Канал регрессии", null, ControlType.Check, null, 20)]
        DrawLinearRegressionChannel,
        [ToolbarAction(AdSubMenus.asmDrawing, ToolBarAction.DrawEqualChannel, "Канал", "Канал", "BtnDrawChannelEq", "EqChannelFormCaptionButton", "EqChannelFormCaptionButton", "EqChannelFormCaptionButton", "Канал", null, ControlType.Check, null, 20)]
        DrawEqualChannel,
        [ToolbarAction(AdSubMenus.asmDrawing, ToolBarAction.DrawAndrewsPitchfork, "Вилы Эндрюса", "Вилы Эндрюса", "BtnDrawAndrewsPitchfork", "AndrewsPitchforkFormCaptionButton", "AndrewsPitchforkFormCaptionButton", "AndrewsPitchforkFormCaptionButton", "Вилы Эндрюса", null, ControlType.Check, null, 20)]
        DrawAndrewsPitchfork,
        /// <summary>
        /// DrawVertical is 1117 and is grouped under asmUnused, while the drawing tools around it
        /// use asmDrawing. Every tool in this run uses ControlType.Check.
        /// </summary>
        [ToolbarAction(AdSubMenus.asmUnused, ToolBarAction.DrawVertical, "Вертикаль", "Вертикаль", "BtnDrawVertical", "VerticalFormCaptionButton", "VerticalFormCaptionButton", "VerticalFormCaptionButton", "Вертикаль", null, ControlType.Check, null, 20)]
        DrawVertical,
        [ToolbarAction(AdSubMenus.asmDrawing, ToolBarAction.DrawFibonacciRetracements, "Уровни Фибоначчи", "Уровни Фибоначчи", "BtnDrawFiboLevels", "FibLevelsFormCaptionButton", "FibLevelsFormCaptionButton", "FibLevelsFormCaptionButton", "Уровни Фибоначчи", null, ControlType.Check, null, 20)]
        DrawFibonacciRetracements,
        [ToolbarAction(AdSubMenus.asmDrawing, ToolBarAction.DrawSuperLabel, "Метка", "Метка", "BtnSuperLabel", "LabelFormCaptionButton", "LabelFormCaptionButton", "LabelFormCaptionButton", "Метка", null, ControlType.Check, null, 20)]
        DrawSuperLabel,
        /// <summary>
        /// TrendRay (1120) and TrendRange (1121) are both asmUnused. TrendRange is the last
        /// implicit member before the explicit 1140.
        /// </summary>
        [ToolbarAction(AdSubMenus.asmUnused, ToolBarAction.TrendRay, "Луч", "Луч", "TrendRayFormCaptionButton", "TrendRayFormCaptionButton", "TrendRayFormCaptionButton", "TrendRayFormCaptionButton", "Луч", null, ControlType.Check, null, 20)]
        TrendRay,
        [ToolbarAction(AdSubMenus.asmUnused, ToolBarAction.TrendRange, "Диапазон", "Диапазон", "TrendRangeFormCaptionButton", "TrendRangeFormCaptionButton", "TrendRangeFormCaptionButton", "TrendRangeFormCaptionButton", "Луч", null, ControlType.Check, null, 20)]
        TrendRange,
        /// <summary>
        /// DrawFibonacciFan is pinned at 1140, which leaves 1122–1139 free. The implicit run from
        /// DrawText can therefore grow by up to 18 members before it reaches this value.
        /// </summary>
        [ToolbarAction(AdSubMenus.asmDrawing, ToolBarAction.DrawFibonacciFan, "Веер Фибоначчи", "Веер Фибоначчи", "BtnDrawFiboFan", "FibFanFormCaptionButton", "FibFanFormCaptionButton", "FibFanFormCaptionButton", "Веер Фибоначчи", null, ControlType.Check, null, 20)]
        DrawFibonacciFan = 1140,
        /// <summary>
        /// Drawing is DrawFibonacciFan + 10 = 1150. The members after it are implicit:
        /// ListOfObjects 1151, EnableDrawing 1152 and ShowDeals 1153.
        /// </summary>
        [ToolbarAction(AdSubMenus.asmUnused, ToolBarAction.Drawing, "Объекты", "Объекты", "BtnDrawingMenu", "BtnDrawingMenu", "BtnDrawingMenu", "BtnDrawingMenu", "Объекты", null, ControlType.Button, "Графические примитивы", 50)]
        Drawing = DrawFibonacciFan + 10,
        [ToolbarAction(AdSubMenus.asmUnused, ToolBarAction.ListOfObjects, "Список объектов", "Список объектов", "ObjectsFormCaptionButton", "ObjectsFormCaptionButton", "ObjectsFormCaptionButton", "ObjectsFormCaptionButton", "Список объектов", null, ControlType.Button, null, 20)]
        ListOfObjects,
        /// <summary>
        /// EnableDrawing uses the fifteen-argument form that ends in true, true. ShowDeals, DrawAs,
        /// VolumeProfileSwitch, ChartIntervalInfo, EnableTrade, WeightedAverage and ChartInfo also
        /// use that form.
        /// </summary>
        [ToolbarAction(AdSubMenus.asmUnused, ToolBarAction.EnableDrawing, "Рисование", "Рисование", "Pencil", "Pencil", "PencilPressed", "PencilPressed", "Рисование", null, ControlType.Check, "Рисование", 20, true, true)]
        EnableDrawing,
        /// <summary>
        /// ShowDeals is 1153 and, unlike the three members before it, is grouped under asmRight.
        /// </summary>
        [ToolbarAction(AdSubMenus.asmRight, ToolBarAction.ShowDeals, "Операции", "Операции", "ShowDeals", "ShowDeals", "ShowDealsPressed", "ShowDealsPressed", "Операции", null, ControlType.Check, "Операции", 20, true, true)]
        ShowDeals,
        //---
        [ToolbarAction(AdSubMenus.asmDisplayAs, ToolBarAction.DrawAsCandle, "Японские свечи", "Японские свечи", "BtnAsOHLC", "CandleFormCaptionButton", "CandleFormCaptionButton", "CandleFormCaptionButton", "Японские свечи", null, ControlType.Button, null, 20)]
        DrawAsCandle = 1202,
        /// <summary>
        /// DrawAsCandle is 1202, so DrawAsBar becomes 1203. The explicit 1205 on DrawAsLineOpen
        /// leaves 1204 without a member.
        /// </summary>
        [ToolbarAction(AdSubMenus.asmDisplayAs, ToolBarAction.DrawAsBar, "Бары", "Бары", "BtnAsBar", "BarFormCaptionButton", "BarFormCaptionButton", "BarFormCaptionButton", "Бары", null, ControlType.Button, null, 20)]
        DrawAsBar,

        /// <summary>
        /// The four line modes run 1205–1208 under asmAsLines: Open, then High 1206, Low 1207 and
        /// Close 1208, with Close passing a different third argument from the other three.
        /// </summary>
        [ToolbarAction(AdSubMenus.asmAsLines, ToolBarAction.DrawAsLineOpen, "Open", "Open", "BtnAsLine", "OpenFormCaptionButton", "OpenFormCaptionButton", "OpenFormCaptionButton", "Open", null, ControlType.Button, null, 20)]
        DrawAsLineOpen = 1205,
        [ToolbarAction(AdSubMenus.asmAsLines, ToolBarAction.DrawAsLineHigh, "High", "High", "BtnAsLine", "HighFormCaptionButton", "HighFormCaptionButton", "HighFormCaptionButton", "High", null, ControlType.Button, null, 20)]
        DrawAsLineHigh,
        [ToolbarAction(AdSubMenus.asmAsLines, ToolBarAction.DrawAsLineLow, "Low", "Low", "BtnAsLine", "LowFormCaptionButton", "LowFormCaptionButton", "LowFormCaptionButton", "Low", null, ControlType.Button, null, 20)]
        DrawAsLineLow,
        [ToolbarAction(AdSubMenus.asmAsLines, ToolBarAction.DrawAsLineClose, "Close", "Close", "BtnAsLineClose", "CloseFormCaptionButton", "CloseFormCaptionButton", "CloseFormCaptionButton", "Close", null, ControlType.Button, null, 20)]
        DrawAsLineClose,
        /// <summary>
        /// DrawAsHLC is pinned at 1211, two above DrawAsLineClose, and returns to the asmDisplayAs
        /// group.
        /// </summary>
        [ToolbarAction(AdSubMenus.asmDisplayAs, ToolBarAction.DrawAsHLC, "HLC Бары", "HLC Бары", "BtnAsHLCBar", "HlcBarFormCaptionButton", "HlcBarFormCaptionButton", "HlcBarFormCaptionButton", "HLC Бары", null, ControlType.Button, null, 20)]
        DrawAsHLC = 1211,

        /// <summary>
        /// DrawAs is 1220 and passes a non-null tenth argument, which most thirteen-argument
        /// entries in this area leave null.
        /// </summary>
        [ToolbarAction(AdSubMenus.asmUnused, ToolBarAction.DrawAs, "Отображение инструмента", "Отображение инструмента", "BtnAsOHLC", "BtnAsOHLC", "BtnAsOHLC", "BtnAsOHLC", "Отображение инструмента", "BtnAsOHLC", ControlType.Button, "Отображение инструмента", 20, true, true)]
        DrawAs = 1220,
        /// <summary>
        /// DrawAsLine is 1221 by implicit numbering after DrawAs. Its attribute uses a shorter
        /// eight-argument form than its asmDisplayAs neighbours.
        /// </summary>
        [ToolbarAction(AdSubMenus.asmDisplayAs, ToolBarAction.DrawAsLine, "Линия", "Линия", "BtnAsLine", "Линия", null, 20)]
        DrawAsLine,
        /// <summary>
        /// DrawAsCluster is pinned at 1230, so values 1222–1229 have no member.
        /// </summary>
        [ToolbarAction(AdSubMenus.asmDisplayAs, ToolBarAction.DrawAsCluster, "Кластер", "Кластер", "BtnAsMPV", "MPVFormCaptionButton", "MPVFormCaptionButton", "MPVFormCaptionButton", "Кластер", null, ControlType.Button, null, 20)]
        DrawAsCluster = 1230,
        /// <summary>
        /// ShowProfile (1250, asmIndicators, ControlType.Button) and VolumeProfileSwitch (1251,
        /// asmUnused, ControlType.Check) both have explicit values, so reordering them changes no
        /// id.
        /// </summary>
        [ToolbarAction(AdSubMenus.asmIndicators, ToolBarAction.ShowProfile, "Профиль", "Профиль", "BtnProfile", "VolumeProfileFormCaptionButton", "VolumeProfileFormCaptionButton", "VolumeProfileFormCaptionButton", "Профиль", null, ControlType.Button, null, 20)]
        ShowProfile = 1250,
        [ToolbarAction(AdSubMenus.asmUnused, ToolBarAction.VolumeProfileSwitch, "Volume Profile", "Volume Profile", "BtnProfile", "BtnProfile", "BtnProfilePressed", "BtnProfilePressed", "Volume Profile", null, ControlType.Check, "Профиль", 20, true, true)]
        VolumeProfileSwitch = 1251,

        //---
        CandleTypeSelection = 1300,
        /// <summary>
        /// CandleTypeOHLCV is 1301, one above CandleTypeSelection's 1300. None of the four
        /// candle-type members carries an attribute.
        /// </summary>
        CandleTypeOHLCV,
        /// <summary>
        /// CandleTypeMPV restarts at 1310, so CandleTypeFI, the implicit member after it, becomes
        /// 1311.
        /// </summary>
        CandleTypeMPV = 1310,
        CandleTypeFI,
        //---

        [ToolbarAction(AdSubMenus.asmArrows, ToolBarAction.Symbols, "Символы", "Символы", "BtnSymbols", "Символы", null, 20)]
        Symbols = 1350,
        /// <summary>
        /// Symbols is 1350, and the arrow tools number implicitly: ArrowUp 1351, ArrowDown 1352,
        /// ArrowLeft 1353, ArrowRight 1354. All of them are grouped under asmArrows.
        /// </summary>
        [ToolbarAction(AdSubMenus.asmArrows, ToolBarAction.ArrowUp, "Вверх", "Вверх", "BtnArrowUp", "ArrowUpFormCaptionButton", "ArrowUpFormCaptionButton", "ArrowUpFormCaptionButton", "Вверх", null, ControlType.Check, null, 20)]
        ArrowUp,
        [ToolbarAction(AdSubMenus.asmArrows, ToolBarAction.ArrowDown, "Вниз", "Вниз", "BtnArrowDown", "ArrowDownFormCaptionButton", "ArrowDownFormCaptionButton", "ArrowDownFormCaptionButton", "Вниз", null, ControlType.Check, null, 20)]
        ArrowDown,
        [ToolbarAction(AdSubMenus.asmArrows, ToolBarAction.ArrowLeft, "Влево", "Влево", "BtnArrowLeft", "ArrowLeftFormCaptionButton", "ArrowLeftFormCaptionButton", "ArrowLeftFormCaptionButton", "Влево", null, ControlType.Check, null, 20)]
        ArrowLeft,
        [ToolbarAction(AdSubMenus.asmArrows, ToolBarAction.ArrowRight, "Вправо", "Вправо", "BtnArrowRight", "ArrowRightFormCaptionButton", "ArrowRightFormCaptionButton", "ArrowRightFormCaptionButton", "Вправо", null, ControlType.Check, null, 20)]
        ArrowRight,

        /// <summary>
        /// RemoveAll is pinned at 1355, the very next integer after ArrowRight, so any member
        /// inserted into the arrow run would duplicate its value. It belongs to asmDrawing despite
        /// its numeric position.
        /// </summary>
        [ToolbarAction(AdSubMenus.asmDrawing, ToolBarAction.RemoveAll, "Удалить все", "Удалить все", "Trash1", "Trash1", "Trash1", "Trash1", "Удалить все", null, ControlType.Button, null, 20)]
        RemoveAll = 1355,

        // поля таймфрейма
        [ToolbarAction(AdSubMenus.asmUnused, ToolBarAction.ChartIntervalOptimal, "Оптимальный", "Оптимальный", "Оптимальный", null, 80)]
        ChartIntervalOptimal = 1497,
        /// <summary>
        /// ChartIntervalOptimal through ChartInterval3Year take consecutive explicit values from
        /// 1497 to 1511. Every one except ChartChooseTemplate is grouped under asmUnused.
        /// </summary>
        [ToolbarAction(AdSubMenus.asmUnused, ToolBarAction.ChartIntervalMaximum, "Максимальный", "Максимальный", "Максимальный", null, 80)]
        ChartIntervalMaximum = 1498,
        [ToolbarAction(AdSubMenus.asmUnused, ToolBarAction.ChartInterval100, "100 BAR", "100 BAR", "100 BAR", null, 60)]
        ChartInterval100 = 1499,
        [ToolbarAction(AdSubMenus.asmUnused, ToolBarAction.ChartInterval500, "500 BAR", "500 BAR", "500 BAR", null, 60)]
        ChartInterval500 = 1500,
        [ToolbarAction(AdSubMenus.asmUnused, ToolBarAction.ChartIntervalDay, "День", "День", "День", null, 60)]
        ChartIntervalDay = 1501,
        [ToolbarAction(AdSubMenus.asmUnused, ToolBarAction.ChartIntervalWeek, "Неделя", "Неделя", "Неделя", null, 60)]
        ChartIntervalWeek = 1502,
        [ToolbarAction(AdSubMenus.asmUnused, ToolBarAction.ChartIntervalMonth, "1 Мес", "1 Мес", "1 Мес", null, 60)]
        ChartIntervalMonth = 1503,
        [ToolbarAction(AdSubMenus.asmUnused, ToolBarAction.ChartIntervalQuarter, "3 Мес", "3 Мес", "3 Мес", null, 60)]
        ChartIntervalQuarter = 1504,
        [ToolbarAction(AdSubMenus.asmUnused, ToolBarAction.ChartIntervalHalfYear, "6 Мес", "6 Мес", "6 Мес", null, 60)]
        ChartIntervalHalfYear = 1505,
        [ToolbarAction(AdSubMenus.asmUnused, ToolBarAction.ChartIntervalYear, "1 Год", "1 Год", "1 Год", null, 60)]
        ChartIntervalYear = 1506,
        [ToolbarAction(AdSubMenus.asmUnused, ToolBarAction.ChartIntervalInfo, "Информация", "Информация", "VisibleInfo", "VisibleInfo", "VisibleInfoPressed", "VisibleInfoPressed", "Info", null, ControlType.Check, "Информация", 20, true, true)]
        ChartIntervalInfo = 1507,
        /// <summary>
        /// ChartChooseTemplate (1508) uses the short five-argument form and sits in asmIndicators,
        /// although its id falls inside the chart-interval run.
        /// </summary>
        [ToolbarAction(AdSubMenus.asmIndicators, ToolBarAction.ChartChooseTemplate, "Шаблон", "Ш", 20)]
        ChartChooseTemplate = 1508,
        [ToolbarAction(AdSubMenus.asmUnused, ToolBarAction.ChartIntervalSelector, "9000", "9000", "PeriodBtn", "PeriodBtn", "PeriodBtn", "PeriodBtn", "9000", null, ControlType.Button, "Период", 60)]
        ChartIntervalSelector = 1509,
        /// <summary>
        /// ChartInterval2Year and ChartInterval3Year come after ChartIntervalSelector at 1510 and
        /// 1511, not next to ChartIntervalYear at 1506. Sorting these ids numerically therefore
        /// does not sort them by period length.
        /// </summary>
        [ToolbarAction(AdSubMenus.asmUnused, ToolBarAction.ChartInterval2Year, "2 Года", "2 Года", "2 Года", null, 60)]
        ChartInterval2Year = 1510,
        [ToolbarAction(AdSubMenus.asmUnused, ToolBarAction.ChartInterval3Year, "3 Года", "3 Года", "3 Года", null, 60)]
        ChartInterval3Year = 1511,

        /// <summary>
        /// DlgIndicatorsNew is 1600, and the dialog commands number implicitly: Save 1601, Template
        /// 1602, Build 1603, MenuAdd 1604, MenuRemove 1605, ShowOnChart 1606, SaveAs 1607 and Load
        /// 1608.
        /// </summary>
        [ToolbarAction(AdSubMenus.asmUnused, ToolBarAction.DlgIndicatorsNew, "Новый индикатор", "Новый индикатор", "ScriptEditorNew", "ScriptEditorNew", "ScriptEditorNew", "ScriptEditorNew", "Новый индикатор", "ScriptEditorNew", ControlType.Button, "Новый индикатор", 20)]
        DlgIndicatorsNew = 1600,
        [ToolbarAction(AdSubMenus.asmUnused, ToolBarAction.DlgIndicatorsSave, "Сохранить", "Сохранить", "ScriptEditorSave", "ScriptEditorSave", "ScriptEditorSave", "ScriptEditorSave", "Сохранить", "ScriptEditorSave", ControlType.Button, "Сохранить", 20)]
        DlgIndicatorsSave,
        [ToolbarAction(AdSubMenus.asmUnused, ToolBarAction.DlgIndicatorsTemplate, "Использовать шаблон", "Использовать шаблон", "ScriptEditorTemplate", "ScriptEditorTemplate", "ScriptEditorTemplate", "ScriptEditorTemplate", "Использовать шаблон", "ScriptEditorTemplate", ControlType.Button, "Использовать шаблон", 20)]
        DlgIndicatorsTemplate,
        /// <summary>
        /// DlgIndicatorsBuild and DlgIndicatorsShowOnChart are the only dialog commands grouped
        /// under asmRight; the other seven in this run are asmUnused.
        /// </summary>
        [ToolbarAction(AdSubMenus.asmRight, ToolBarAction.DlgIndicatorsBuild, "Компилировать", "Компилировать", "ScriptEditorBuild", "ScriptEditorBuild", "ScriptEditorBuild", "ScriptEditorBuild", "Компилировать", "ScriptEditorBuild", ControlType.Button, "Компилировать", 20)]
        DlgIndicatorsBuild,
        [ToolbarAction(AdSubMenus.asmUnused, ToolBarAction.DlgIndicatorsMenuAdd, "Добавить в меню", "Добавить в меню", "ScriptEditorMenuAdd", "ScriptEditorMenuAdd", "ScriptEditorMenuAdd", "ScriptEditorMenuAdd", "Добавить в меню", "ScriptEditorMenuAdd", ControlType.Button, "Добавить в меню", 20)]
        DlgIndicatorsMenuAdd,
        [ToolbarAction(AdSubMenus.asmUnused, ToolBarAction.DlgIndicatorsMenuRemove, "Убрать из меню", "Убрать из меню", "ScriptEditorMenuRemove", "ScriptEditorMenuRemove", "ScriptEditorMenuRemove", "ScriptEditorMenuRemove", "Убрать из меню", "ScriptEditorMenuRemove", ControlType.Button, "Убрать из меню", 20)]
        DlgIndicatorsMenuRemove,
        [ToolbarAction(AdSubMenus.asmRight, ToolBarAction.DlgIndicatorsShowOnChart, "Обновить на графике", "Обновить на графике", "ScriptEditorShowOnChart", "ScriptEditorShowOnChart", "ScriptEditorShowOnChart", "ScriptEditorShowOnChart", "Обновить на графике", "ScriptEditorShowOnChart", ControlType.Button, "Обновить на графике", 20)]
        DlgIndicatorsShowOnChart,
        [ToolbarAction(AdSubMenus.asmUnused, ToolBarAction.DlgIndicatorsSaveAs, "Сохранить как", "Сохранить как", "ScriptEditorSaveAs", "ScriptEditorSaveAs", "ScriptEditorSaveAs", "ScriptEditorSaveAs", "Сохранить как", "ScriptEditorSaveAs", ControlType.Button, "Сохранить как", 20)]
        DlgIndicatorsSaveAs,
        [ToolbarAction(AdSubMenus.asmUnused, ToolBarAction.DlgIndicatorsLoad, "Загрузить", "Загрузить", "ScriptEditorLoad", "ScriptEditorLoad", "ScriptEditorLoad", "ScriptEditorLoad", "Загрузить", "ScriptEditorLoad", ControlType.Button, "Загрузить", 20)]
        DlgIndicatorsLoad,
        /// <summary>
        /// CenterQueue is fixed at 2000 and starts the block that runs to 2032.
        /// </summary>
        [ToolbarAction(AdSubMenus.asmUnused, ToolBarAction.CenterQueue, "Центровать", "Центровать", "CenterButton", "CenterButton", "CenterButtonFocused", "CenterButtonPressed", "Центровать", "CenterButton", ControlType.Button, "Центровать", 20)]
        CenterQueue = 2000,

        /// <summary>
        /// ChartMenuTimeframesMPV is 2001, and the queue modes number implicitly: QueueAllPrices
        /// 2002, QueueHalfCompact 2003, QueueCompacked 2004. ComboBoxInstrument's explicit 2005 is
        /// the next integer, so an extra queue mode would collide with it.
        /// </summary>
        [ToolbarAction(AdSubMenus.asmTimeFramesMPV, ToolBarAction.ChartMenuTimeframesMPV, "Таймфрейм MPV", "Таймфрейм MPV", "BtnClock", "DividerFormCaptionButton", "DividerFormCaptionButton", "DividerFormCaptionButton", "Таймфрейм MPV", null, ControlType.Button, null, 20)]
        ChartMenuTimeframesMPV = 2001,
        [ToolbarAction(AdSubMenus.asmTimeFramesMPV, ToolBarAction.QueueAllPrices, "Все цены", "F", 20)]
        QueueAllPrices,
        [ToolbarAction(AdSubMenus.asmTimeFramesMPV, ToolBarAction.QueueHalfCompact, "Полусжатый", "H", 20)]
        QueueHalfCompact,
        [ToolbarAction(AdSubMenus.asmTimeFramesMPV, ToolBarAction.QueueCompacked, "Сжатый вид", "C", 20)]
        QueueCompacked,
        /// <summary>
        /// This form puts an integer as the fourth argument, here 80. ComboBoxMTS and
        /// ComboBoxMTSReport use the same shape with 150.
        /// </summary>
        [ToolbarAction(AdSubMenus.asmUnused, ToolBarAction.ComboBoxInstrument, "Инструмент", 80, "Инструмент", null, 80)]
        ComboBoxInstrument = 2005,
        [ToolbarAction(AdSubMenus.asmUnused, ToolBarAction.BestFitColumns, "Подбор ширины колонок", "Подбор ширины колонок", "BestFitColumns", "BestFitColumns", "BestFitColumns", "BestFitColumns", null, "BestFitColumns", ControlType.Button, "Подбор ширины колонок", 20)]
        BestFitColumns = 2007,
        /// <summary>
        /// FilterOnOff (2008) passes ControlType.Check straight after six strings, with no null or
        /// trailing text, which is yet another attribute form.
        /// </summary>
        [ToolbarAction(AdSubMenus.asmUnused, ToolBarAction.FilterOnOff, "Фильтр", "Фильтр", "FilterButton", "FilterButton", "FilterButton", "FilterButton", ControlType.Check, 20)]
        FilterOnOff = 2008,
        [ToolbarAction(AdSubMenus.asmRight, ToolBarAction.GroupingOnOff, "Группировка", "Группировка", "GroupIcon", "GroupIcon", "GroupIcon", "GroupIcon", null, "GroupIcon", ControlType.Check, "Группировка", 20)]
        GroupingOnOff = 2009,
        /// <summary>
        /// AddFilter (2010) and AddFilterCheck (2032) pass the same text arguments. They differ
        /// only in id and in ControlType: Button here, Check on the later one.
        /// </summary>
        [ToolbarAction(AdSubMenus.asmRight, ToolBarAction.AddFilter, "Фильтр", "Фильтр", "GroupIcon", "FilterIcon", "FilterIcon", "FilterIcon", null, "GroupIcon", ControlType.Button, "Фильтр", 20)]
        AddFilter = 2010,
        /// <summary>
        /// ComboBoxSymbolLists uses ControlType.SymbolList, and its trailing 180 is the largest
        /// trailing integer in the enum.
        /// </summary>
        [ToolbarAction(AdSubMenus.asmLeft, ToolBarAction.ComboBoxSymbolLists, "Список инструментов", "Список инструментов", null, null, null, null, null, null, ControlType.SymbolList, "Список инструментов", 180)]
        ComboBoxSymbolLists = 2011,
        /// <summary>
        /// Symbol is 2012. SymbolObject and SymbolMarket are 1020121 and 1020122, whose digits
        /// contain 2012 and lie far above the 2000–2032 run, so no implicit member here can reach
        /// them.
        /// </summary>
        [ToolbarAction(AdSubMenus.asmLeft, ToolBarAction.Symbol, "Выбор Инструмента", "Инструмент", null, null, null, null, null, null, ControlType.Symbol, "Инструмент", 150)]
        Symbol = 2012,
        [ToolbarAction(AdSubMenus.asmLeft, ToolBarAction.SymbolObject, "Выбор Актива", "Актив", null, null, null, null, null, null, ControlType.SymbolObject, "Актив", 40)]
        SymbolObject = 1020121,
        [ToolbarAction(AdSubMenus.asmLeft, ToolBarAction.SymbolMarket, "Выбор Рынка", "Рынок", null, null, null, null, null, null, ControlType.SymbolMarket, "Рынок", 40)]
        SymbolMarket = 1020122,
        [ToolbarAction(AdSubMenus.asmUnused, ToolBarAction.ComboBoxMTS, "", 150, "", null, 150)]
        ComboBoxMTS = 2013,
        [ToolbarAction(AdSubMenus.asmRight, ToolBarAction.EnableTrade, "Торговля", "Торговля", "Dollar", "Dollar", "DollarPressed", "DollarPressed", "Торговля", null, ControlType.Check, "Торговля", 20, true, true)]
        EnableTrade = 2014,
        [ToolbarAction(AdSubMenus.asmRight, ToolBarAction.WeightedAverage, "Средневзвес", "Средневзвес", "WA", "WA", "WAPressed", "WAPressed", "Средневзвес", null, ControlType.Check, "Средневзвес", 20, true, true)]
        WeightedAverage = 2015,
        [ToolbarAction(AdSubMenus.asmRight, ToolBarAction.BestFitColumnsRight, "Подбор ширины колонок", "Подбор ширины колонок", "BestFitColumns", "BestFitColumns", "BestFitColumns", "BestFitColumns", null, "BestFitColumns", ControlType.Button, "Подбор ширины колонок", 20)]
        BestFitColumnsRight = 2016,

        /// <summary>
        /// SymbolForChart (2017) mirrors the Symbol trio with its own ControlType values. Its
        /// companions 1020171 and 1020172 contain 2017 in the same way.
        /// </summary>
        [ToolbarAction(AdSubMenus.asmLeft, ToolBarAction.SymbolForChart, "Выбор Инструмента", "Инструмент", null, null, null, null, null, null, ControlType.SymbolForChart, "Инструмент", 150)]
        SymbolForChart = 2017,
        [ToolbarAction(AdSubMenus.asmLeft, ToolBarAction.SymbolObjectForChart, "Выбор Актива", "Актив", null, null, null, null, null, null, ControlType.SymbolObjectForChart, "Актив", 40)]
        SymbolObjectForChart = 1020171,
        [ToolbarAction(AdSubMenus.asmLeft, ToolBarAction.SymbolMarketForChart, "Выбор Рынка", "Рынок", null, null, null, null, null, null, ControlType.SymbolMarketForChart, "Рынок", 40)]
        SymbolMarketForChart = 1020172,
        /// <summary>
        /// TimeframeAndSymbolDelimiter is 2018 with ControlType.Delimiter and empty texts.
        /// TextSearch jumps to 2022, so 2019–2021 have no member.
        /// </summary>
        [ToolbarAction(AdSubMenus.asmLeft, ToolBarAction.TimeframeAndSymbolDelimiter, "", "", null, null, null, null, null, null, ControlType.Delimiter, "", 10)]
        TimeframeAndSymbolDelimiter = 2018,
        [ToolbarAction(AdSubMenus.asmLeft, ToolBarAction.TextSearch, "Поиск", "Поиск", null, null, null, null, null, null, ControlType.TextSearch, "", 150)]
        TextSearch = 2022,

        /// <summary>
        /// From ComboBoxMTSReport at 2023 to AddFilterCheck at 2032, every id is explicit and
        /// consecutive, so these members can be reordered without changing any value.
        /// </summary>
        [ToolbarAction(AdSubMenus.asmUnused, ToolBarAction.ComboBoxMTSReport, "Отчет", 150, "Отчет", null, 150)]
        ComboBoxMTSReport = 2023,
        [ToolbarAction(AdSubMenus.asmRight, ToolBarAction.MTSEquityChart, "График Капитала", "График Капитала", "ScriptEditorShowOnChart", "ScriptEditorShowOnChart", "ScriptEditorShowOnChart", "ScriptEditorShowOnChart", "График Капитала", "ScriptEditorShowOnChart", ControlType.Button, "График Капитала", 30)]
        MTSEquityChart = 2024,
        [ToolbarAction(AdSubMenus.asmRight, ToolBarAction.MTSSignalsChart, "График Сигналов", "График Сигналов", "MtsSignalsChart", "MtsSignalsChart", "MtsSignalsChart", "MtsSignalsChart", "График Сигналов", "MtsSignalsChart", ControlType.Button, "График Сигналов", 30)]
        MTSSignalsChart = 2025,

        /// <summary>
        /// CollapseRightPanel (2026) and ExpandRightPanel (2027) share the same seventh and eighth
        /// arguments. They differ in their image-like arguments and their final text.
        /// </summary>
        [ToolbarAction(AdSubMenus.asmRight, ToolBarAction.CollapseRightPanel, "Свернуть", "Свернуть", "CollapseRightPanel", "CollapseRightPanel", "CenterButtonFocused", "CenterButtonPressed", "Центровать", "CollapseRightPanel", ControlType.Button, "Свернуть", 20)]
        CollapseRightPanel = 2026,
        [ToolbarAction(AdSubMenus.asmRight, ToolBarAction.ExpandRightPanel, "Свернуть", "Свернуть", "ExpandRightPanel", "ExpandRightPanel", "CenterButtonFocused", "CenterButtonPressed", "Центровать", "ExpandRightPanel", ControlType.Button, "Развернуть", 20)]
        ExpandRightPanel = 2027,
        [ToolbarAction(AdSubMenus.asmRight, ToolBarAction.SumOnOff, "Агрегация", "Агрегация", "SumIcon", "SumIcon", "SumIcon", "SumIcon", null, "SumIcon", ControlType.Check, "Агрегация", 20)]
        SumOnOff = 2028,
        /// <summary>
        /// MTSSave passes the same strings as DlgIndicatorsSave but belongs to asmRight and ends in
        /// 30 instead of 20.
        /// </summary>
        [ToolbarAction(AdSubMenus.asmRight, ToolBarAction.MTSSave, "Сохранить", "Сохранить", "ScriptEditorSave", "ScriptEditorSave", "ScriptEditorSave", "ScriptEditorSave", "Сохранить", "ScriptEditorSave", ControlType.Button, "Сохранить", 30)]
        MTSSave = 2029,
        /// <summary>
        /// MTSLoad's attribute names ToolBarAction.MTSLoad as its action, so when the catalogue is
        /// read by that action MTSLoad reports the id 2030.
        /// </summary>
        [ToolbarAction(AdSubMenus.asmRight, ToolBarAction.MTSLoad, "Открыть", "Открыть", "ScriptEditorLoad", "ScriptEditorLoad", "ScriptEditorLoad", "ScriptEditorLoad", "Открыть", "ScriptEditorLoad", ControlType.Button, "Открыть", 30)]
        MTSLoad = 2030,
        /// <summary>
        /// HideFormCaption is 2031 and, like BestFitColumns, passes null as its ninth argument.
        /// </summary>
        [ToolbarAction(AdSubMenus.asmRight, ToolBarAction.HideFormCaption, "Скрыть", "Скрыть", "ArrowDown20x20", "ArrowDown20x20", "ArrowDown20x20", "ArrowDown20x20", null, "ArrowDown20x20", ControlType.Button, "Скрыть", 20)]
        HideFormCaption = 2031,
        [ToolbarAction(AdSubMenus.asmRight, ToolBarAction.AddFilterCheck, "Фильтр", "Фильтр", "GroupIcon", "FilterIcon", "FilterIcon", "FilterIcon", null, "GroupIcon", ControlType.Check, "Фильтр", 20)]
        AddFilterCheck = 2032,

        /// <summary>
        /// Trend (3001) and Level (3002) are drawing tools numbered just above ChartMenuTimeframes'
        /// 3000, not in the 1110–1121 drawing run. Both are asmUnused.
        /// </summary>
        [ToolbarAction(AdSubMenus.asmUnused, ToolBarAction.Trend, "Тренд", "Тренд", "BtnDrawTrend", "TrendFormCaptionButton", "TrendFormCaptionButton", "TrendFormCaptionButton", "Тренд", null, ControlType.Check, null, 20)]
        Trend = 3001,
        [ToolbarAction(AdSubMenus.asmUnused, ToolBarAction.Level, "Уровень", "Уровень", "BtnDrawLevel", "LevelFormCaptionButton", "LevelFormCaptionButton", "LevelFormCaptionButton", "Уровень", null, ControlType.Check, null, 20)]
        Level = 3002,
        [ToolbarAction(AdSubMenus.asmUnused, ToolBarAction.ChartInfo, "Курсор", "Курсор", "CursorTarget", "CursorTarget", "CursorTarget", "CursorTarget", "Курсор", "CursorTarget", ControlType.Button, "Курсор", 20, true, true)]
        ChartInfo = 3003,
        /// <summary>
        /// ChartNew (3004) is the only member using ControlType.DropDownButton. The next explicit
        /// value, 3006, leaves 3005 without a member.
        /// </summary>
        [ToolbarAction(AdSubMenus.asmUnused, ToolBarAction.ChartNew, "Новый график", "Новый график", "ChartNew", "ChartNew", "ChartNew", "ChartNew", "Новый график", "ChartNew", ControlType.DropDownButton, "Отображение", 60)]
        ChartNew = 3004,
        /// <summary>
        /// KillAllOrders, KillAllSell and KillAllBuy take 3006–3008 and share "BtnTA" as their
        /// third argument, differing in the fourth to sixth.
        /// </summary>
        [ToolbarAction(AdSubMenus.asmUnused, ToolBarAction.KillAllOrders, "Снять все заявки", "Снять все заявки", "BtnTA", "KillAll", "KillAll", "KillAll", "Снять все заявки", null, ControlType.Button, null, 60)]
        KillAllOrders = 3006,
        [ToolbarAction(AdSubMenus.asmUnused, ToolBarAction.KillAllSell, "Снять все продажи", "Снять все продажи", "BtnTA", "KillSell", "KillSell", "KillSell", "Снять все продажи", null, ControlType.Button, null, 60)]
        KillAllSell = 3007,
        [ToolbarAction(AdSubMenus.asmUnused, ToolBarAction.KillAllBuy, "Снять все покупки", "Снять все покупки", "BtnTA", "KillBuy", "KillBuy", "KillBuy", "Снять все покупки", null, ControlType.Button, null, 60)]
        KillAllBuy = 3008,
        /// <summary>
        /// CursorDefault is 3011, so CursorTarget becomes 3012 and CursorTargetWithInfo 3013.
        /// Update's explicit 3014 is the next integer, so another cursor member inserted here would
        /// share Update's id.
        /// </summary>
        [ToolbarAction(AdSubMenus.asmUnused, ToolBarAction.CursorDefault, "Курсор по умолчанию", "Курсор по умолчанию", "CursorDefault", "CursorDefault", "CursorDefault", "CursorDefault", "Курсор по умолчанию", "CursorDefault", ControlType.Button, "Курсор по умолчанию", 20)]
        CursorDefault = 3011,
        [ToolbarAction(AdSubMenus.asmUnused, ToolBarAction.CursorTarget, "Перекрестие", "Перекрестие", "CursorTarget", "CursorTarget", "CursorTarget", "CursorTarget", "Перекрестие", "CursorTarget", ControlType.Button, "Перекрестие", 20)]
        CursorTarget,
        [ToolbarAction(AdSubMenus.asmUnused, ToolBarAction.CursorTargetWithInfo, "Информационное окно", "Информационное окно", "CursorTargetWithInfo", "CursorTargetWithInfo", "CursorTargetWithInfo", "CursorTargetWithInfo", "Информационное окно", "CursorTargetWithInfo", ControlType.Button, "Информационное окно", 20)]
        CursorTargetWithInfo,
        [ToolbarAction(AdSubMenus.asmRight, ToolBarAction.Update, "Обновить", "Обновить", "AvailableUpdates", "AvailableUpdates", "AvailableUpdates", "AvailableUpdates", "Обновить", null, ControlType.Button, "Обновить", 20)]
        Update = 3014,
        /// <summary>
        /// CheckIt at 3015 is the highest id in the 3000 block.
        /// </summary>
        [ToolbarAction(AdSubMenus.asmRight, ToolBarAction.CheckIt, "Сверить позиции", "Сверить позиции", "CheckList", "CheckList", "CheckList", "CheckList", "Сверить", null, ControlType.Button, "Сверить позиции", 20)]
        CheckIt = 3015,

        /// <summary>
        /// Indicators is the base, 10000, and most indicator ids are written as Indicators + n.
        /// Indicators itself is an asmUnused button, while the members below use asmIndicators.
        /// </summary>
        [ToolbarAction(AdSubMenus.asmUnused, ToolBarAction.Indicators, "Индикаторы", "Индикаторы", "IndicatorsBtn", "IndicatorsBtn", "IndicatorsBtn", "IndicatorsBtn", "Индикаторы", null, ControlType.Button, "Индикаторы", 20)]
        Indicators = 10000,
        [ToolbarAction(AdSubMenus.asmIndicators, ToolBarAction.IndSMA, "Moving Average Simple", "SMA", "SMA", null, 50)]
        IndSMA = Indicators + 1,
        [ToolbarAction(AdSubMenus.asmIndicators, ToolBarAction.IndEMA, "Moving Average Exponential", "EMA", "EMA", null, 50)]
        IndEMA = Indicators + 2,
        /// <summary>
        /// IndMACD and IndBB have no explicit value, so they follow IndEMA as 10003 and 10004.
        /// </summary>
        [ToolbarAction(AdSubMenus.asmIndicators, ToolBarAction.IndMACD, "MACD", "MACD", "MACD", null, 50)]
        IndMACD,
        [ToolbarAction(AdSubMenus.asmIndicators, ToolBarAction.IndBB, "Bollinger bands", "BB", "BB", null, 50)]
        IndBB,
        /// <summary>
        /// IndParabolicSAR is placed out of numeric order at Indicators + 24 = 10024.
        /// </summary>
        [ToolbarAction(AdSubMenus.asmIndicators, ToolBarAction.IndParabolicSAR, "Parabolic SAR", "PSAR", "PSAR", null, 50)]
        IndParabolicSAR = Indicators + 24,
        /// <summary>
        /// IndStoch's explicit + 5 is needed because of the jump above. Without it, IndStoch would
        /// become 10025 and the implicit run after it would shift by 20: IndRSI 10026 …
        /// IndEnvelopes 10030, which equals IndComposite.
        /// </summary>
        [ToolbarAction(AdSubMenus.asmIndicators, ToolBarAction.IndStoch, "Stochastic Oscillator", "SO", "SO", null, 50)]
        IndStoch = Indicators + 5,
        /// <summary>
        /// From here the run is implicit: IndRSI 10006, IndVolume 10007, IndMFI 10008,
        /// IndOpenInterest 10009, IndEnvelopes 10010, IndCCI 10011, continuing to IndBidAskVolume
        /// at 10017.
        /// </summary>
        [ToolbarAction(AdSubMenus.asmIndicators, ToolBarAction.IndRSI, "RSI", "RSI", "RSI", null, 50)]
        IndRSI,
        [ToolbarAction(AdSubMenus.asmIndicators, ToolBarAction.IndVolume, "Volume", "Vo", "Vo", null, 50)]
        IndVolume,
        [ToolbarAction(AdSubMenus.asmIndicators, ToolBarAction.IndMFI, "MFI", "MFI", "MFI", null, 50)]
        IndMFI,
        [ToolbarAction(AdSubMenus.asmIndicators, ToolBarAction.IndOpenInterest, "Open Interest", "OI", "OI", null, 50)]
        IndOpenInterest,
        [ToolbarAction(AdSubMenus.asmIndicators, ToolBarAction.IndEnvelopes, "ENVELOPES", "En", "En", null, 50)]
        IndEnvelopes,
        [ToolbarAction(AdSubMenus.asmIndicators, ToolBarAction.IndCCI, "CCI", "CCI", "CCI", null, 50)]
        IndCCI,
        [ToolbarAction(AdSubMenus.asmIndicators, ToolBarAction.IndAwesomeOscillator, "Awesome Oscillator", "AO", "AO", null, 50)]
        IndAwesomeOscillator,
        [ToolbarAction(AdSubMenus.asmIndicators, ToolBarAction.IndADX, "ADX", "ADX", "ADX", null, 50)]
        IndADX,
        [ToolbarAction(AdSubMenus.asmIndicators, ToolBarAction.IndMomentum, "MOMENTUM", "Mo", "Mo", null, 50)]
        IndMomentum,
        [ToolbarAction(AdSubMenus.asmIndicators, ToolBarAction.IndATR, "ATR", "ATR", "ATR", null, 50)]
        IndATR,
        [ToolbarAction(AdSubMenus.asmIndicators, ToolBarAction.IndROC, "ROC", "ROC", "ROC", null, 50)]
        IndROC,
        /// <summary>
        /// IndBidAskVolume is 10017 and ends the implicit run. 10018 has no member, and the next
        /// filled values are the FI ids at 10019–10021.
        /// </summary>
        [ToolbarAction(AdSubMenus.asmIndicators, ToolBarAction.IndBidAskVolume, "bid/ask Volume", "baV", "baV", null, 50)]
        IndBidAskVolume,
        /// <summary>
        /// IndComposite is Indicators + 30 = 10030. IndSignals (10035), IndOpeartions (10036),
        /// IndDrawDown (10037) and IndProfitLoss (10038) follow, leaving 10031–10034 empty.
        /// </summary>
        [ToolbarAction(AdSubMenus.asmIndicators, ToolBarAction.IndComposite, "Composite", "Com", "Com", null, 50)]
        IndComposite = Indicators + 30,
        /// <summary>
        /// IndFromUserScript is 10022 and IndVolumeProfile 10023. They sit between the FI ids and
        /// IndParabolicSAR's 10024, so the 10019–10024 span is fully occupied.
        /// </summary>
        [ToolbarAction(AdSubMenus.asmIndicators, ToolBarAction.IndFromUserScript, "Пользовательские", "USI", "USI", null, 50)]
        IndFromUserScript = Indicators + 22,
        [ToolbarAction(AdSubMenus.asmIndicators, ToolBarAction.IndVolumeProfile, "Volume Profile", "V.P.", "V.P.", null, 50)]
        IndVolumeProfile = Indicators + 23,
        [ToolbarAction(AdSubMenus.asmIndicators, ToolBarAction.IndOpeartions, "Сделки", "Сделки", "Сделки", null, 50)]
        IndOpeartions = Indicators + 36,
        /// <summary>
        /// IndWMA, IndStrategyLevel and IndStrategyRay form a separate band at 10100–10102. This
        /// keeps them clear of the Indicators + n ids, all of which are below 10040.
        /// </summary>
        [ToolbarAction(AdSubMenus.asmIndicators, ToolBarAction.IndWMA, "Moving Average Weighted", "WMA", "WMA", null, 50)]
        IndWMA = 10100,
        [ToolbarAction(AdSubMenus.asmIndicators, ToolBarAction.IndStrategyLevel, "Strategy Level", "StrategyLevel", "StrategyLevel", null, 50)]
        IndStrategyLevel = 10101,
        [ToolbarAction(AdSubMenus.asmIndicators, ToolBarAction.IndStrategyRay, "Strategy Ray", "StrategyRay", "StrategyRay", null, 50)]
        IndStrategyRay = 10102,
        /// <summary>
        /// IndFiBidAsk, IndFiNumBidNumAsk and IndFiSumBidSumAsk take 10019, 10020 and 10021 but
        /// carry no attribute, so they get no toolbar entry data.
        /// </summary>
        IndFiBidAsk = Indicators + 19,
        IndFiNumBidNumAsk = Indicators + 20,
        IndFiSumBidSumAsk = Indicators + 21,
        [ToolbarAction(AdSubMenus.asmIndicators, ToolBarAction.IndSignals, "Сигналы", "Signals", "Signals", null, 50)]
        IndSignals = Indicators + 35,
        [ToolbarAction(AdSubMenus.asmIndicators, ToolBarAction.IndDrawDown, "DrawDown", "DrawDown", "DrawDown", null, 50)]
        IndDrawDown = Indicators + 37,
        [ToolbarAction(AdSubMenus.asmIndicators, ToolBarAction.IndProfitLoss, "ProfitLoss", "ProfitLoss", "ProfitLoss", null, 50)]
        IndProfitLoss = Indicators + 38,

        /// <summary>
        /// Each MPV timeframe is 100000 plus its minute count, so subtracting 100000 gives the
        /// plain minute id. For example, Chart15minMPV is 100015, and 100015 − 100000 = 15 =
        /// Chart15min. Unlike the plain list, the MPV set has no 6- or 12-minute member.
        /// </summary>
        [ToolbarAction(AdSubMenus.asmTimeFramesMPV, ToolBarAction.Chart1minMPV, "1 минута", "M1", 20)]
        Chart1minMPV = 100001,
        [ToolbarAction(AdSubMenus.asmTimeFramesMPV, ToolBarAction.Chart2minMPV, "2 минуты", "M2", 20)]
        Chart2minMPV = 100002,
        [ToolbarAction(AdSubMenus.asmTimeFramesMPV, ToolBarAction.Chart3minMPV, "3 минуты", "M3", 20)]
        Chart3minMPV = 100003,
        [ToolbarAction(AdSubMenus.asmTimeFramesMPV, ToolBarAction.Chart4minMPV, "4 минуты", "M4", 20)]
        Chart4minMPV = 100004,
        [ToolbarAction(AdSubMenus.asmTimeFramesMPV, ToolBarAction.Chart5minMPV, "5 минут", "M5", 20)]
        Chart5minMPV = 100005,
        [ToolbarAction(AdSubMenus.asmTimeFramesMPV, ToolBarAction.Chart10minMPV, "10 минут", "M10", 20)]
        Chart10minMPV = 100010,
        [ToolbarAction(AdSubMenus.asmTimeFramesMPV, ToolBarAction.Chart15minMPV, "15 минут", "M15", 20)]
        Chart15minMPV = 100015,
        [ToolbarAction(AdSubMenus.asmTimeFramesMPV, ToolBarAction.Chart20minMPV, "20 минут", "M20", 20)]
        Chart20minMPV = 100020,
        /// <summary>
        /// Chart30minMPV at 100030 is the largest MPV timeframe. The date pickers that follow take
        /// the next two integers.
        /// </summary>
        [ToolbarAction(AdSubMenus.asmTimeFramesMPV, ToolBarAction.Chart30minMPV, "30 минут", "M30", 20)]
        Chart30minMPV = 100030,

        /// <summary>
        /// ChartDateFrom and ChartDateTo use ControlType.DatePicker. Subtracting 100000 from their
        /// ids gives 31 and 32, which match no minute timeframe.
        /// </summary>
        [ToolbarAction(AdSubMenus.asmLeft, ToolBarAction.ChartDateFrom, "Дата от", "от", null, null, null, null, null, null, ControlType.DatePicker, "Дата от", 150)]
        ChartDateFrom = 100031,
        [ToolbarAction(AdSubMenus.asmLeft, ToolBarAction.ChartDateTo, "Дата до", "до", null, null, null, null, null, null, ControlType.DatePicker, "Дата до", 150)]
        ChartDateTo = 100032,

        /// <summary>
        /// ToolBar (1010000) and Undefined (200000) have no attribute and are not part of any
        /// numbered run.
        /// </summary>
        ToolBar = 1010000,
        /// <summary>
        /// Undefined is 200000, separate from None's 0, so the two values compare unequal.
        /// </summary>
        Undefined = 200000
    };
}
