using System.ComponentModel;
using System.Xml.Serialization;
using SELRABEX.Common.Helpers;

namespace SELRABEX.Common.DataStructures
{
    /// <summary>
    /// Тип команды в поручении
    /// </summary>
    public enum CommandType : sbyte
    {
        /// <summary>
        /// Members after Unknown are numbered implicitly: NEW=1, MTS=2, ALG=3, SET=4, EDIT=5,
        /// CONF=6, KILL=7, KILLM=8, COM=9, IND=10, NewPhone=11 … KillMargincall=14. Inserting a
        /// member shifts every later value.
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// Новая заявка
        /// </summary>
        NEW,
        /// <summary>
        /// Замещение
        /// </summary>
        MTS,
        /// <summary>
        /// Алгоритмическая заявка
        /// </summary>
        ALG,
        SET,
        EDIT,
        CONF,
        /// <summary>
        /// Снять одиночную заявку
        /// </summary>
        KILL,
        /// <summary>
        /// Снять множественные заявки
        /// </summary>
        KILLM,
        COM,
        IND,
        NewPhone,
        KillPhone,
        NewMargincall,
        KillMargincall,
        // Names Core uses; the commands above under the names they use; codes past them are not known here.
        // TradeLimit, the SDK's trade-limit request, is the CheckMargin the terminal answers with the limit.
        AddEDocument = NEW,
        BackOfficeEnterOrder = 16,
        BackOfficeWithdrawOrder = 17,
        Cancel = KILL,
        CheckMargin = 19,
        Create = NEW,
        EditEDocument = EDIT,
        EnterOrder = NEW,
        EnterOrderCrossTrade = 23,
        ForeignEnterOrder = 24,
        ForeignWithdrawOrder = 25,
        KillEDocument = KILL,
        Place = NEW,
        ReEnterOrder = 28,
        TradeLimit = CheckMargin,
        WithdrawOrder = KILL,
        WithdrawOrderCrossTrade = 31,
    }

    public static class CommandTypeHelpers
    {
        /// <summary>
        /// Maps the phone and margin-call variants onto the plain NEW or KILL command. Every other
        /// command, including Unknown, is returned unchanged.
        /// </summary>
        public static CommandType AsBaseCommandType(this CommandType commandType)
        {
            switch (commandType)
            {
                case CommandType.NewPhone:
                case CommandType.NewMargincall:
                    return CommandType.NEW;
                case CommandType.KillPhone:
                case CommandType.KillMargincall:
                    return CommandType.KILL;
            }
            return commandType;
        }
    }

    public enum ExecutionType : sbyte
    {
        /// <summary>
        /// Implicit numbering gives ASIS=1, ASM=2, ASL=3.
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// Обычный алгоритм TWAP
        /// </summary>
        ASIS,
        /// <summary>
        /// TWAP алгоритм с “разбиванием” на сделки маркетного объ‐ ма или с шагом VALUEMARKET
        /// </summary>
        ASM,
        /// <summary>
        /// TWAP алгоритм с “разбиванием” на сделки лимитного объ‐ ма или с шагом VALUELIMIT
        /// </summary>
        ASL,
        // Names Core uses; codes past the ones above are not known here.
        Partially = 4,
    }

    /// <summary>
    /// Тип документа
    /// </summary>
    public enum DocumentType : sbyte
    {
        /// <summary>
        /// Values are implicit and run from TRD=1 to Transfer=12. Appending is the only change that
        /// keeps existing values.
        /// </summary>
        None = 0,
        /// <summary>
        /// документ сделки
        /// </summary>
        TRD,
        /// <summary>
        /// документ портфеля 
        /// </summary>
        EXP,
        /// <summary>
        /// реестр клиринговых сделок / репо
        /// </summary>
        REP,
        /// <summary>
        /// документ на ввод и вывод ЦБ с пояснением
        /// </summary>
        DEP,
        /// <summary>
        /// онлайн-выписка
        /// </summary>
        MON,
        /// <summary>
        /// уведомления от регистратора по корпоративным действиям
        /// </summary>
        URE,
        OCO,
        /// <summary>
        /// реестр hegym
        /// </summary>
        HEG,
        /// <summary>
        /// Сертификат
        /// </summary>
        Certificate,
        /// <summary>
        /// Документ поручения на сделку своп
        /// </summary>
        SWA,
        Withdrawal,
        Transfer,
        // Names Core uses; codes past the ones above are not known here.
        ClientOrder = TRD,
        ClientRepoDIOrder = 14,
        ClientRepoDIOrderMargin = 15,
        ClientRepoOrder = REP,
        Order = 17,
        // Name the order ticket (GUI) uses for its limit request.
        OrderClientPriceLimit = 18,
    }

