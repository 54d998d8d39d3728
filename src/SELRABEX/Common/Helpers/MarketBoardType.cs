namespace SELRABEX.Common.Helpers
{
    /// <summary>
    /// Trading board codes. They are plain int, but every value is 301 or below, and some code
    /// ranges are sparse, so a value cannot be assumed to exist for every number.
    /// </summary>
    public enum MarketBoardType
    {
        None = 0,

        MICI = 11,
        MICC = 12,

        /// <summary>
        /// 13, 15 to 27, 32, 33, 35 to 46 and 49 to 50 are unused.
        /// </summary>
        EQxx = 14, // EQxx-Основной режим торгов акциями и ДР Т+ расчеты в руб на ФБ ММВБ

        FBCB = 28,
        FBFX = 29,

        PAUS = 30,
        PSAU = 31,
        PSxx = 34,

        RPxx = 47,

        /// <summary>
        /// RPFG (48) and RPNG (51) are the opening phase and the main trading of the same mode, and
        /// their codes are not adjacent.
        /// </summary>
        RPFG = 48, // RPFG-Торги коммерческими облигациями и Еврооблигациями в режиме РПС на ФБ ММВБ. Фаза открытия
        RPNG = 51, // RPNG-Торги коммерческими облигациями и Еврооблигациями в режиме РПС на ФБ ММВБ. Торги

        /// <summary>
        /// SMAL-Торги мелкими лотами
        /// </summary>
        SMAL = 52,

        /// <summary>
        /// RTSY-Торги отдельными сделками выпусками с дискретными ставками купона ОФЗ на ФБ ММВБ
        /// </summary>
        RTSY = 54,

        RTIN = 55, // RTIN-Торги продленной сессии перевода индустрии с AM системой на GTS
        RTFU = 56, // RTFU-Торги акциями и ДР Т+ расчеты в руб на Фондовой бирже ММВБ
        RTOP = 57, // RTOP-Торги государственными облигациями Т+ расчеты в рублях на ФБ ММВБ
        RTOM = 58, // RTOM-Торги долговыми обязательствами Банка России Т+ расчеты в руб

        /// <summary>
        /// RTS4-Эмиссии ОФЗ с дискретной ставкой купона
        /// </summary>
        RTS4 = 60,

        /// <summary>
        /// RTS3-Эмиссии ОФЗ с нулевым купоном
        /// </summary>
        RTS3 = 61,

        /// <summary>
        /// RTS2-Серии государственных облигаций с постоянным доходом
        /// </summary>
        RTS2 = 62,

        /// <summary>
        /// RTS1-Серии государственных облигаций с переменным доходом
        /// </summary>
        RTS1 = 63,

        /// <summary>
        /// RTS0-Траншевые облигации с индексированной ставкой
        /// </summary>
        RTS0 = 64,

        /// <summary>
        /// RTS5-Траншевые облигации с плавающей ставкой
        /// </summary>
        RTS5 = 65,
        /// <summary>
        /// 66 is skipped; the summary style alternates with trailing comments here, and both
        /// describe one member each.
        /// </summary>
        RTGP = 67, // RTGP-Торги гособлигациями в режиме РПС на ФБ ММВБ
        /// <summary>
        /// RTCL-Однодневный режим торгов на ФБ ММВБ для репо с ЦК
        /// </summary>
        RTCL = 68,

        /// <summary>
        /// OTCU-Режим торгов НБ для акций и ДР Т+ расчеты в руб
        /// </summary>
        OTCU = 69,

        /// <summary>
        /// OTCR-Режим торгов НБ для облигаций и ДР Т+ расчеты в руб
        /// </summary>
        OTCR = 70,

        /// <summary>
        /// MISR-Неторгуемые (дефолтные) и удаленные выпуски долговыx инструментов (облигаций, еврооблигаций, гособязательств) на ММВБ
        /// </summary>
        MISR = 71,

        /// <summary>
        /// ABEQ-Продленная сессия для слитного рынка на бирже ММВБ (с 19:05 по 10:00)
        /// </summary>
        ABEQ = 72,

        /// <summary>
        /// RTR1-Репо под ЦК на эмиссии ОФЗ с дискретным купоном
        /// </summary>
        RTR1 = 78,

        /// <summary>
        /// RTST-Торги стабилизационным репо на ФБ ММВБ
        /// </summary>
        RTST = 79,

        /// <summary>
        /// DEPO-Торги депозитами на ДРБ ММВБ
        /// </summary>
        DEPO = 80,

        /// <summary>
        /// MONY-Торги расчетными кодами на ДРБ ММВБ
        /// </summary>
        MONY = 81,

        /// <summary>
        /// TRTS and TRFU carry the same description but are separate codes, 82 and 83.
        /// </summary>
        TRTS = 82, // TRTS-Торговая система Т+ - Акции и депозитарные расписки
        TRFU = 83, // TRFU-Торговая система Т+ - Акции и депозитарные расписки
        TROM = 84, // TROM-Торговая система Т+ - Долговые обязательства Банка России в режиме репо
        TRR1 = 85, // TRR1-Торговая система Т+ - Репо под ЦК ОФЗ ПД
        TRS4 = 86, // TRS4-Торговая система Т+ - ОФЗ-ПД в режиме адресных заявок (прямое, обратное репо,выкуп)
        TRS1 = 87, // TRS1-Торговая система Т+ - Серии государственных облигаций с переменным доходом
        TRS0 = 88, // TRS0-Торговая система Т+ - Траншевые облигации с индексированной ставкой

        /// <summary>
        /// TEQBR-Т+ Акции и депозитарные расписки - основной режим
        /// </summary>
        TEQBR = 90,
        /// <summary>
        /// EQDP-Акции иностранных эмитентов - биржевые депозитарные расписки
        /// </summary>
        EQDP = 91,
        TQxx = 92, // TQxx-Режим торгов иностранной валютой и металлами на ФБ ММВБ
        PTxx = 93, // PTxx-Идентификатор сессии для доски, торгуемой с применением сводного/системного механизма

        AUCT = 94, // AUCT-Биржевой аукцион (акции и ДР)
        AUBB = 95, // AUBB-Биржевой аукцион (облигации)
        EQRP = 96, // EQRP-Основной режим торгов акциями в режиме публичной оферты (РПУО) на ФБ ММВБ
        PSRP = 97, // PSRP-Сессия торгов в режиме РПУО
        PSBB = 98, // PSBB-Сессия торгов в режиме аукциона (РПУО)

        RUSR = 99, // RUSR-Portfolio Trading

        /// <summary>
        /// RTDV-Режим торгов производными финансовыми инструментами на СПБ
        /// </summary>
        RTDV = 100,
        
        /// <summary>
        /// CETS-Единая торговая сессия рестартовая
        /// </summary>
        CETS = 101,

        /// <summary>
        /// CNGD-Торги валютными фьючерсами на переходный период
        /// </summary>
        CNGD = 102,

        /// <summary>
        /// AETS-Команда на вечерний клиринг
        /// </summary>
        AETS = 103,

        /// <summary>
        /// 104 to 106 and the EUCL boards carry descriptions in mixed languages; the codes are what
        /// matter.
        /// </summary>
        UTUS = 104, // UTUS-Produktive Boerse USD-Exchange eingeschwungen
        CNUS = 105, // CNUS-Produktive Boerse USD-Exchange industry
        AEUS = 106, // AEUS-Produktive Boerse USD-Exchange Close
        /// <summary>
        /// Test and training boards (TMICI, TEQxx, the UAT boards) have their own codes, so filters
        /// on production boards must exclude them by value.
        /// </summary>
        TMICI = 107, // TMICI-Тестовый режим торговли фьючерсами INTRADAY
        SMICI = 108, // SMICI-Режим торговли фьючерсами INTRADAY
        TEQxx = 109, // TEQxx-Тестовый режим торговли Т+ Акциями и ДР
        TEQBRUAT = 110, // TEQBRUAT-Режим обучения  T+ Акции и депозитарные расписки - основной режим
        TMICIUAT = 111, // TMICIUAT-Режим обучения INTRADAY
        TEQxxUAT = 112, // TEQxxUAT-Режим обучения  T+ Акции и ДР

        /// <summary>
        /// CETS_TOD-Торговая сессия рестарт TOD
        /// </summary>
        CETS_TOD = 113,

        /// <summary>
        /// CETS_TOM-Торговая сессия рестарт TOM
        /// </summary>
        CETS_TOM = 114,

        /// <summary>
        /// SPxx-Торги ПФИ Срочного рынка на СПБ
        /// </summary>
        SPxx = 115,

        /// <summary>
        /// CETS_TOD_TEST-Торговая сессия рестарт TOD на время тестирования
        /// </summary>
        CETS_TOD_TEST = 116,

        /// <summary>
        /// CETS_TOM_TEST-Торговая сессия рестарт TOM на время тестирования
        /// </summary>
        CETS_TOM_TEST = 117,

        EUCLE = 118, // EUCLE-Euroclear Eurobonds Instant PVP eingeschwungen

        /// <summary>
        /// SPFPA-FORTS PARAMs - firm confirmation
        /// </summary>
        SPFPA = 119,

        EQeur = 120, // EQeur-Акции в EURO. Тестовый
        EQgbp = 121, // EQgbp-Акции в GBP. Тестовый
        EQRD = 122, // EQRD-Безадресный режим «битых» лотов
        EQRE = 123, // EQRE-Адресный режим «битых» лотов
        /// <summary>
        /// 124 is skipped between EQRE (123) and EQusd (125), and 132 between PSRE and PSusd.
        /// </summary>
        EQusd = 125, // EQusd-Режим торгов Т+ акциями в долларах США на ФБ ММВБ
        EQWP = 126, // EQWP-Выкуп акций Сургутнефтегаза по старой схеме

        PScny = 127, // PScny-Режим торгов юанях
        PSeur = 128, // PSeur-Режим торгов еврооблигациями в евро на ФБ ММВБ
        PSgbp = 129, // PSgbp-Режим торгов валютными облигациями в фунтах стерлингов на ФБ ММВБ
        PSRD = 130, // PSRD-Режим торгов отдельными сделками
        PSRE = 131, // PSRE-Безадресный режим торгов в секции крупных пакетов
        PSusd = 133, // PSusd-Режим торгов валютными облигациями в долларах США на ФБ ММВБ
        PTusd = 134, // PTusd-Режим торгов еврооблигациями в долларах США на ФБ ММВБ

        RPeur = 135, // RPeur-Торги в режиме РПС еврооблигациями в евро на Фондовой бирже ММВБ
        RPgbp = 136, // RPgbp-Торги в режиме РПС еврооблигациями в фунтах стерлингов на Фондовой бирже ММВБ
        RPusd = 137, // RPusd-Торги в режиме РПС еврооблигациями в долларах США на Фондовой бирже ММВБ
        TQDB = 138, // TQDB-Торги на Московской фондовой бирже
        TQusd = 139, // TQusd-Торги на "ММВБ-технологии" валютными облигациями в долларах США
        FBCE = 140, // FBCE-Защищенный специальный счет для расчетов по облигациям на СПВБ
        FBCU = 141, // FBCU-Защищенный специальный счет для расчетов по облигациям на СПВБ
        PACY = 142, // PACY-Выпуск, поставляемый против оплаты, ТОЛЬКО в юанях
        PAEU = 143, // PAEU-Выпуск, поставляемый против оплаты, ТОЛЬКО в EUR
        PAGB = 144, // PAGB-Выпуск, поставляемый против оплаты, ТОЛЬКО в GBP
        SPOB = 145, // SPOB-Торги опционами Срочного рынка на СПБ

        /// <summary>
        /// RFND, RFNU and RFNE have no description in this file.
        /// </summary>
        RFND = 146,
        RFNU = 147,
        RFNE = 148,

        /// <summary>
        /// EQcny-Торги акциями в юань
        /// </summary>
        EQcny = 149,

        /// <summary>
        /// TQXXT1 is 150 and has no description.
        /// </summary>
        TQXXT1 = 150,
        
        /// <summary>
        /// SPFCA-FORTS PARAMs (cancel order) - not special risk parameters
        /// </summary>
        SPFCA = 151,
        
        /// <summary>
        /// SPFAR-FORTS PARAMs - special risk parameters
        /// </summary>
        SPFAR = 152,

        EUCLU = 153, // EUCLU-Euroclear USD Exchange eingeschwungen
        EUCLR = 154, // EUCLR-Euroclear RUB Exchange eingeschwungen

        /// <summary>
        /// SPFPSETFT0-Трансфер данных между СУР и торговой системой FORTS (общая часть параметров)
        /// </summary>
        SPFPSETFT0 = 155,

        /// <summary>
        /// SPFPSETFT1-Трансфер данных между СУР и торговой системой FORTS (особенна часть параметров: рисковые параметры)
        /// </summary>
        SPFPSETFT1 = 156,

        EUCLG = 157, // EUCLG-Euroclear RUB Exchange Intraday Instant PVP eingeschwungen
        EUCLF = 158, // EUCLF-Euroclear RUB Exchange Fixing eingeschwungen
        EUCLY = 159, // EUCLY-Euroclear Eurobonds Exchange cash OTC Integrator
        /// <summary>
        /// TRIN jumps to 255, leaving 160 to 254 unused.
        /// </summary>
        TRIN = 255, // TRIN-Профессиональный 24-часовой режим торгов иностранной валютой и металлами, расчеты Т+

        /// <summary>
        /// From 256 on the values no longer fit in a byte, so the board code cannot be narrowed to
        /// byte; 258 is skipped.
        /// </summary>
        SPFPST0 = 256, // SPFPST0-Подписка на получение ДАННЫХ (0) о торговых параметров FORTS
        SPFPST1 = 257, // SPFPST1-Подписка на получение РИСКОВЫХ ПАРАМЕТРОВ (1) FORTS
        SPFPST2 = 259, // SPFPST2-Подписка на получение ДАННЫХ КО (2) и номинальных стоимостей ФИ FORTS

        /// <summary>
        /// Test boards also sit at 300 and 301, apart from the main ranges.
        /// </summary>
        EQxxUAT = 300, // EQxxUAT-Тестовый режим торгов ЦБ (основной)
        TQusdUAT = 301, // TQusdUAT-Тестовый режим торгов в инвалюте на "Moscow Exchange Technology",
        /// <summary>
        /// No board yet: the first quote or aggregate sets it.
        /// </summary>
        KE_Neutral = None,
        NoBoard = None,
        // Names Core uses; codes past the ones above are not known here.
        Aira = 302,
        BRD = 303,
        BRI = 304,
        CH_FUND_A_FORTS = 305,
        CH_FUND_B_FORTS = 306,
        Common = 307,
        Currency = 308,
        DataFeed = 309,
        ESU = 310,
        FORTS = 311,
        Foreignshares = 312,
        FortsCneth = 313,
        FortsOptions = 314,
        IDX = 315,
        INV = 316,
        Indexes = 317,
        KSE = 318,
        MOGO = 319,
        MixCneth = 320,
        RCB = 321,
        RIN = 322,
        SEAQ_INT = 323,
        SEAQ_IOB = 324,
        SNP_mod = 325,
        SVOD = 326,
        SpbCneth = 327,
        SpbCommon = 328,
        Swop = 329,
        Undefinded = 330,
        Unknown = 331,
        // Name MTS uses.
        Repo = 332,
        // Names the order ticket (GUI) uses for "no board chosen".
        Undefined = None,
        Default = None,
        // Index boards the index picker (GUI.IndexSymbolListControl) lists: stock, commodity and economic indexes.
        FobooStocksIndexes = 333,
        FobooCommoditiesIndexes = 334,
        FobooEconomicIndexes = 335,
    }
}