    public enum Messages
    {
        #region NOT ERROR
        /// <summary>
        /// Codes are grouped into numeric bands by source. Inside a band, members without "=" take
        /// the previous value plus one.
        /// </summary>
        NoErrors = 0,
        #endregion

        /// <summary>
        /// Неожиданная ошибка, %s
        /// </summary>
        UnhandledException,
        /// <summary>
        /// Текст сообщения %s
        /// </summary>
        TextMessage,
        /// <summary>
        /// The explicit 3 matches the implicit sequence UnhandledException=1, TextMessage=2.
        /// </summary>
        ConnectionInfoIsEmpty = 3,

        #region OSL, DC
        /// <summary>
        /// These run 100..107, following the DictionaryType order plus 100.
        /// </summary>
        DictionaryKeyNotFound_Actives = 100,
        DictionaryKeyNotFound_Security,
        DictionaryKeyNotFound_TradePlace,
        DictionaryKeyNotFound_PortfolioMarket,
        DictionaryKeyNotFound_ExchangeContragent,
        DictionaryKeyNotFound_Emitent,
        DictionaryKeyNotFound_ActType,
        //Порядок DictionaryType + 100
        DictionaryKeyNotFound_Depositary,
        #endregion

        #region CFE
        /// <summary>
        /// Успешное установление соединения с трейдсервером
        /// </summary>
        ConnectionToServer_BackOffice = 200,
        /// <summary>
        /// Успешное установление соединения с трейдсервером
        /// </summary>
        ConnectionToServer_Trade,
        /// <summary>
        /// Успешное установление соединения с информсервером
        /// </summary>
        ConnectionToServer_Information,
        /// <summary>
        /// Успешное установление соединения с архивсервером
        /// </summary>
        ConnectionToServer_Archive,

        /// <summary>
        /// This band runs 500..509, through ConnectionCFE_NoResponseOnAuthorizedConnection.
        /// </summary>
        Connection_ConnectingToWeb = 500,
        ConnectionWeb_ErrorConnectingTo,
        ConnectionWeb_AuthSuccesseful,
        ConnectionWeb_AuthFailed,

        ConnectionCFE_Connecting,
        ConnectionCFE_ConncetionFailed,
        ConnectionCFE_Authorizing,
        ConnectionCFE_ConnectionLost,
        ConnectionCFE_NoResponse,
        ConnectionCFE_NoResponseOnAuthorizedConnection,
        #endregion

        #region Client
        /// <summary>
        /// Ошибка аутентификации
        /// </summary>
        FrontEndAuthenticationFailed = 10000,
        /// <summary>
        /// Успешная аутентификация Установление соединения прошло успешно. Дополнительное сообщение, свидетельствующее о том, что проверка пароля выполнена успешно.
        /// </summary>
        FrontEndAuthenticationSuccess,
        /// <summary>
        /// Отключение прошло успешно
        /// </summary>
        FrontEndDisconnectSuccess,
        /// <summary>
        /// Отключение по причине осуществления нового входа
        /// </summary>
        FrontEndDisconnectBecauseOfNewLogin,
        /// <summary>
        /// Система не поддерживает данную команду
        /// </summary>
        FrontEndDoNotSupportThisCommand,
        /// <summary>
        /// Некорректный формат пакета
        /// </summary>
        FrontEndWrongPacket,
        /// <summary>
        /// Нет доступных сервисов архива
        /// </summary>
        FrontEndNoArchiveServices,
        /// <summary>
        /// (OSL) (-Nxxx - последний использованный, xxx – старший разряд) 
        /// </summary>
        LoginLastExtNumValue,
        /// <summary>
        /// Неверный ключ разработчика
        /// </summary>
        FrontEndWrondDeveloperKey,
        /// <summary>
        /// превышен лимит сессии
        /// </summary>
        FrontEndSessionLimitsOverflow,
        /// <summary>
        /// превышен лимит конкретной команды
        /// </summary>
        FrontEndSessionCommandLimitsOverflow,
        /// <summary>
        /// превышена частота дисконнектов
        /// </summary>
        FrontEndDisconectFrequencyLimitsOverflow,
        /// <summary>
        /// Отключение по причине бездействия клиента
        /// </summary>
        FrontEndDisconnectBecauseOfClientInactivity,
        /// <summary>
        /// превышен лимит подписок ( отписок ) на данные информации
        /// </summary>
        FrontEndSubscribeLimitsOverflow,
        /// <summary>
        /// Ошибка аутентификации. Не указан acc в пакете CLogin
        /// </summary>
        FrontEndAuthenticationFailedNoExtNum, // Ошибка аутентификации. Не указан acc в пакете CLogin
        /// <summary>
        /// по заданному запросу CSubscribe ничего не найдено, отписка от поиска
        /// </summary>
        FrontEndSubscribeErrorNoIdFiFound, // по заданному запросу CSubscribe ничего не найдено, отписка от поиска
        /// <summary>
        /// отсутствует сервис аутентификации
        /// </summary>
        FrontEndNoAuthServices, // отсутствует сервис аутентификации
        /// <summary>
        /// некорректные входные параметры
        /// </summary>
        FrontEndBadCommandParameters, // некорректные входные параметры
        /// <summary>
        /// Отключение по причине истечения срока запрошенных данных
        /// </summary>
        FrontEndDisconnectBecauseOfExpirationOfRequestedData, // Отключение по причине истечения срока запрошенных данных 
        /// <summary>
        /// Отключение по причине переполнения очереди сообщений
        /// </summary>
        FrontEndDisconnectBecauseOfOutQueueOverflow, // Отключение по причине переполнения очереди сообщений
        /// <summary>
        /// Сервис триггерной системы доступен
        /// </summary>
        FrontEndTSAvailable, // сервис триггерной системы доступен
        /// <summary>
        /// Implicit client codes end at FrontEndTSAvailable=10020, so 10021 and 10022 are unused.
        /// The {0} placeholder is filled with the version by composite formatting.
        /// </summary>
        [Description("Неподдерживаемая версия протокола.\n Новая версия {0}.")]
        FrontEndNotSupportedProtocolVersion = 10023, //Неподдерживаемая версия протокола, У вас версия N. Текущая версия М, где N != М
        #endregion

        #region Sls
        /// <summary>
        /// Ответ сервиса лимитов
        /// </summary>
        LimitRequestFailed = 20000,
        /// <summary>
        /// отсутствуют подключенные сервисы лимитов
        /// </summary>
        LimitRequestRejected_NoConnectedLimitServices,
        #endregion

        #region Trades

        /// <summary>
        /// Переключение в ожидание принятия решения по заявке по истечение времени
        /// </summary>
        OrderRejected_TimedOut = 30000,
        /// <summary>
        /// обнаружено флудирование
        /// </summary>
        OrderRejected_FloodDetected,
        /// <summary>
        /// торговая сессия закончена/торги приостановлены
        /// </summary>
        OrderRejected_ExchangeBrake,
        /// <summary>
        /// прием заявок со словесным описанием запрещен.
        /// </summary>
        OrderRejected_InputerNotAvailable,

        /// <summary>
        /// Region markers bound the order-rejection codes. Implicit values run from
        /// OrderRejected=40001 to OrderRejected_QUIK=40038.
        /// </summary>
        OrderRejected_RegionBegin = 40000,
        /// <summary>
        /// Descriptions take the order number as {0}.
        /// </summary>
        [Description("Заявка #{0} отклонена. Обратитесь в службу поддержки.")]
        OrderRejected,
        /// <summary>
        /// нет прав доступа
        /// </summary>
        [Description("Заявка #{0} отклонена. Причина: Нет прав доступа.")]
        OrderRejected_NoAccessRights,
        /// <summary>
        /// подпись не разборчива
        /// </summary>
        [Description("Заявка #{0} отклонена. Причина: Подпись не разборчива.")]
        OrderRejected_BadOrderSign,
        /// <summary>
        /// В списке принятых нет такой заявки
        /// </summary>
        [Description("Заявка #{0} отклонена. Причина: В списке принятых нет такой заявки.")]
        OrderRejected_NoInOrdersAccepted,
        /// <summary>
        /// у заявок не совпадают поля,требующие повторения
        /// </summary>
        [Description("Заявка #{0} отклонена. Причина: У заявок не совпадают поля.")]
        OrderRejected_BaseOrderDoesnotEqual,
        /// <summary>
        /// тип заявки не поддерживается
        /// </summary>
        [Description("Заявка #{0} отклонена. Тип заявки не поддерживается.")]
        OrderRejected_OrderTypeNotSupported,
        /// <summary>
        /// неправильно заданы входящие параметры
        /// </summary>
        [Description("Заявка #{0} отклонена. Неправильно заданы входящие параметры.")]
        OrderRejected_BadInputFormat,
        /// <summary>
        /// В поручении указанны параметры исполнения заявки для одного клиента, в то время как ограничения задаются для другого клиента
        /// Всегда указаывается акк из поручения
        /// </summary>
        [Description("Заявка #{0} отклонена. Торговый аккаунт в поручении не соотвествует торговому разделу.")]
        OrderRejected_AccessDifferentAccount,
        /// <summary>
        /// Указанный номер внешней заявки не соответствует номеру внешней заявки начала сессии.
        /// </summary>
        OrderRejected_WrongClientOrderNumber,
        /// <summary>
        /// нехватка лимитов
        /// </summary>
        [Description("Заявка #{0} отклонена. Нехватка лимитов.")]
        OrderRejected_NotEnoughLimits,
        /// <summary>
        /// неверное время подписи
        /// </summary>
        [Description("Заявка #{0} отклонена. Причина: Неверное время подписи.")]
        OrderRejected_BadTimeOrderSign,
        /// <summary>
        /// некорректный формат пакета
        /// </summary>
        [Description("Заявка #{0} отклонена. Причина: Некорректный формат пакета.")]
        OrderRejected_BadpacketFormat,
        /// <summary>
        /// нет такой заявки на бирже
        /// </summary>
        [Description("Заявка #{0} отсутствует на бирже.")]
        OrderRejected_NoSuchDeletingOrder,
        /// <summary>
        /// составной тип торгового поручения не разрешён
        /// </summary>
        [Description("Заявка #{0} отклонена. Составной тип торгового поручения не разрешён.")]
        OrderRejected_BadOrderParams,

        /// <summary>
        /// Время исполнения raquo; раньше или равно системному времени Фронт-сервера
        /// </summary>
        [Description("Заявка #{0} отклонена. Время исполнения уже в прошлом")]
        OrderRejected_WithdrawTime,
        /// <summary>
        /// Время исполнения =< CURRENT_TIME + 1second
        /// </summary>
        [Description("Заявка #{0} отклонена. Время активации +1 сек уже в прошлом")]
        OrderRejected_ActivationTime,
        /// <summary>
        /// Вне границ коридора
        /// </summary>
        [Description("Заявка #{0} отклонена. Вне границ коридора.")]
        OrderRejected_PriceOutOfExchangeLimits,
        /// <summary>
        /// отсутствуют подключенные СУЗ
        /// </summary>
        [Description("Условная заявка #{0} отклонена. Нет подключённых СУЗ.")]
        OrderRejected_NoConnectedCOS,
        /// <summary>
        /// Торги приостановлены
        /// </summary>
        [Description("Заявка #{0} отклонена. Торги приостановлены.")]
        OrderRejected_TradeBreak,
        /// <summary>
        /// найдено более одной базовой заявки для заявки-спайдера
        /// </summary>
        [Description("Заявка #{0} отклонена. Множественные ссылки на базовую заявку.")]
        OrderRejected_MultipleLinksToBaseOrder,
        /// <summary>
        /// Статус найденной базовой заявки свидетельствует о невозможности подключения спайдера
        /// </summary>
        [Description("Заявка #{0} отклонена. Неверный статус базовой заявки.")]
        OrderRejected_WrongBaseOrderStatus,
        /// <summary>
        /// Торговые поручения по аккаунту не разрешены
        /// </summary>
        [Description("Заявка #{0} отклонена. Торговые поручения по аккаунту не разрешены.")]
        OrderRejected_OrdersForAccountNotAllowed,
        /// <summary>
        /// Торговые поручения по торговой площадке не разрешены
        /// </summary>
        [Description("Заявка #{0} отклонена. Торговые поручения по торговой площадке не разрешены.")]
        OrderRejected_OrdersForTradePlaceNotAllowed,
        /// <summary>
        /// Отсутствует лимит на брокерской фирме для заявок по переданными параметрами
        /// </summary>
        [Description("Заявка #{0} отклонена. Превышено ограничение по брокерской фирме.")]
        OrderRejected_NotEnoughBrokerFirmLimits,
        /// <summary>
        /// Неверная цена
        /// </summary>
        [Description("Заявка #{0} отклонена. Неверная цена.")]
        OrderRejected_BadOrderPrice,
        /// <summary>
        /// Неверное направление
        /// </summary>
        [Description("Заявка #{0} отклонена. Неверное направление.")]
        OrderRejected_BadOrderDirection,
        /// <summary>
        /// Неверный инструмент
        /// </summary>
        [Description("Заявка #{0} отклонена. Неверный инструмент.")]
        OrderRejected_BadOrderInstrument,
        /// <summary>
        /// Неверный тип контроля цены
        /// </summary>
        [Description("Заявка #{0} отклонена. Неверный тип контроля цены.")]
        OrderRejected_BadOrderPriceControlType,
        /// <summary>
        /// Заключение сделки приведет к заявке с собственным акком
        /// </summary>
        [Description("Заявка #{0} отклонена. Приводит к заключению кросс-сделки.")]
        OrderRejected_CausesCrossTrade,
        /// <summary>
        /// Заключение сделки приведет к заявке с собственным акком
        /// </summary>
        [Description("Заявка #{0} отклонена после частичного исполнения. Приводит к заключению кросс-сделки.")]
        OrderRejected_PartialCrossTrade,
        /// <summary>
        /// Приостановлено вследствие обстоятельств непреодолимой силы
        /// </summary>
        [Description("Исполнение заявки #{0} задержано вследствие обстоятельств непреодолимой силы.")]
        OrderRejected_ForceMajeureDelay,
        /// <summary>
        /// Торговые поручения по портфелю не разрешены
        /// </summary>
        [Description("Заявка #{0} отклонена. Торговые поручения по портфелю не разрешены.")]
        OrderRejected_OrdersForSubaccountNotAllowed,
        /// <summary>
        /// Заявка на недоступное для данного субаккаунта количество бумаг
        /// </summary>
        [Description("Заявка #{0} отклонена. Неверное количество.")]
        OrderRejected_BadOrderLot,
        /// <summary>
        /// Заявка на торговый инструмент, торги которым не доступны (опция "торговля активом" отключена)
        /// </summary>
        [Description("Заявка #{0} отклонена. Инструмент не доступен к торгам.")]
        OrderRejected_InstrumentNotAllowed,
        /// <summary>
        /// Переданный IdRazdel <> Доступные для данного субъекта разделы для заявки
        /// </summary>
        [Description("Заявка #{0} отклонена. IdRazdel не известен.")]
        OrderRejected_UnknownIdRazdel,
        /// <summary>
        /// Клиент заключил сделку на несуществующем клиентском счете для данного юзера
        /// </summary>
        [Description("Заявка #{0} отклонена. Код клиента не зарегистрирован на бирже.")]
        OrderRejected_UnknownClientCode,
        /// <summary>
        /// Заявка по коду в котором ожидается регистрация или перерегистрация торгового счета на сервере ПТС
        /// </summary>
        [Description("Заявка #{0} отклонена. Ожидание регистрации на бирже.")]
        OrderRejected_AwaitingStockExchangeRegistration,
        /// <summary>
        /// Заявка по коду в котором используется QUIK
        /// </summary>
        [Description("Заявка #{0} отклонена. Торговой платформой клиента является QUIK. В этом приложении - только просмотр.")]
        OrderRejected_QUIK,
        /// <summary>
        /// отсутствуют подключенные трейдсерверы
        /// </summary>
        [Description("Заявка #{0} отклонена. Нет подключенных трейд серверов.")]
        OrderRejected_NoConnectedTradeServices = 49998,
        /// <summary>
        /// The withdrawal and transfer codes below (41000..41101) are numerically inside
        /// 40000..49999 even though they are declared after the end marker.
        /// </summary>
        OrderRejected_RegionEnd = 49999,

        /// <summary>
        /// Отклонение <***> заявок на вывод денежных средств
        /// </summary>
        [Description("Ошибка вывода денежных средств. Обратитесь в службу поддержки.")]
        WithdrawalOrderRejected = 41000,
        /// <summary>
        /// Ответ сервиса лимитов на вывод денежных средств
        /// </summary>
        [Description("Ошибка запроса лимитов на вывод денежных средств.")]
        WithdrawalLimitRejected = 41100,
        /// <summary>
        /// Ошибка перевода денежных средств
        /// </summary>
        [Description("Ошибка перевода денежных средств. Обратитесь в службу поддержки.")]
        TransferOrderRejected = 41001,
        /// <summary>
        /// Ответ сервиса лимитов на перевод денежных средств
        /// </summary>
        [Description("Ошибка запроса лимитов на перевод денежных средств.")]
        TransferLimitRejected = 41101,

        /// <summary>
        /// CertificateBegin and CertificateKeyHasWrongAlgorithm share 50000. ToString and GetMember
        /// on that value may resolve to either name.
        /// </summary>
        CertificateBegin = 50000,
        CertificateKeyHasWrongAlgorithm = 50000,
        /// <summary>
        /// Некорректные значения поля Subject 
        /// </summary>
        CertificateSubjectNotMeetRequirements = 50001,
        /// <summary>
        /// Истек срок действия сертификата 
        /// </summary>
        CertificateExpired = 50002,
        /// <summary>
        /// Сертификат не прошел проверку на качество
        /// </summary>
        CertificateInvalidTestSignature = 50003,
        /// <summary>
        /// Длина ключа отличается от общепринятой
        /// </summary>
        CertificateKeyHasWrongBitness = 50004,
        /// <summary>
        /// Ключи проверки в данном сертификате и одном (или более) из предыдущих не уникальны
        /// </summary>
        CertificateNotUnique = 50005,
        /// <summary>
        /// Электронная подпись данного сертификата отлична от действительной
        /// </summary>
        CertificateInvalidMasterSignature = 50006,
        /// <summary>
        /// Ошибка в своего/чужого клиента
        /// </summary>
        CertificateInvalidEntityParameters = 50007,
        /// <summary>
        /// Состояние предыдущего сертификата не является рабочим
        /// </summary>
        CertificateInvalidState = 50008,
        /// <summary>
        /// У заявки с IdReq уже не может быть больше n последующих новых сертификатов 
        /// </summary>
        CertificateTooMuchCertificates = 50009,
        /// <summary>
        /// The certificate band spans 50000 to 50100, and codes 50010..50099 are unused.
        /// </summary>
        CertificateEnd = 50100,

        /// <summary>
        /// Ошибка идентификации и/или аутентификации пользователя
        /// </summary>
        AuthenticationLoginFailed = 90000,

        /// <summary>
        /// The remaining codes are all explicit, so these bands do not depend on declaration order.
        /// </summary>
        ArchiveRequestError = 90001,

        ReportAvailable = 92000,
        ReportAccessExpired = 92001,
        ReportNoAccess = 92002,
        ReportWrongLevel = 92003,
        ReportAbstractError = 92004,

        ClientSDKSendOrderResult = 100001,

        [Description("Вы указали неверный логин {0}.")]
        SigningCertificateWithSmsRejected_LoginWrong = 101001,
        [Description("Мы не можем идентифицировать Вас по вашему логину {0}. ")]
        SigningCertificateWithSmsRejected_LoginUnknown = 101002,
        [Description("Мы не можем определить номер вашего мобильного телефона.")]
        SigningCertificateWithSmsRejected_PhoneUnknown = 101003,
        [Description("Возникла ошибка при подключении к сервису операций.")]
        SigningCertificateWithSmsRejected_ServiceException = 101004,
        [Description("Возникла ошибка при создании операции.")]
        SigningCertificateWithSmsRejected_OperationException = 101005,
        [Description("Операция без ссылки недопустима.")]
        SigningCertificateWithSmsRejected_ReferenceEmpty = 101006,
        [Description("Возникла ошибка при обращению к сервису отправки СМС.")]
        SigningCertificateWithSmsRejected_ServiceCall = 101007,
        [Description("Возникла ошибка при отправке СМС.")]
        SigningCertificateWithSmsRejected_SmsException = 101008,
        [Description("Операция заблокирована. Обратитесь в службу поддержки.")]
        SigningCertificateWithSmsRejected_OperationBlocked = 101009,
        [Description("Данный метод авторизации недоступен для Вашего логина.")]
        SigningCertificateWithSmsRejected_AuthorizationUnavailable = 101010,
        [Description("Данный метод авторизации просрочен для Вашего логина.")]
        SigningCertificateWithSmsRejected_AuthorizationWasExpire = 101011,
        [Description("Возникла ошибка при генерации пароля.")]
        SigningCertificateWithSmsRejected_PasswordException = 101012,
        [Description("Операция заблокирована в системе банка.")]
        SigningCertificateWithSmsRejected_OperationBlockedByBank = 101013,
        [Description("Невозможно проверить СМС-код.")]
        SigningCertificateWithSmsRejected_SmsImpossibleCheck = 101014,
        [Description("Ваш СМС-код просрочен. Запросите его еще раз.")]
        SigningCertificateWithSmsRejected_SmsWasExpire = 101015,
        [Description("Вы ввели неверный СМС-код.")]
        SigningCertificateWithSmsRejected_SmsWrong = 101016,
        [Description("Возникла ошибка. Обратитесь в службу поддержки.")]
        SigningCertificateWithSmsRejected_ExceptionUnknown = 101017,
        [Description("Указанный номер мобильного телефона не зарегистрирован в банке.")]
        SigningCertificateWithSmsRejected_PhoneNotRegistered = 101018,

        #endregion,
        // Names Core uses; codes past the ones above are not known here.
        AccessTokenExpired = 101020,
        ArchMessage = 101021,
        Connecting = 101022,
        ConnectionFailed = 101023,
        DocumentsTableChanged = 101024,
        InfoMessage = 101025,
        InitSessionEstablishment = 101026,
        MsgAnotherSession = 101027,
        MsgArchiveServer = 101028,
        MsgAuthorizationComplete = 101029,
        MsgAuthorizationFailed = 101030,
        MsgDisabledAccount = 101031,
        MsgIPDenied = 101032,
        MsgIPPasswordDenied = 101033,
        MsgNone = 101034,
        NoAnswerReceived = 101035,
        NotInited = 101036,
        Ok = 101037,
        OrderIDEvent = 101038,
        PlainText = 101039,
        SubsBusinessRestriction = 101040,
        SummaryOrderChanged = 101041,
        TechnologicalBreaks = 101042,
        TradeMessage = 101043,
        WebMessage = 101044,
        _ExchangeErrorBase = 101045,
        _ExchangeErrorMax = 101046,
        _GoodByExecute = 101047,
        _Ok = 101048,
        // Name MTS uses.
        CommonError = 101049,
        // Names the order ticket (GUI) uses.
        Error = 101050,
        Info = 101051,
    }
}
