/*
 * Message and error codes sorted into numeric bands: general codes near zero, dictionary lookups
 * in the 100s, server connections in the 200s, web and CFE connection states in the 500s, and
 * front-end session codes from 10000. Limits start at 20000, order rejections sit at 30000 and
 * 40000–49999, withdrawals and transfers in the 41000s, and certificates in the 50000s.
 * Authentication, archive and reports use the 90000s, and SMS signing uses the 101000s. Many
 * members carry a DescriptionAttribute with Russian text; some texts hold a {0} composite-format
 * placeholder that takes one argument, such as an order number or a login. The underlying type is
 * the default int, so every value up to 101018 fits.
 */
using System.ComponentModel;

namespace SELRABEX.Common.DataStructures
{
    public enum Messages
    {
        /// <summary>
        /// NoErrors is zero, so default(Messages) and an unassigned field both read as NoErrors.
        /// </summary>
        NoErrors = 0,

        UnhandledException = 1,

        TextMessage = 2,

        ConnectionInfoIsEmpty = 3,

        /// <summary>
        /// Codes 100 to 107 run without gaps, one for each suffix after DictionaryKeyNotFound_.
        /// </summary>
        DictionaryKeyNotFound_Actives = 100,
        DictionaryKeyNotFound_Security = 101,
        DictionaryKeyNotFound_TradePlace = 102,
        DictionaryKeyNotFound_PortfolioMarket = 103,
        DictionaryKeyNotFound_ExchangeContragent = 104,
        DictionaryKeyNotFound_Emitent = 105,
        DictionaryKeyNotFound_ActType = 106,
        DictionaryKeyNotFound_Depositary = 107,


        /// <summary>
        /// Codes 200 to 203 run without gaps, one for each suffix after ConnectionToServer_.
        /// </summary>
        ConnectionToServer_BackOffice = 200,
        ConnectionToServer_Trade = 201,
        ConnectionToServer_Information = 202,
        ConnectionToServer_Archive = 203,

        /// <summary>
        /// Web codes take 500–503 and CFE codes continue at 504–509 with no gap, so the two
        /// prefixes share one contiguous band.
        /// </summary>
        Connection_ConnectingToWeb = 500,
        ConnectionWeb_ErrorConnectingTo = 501,
        ConnectionWeb_AuthSuccesseful = 502,
        ConnectionWeb_AuthFailed = 503,

        ConnectionCFE_Connecting = 504,
        ConnectionCFE_ConncetionFailed = 505,
        ConnectionCFE_Authorizing = 506,
        ConnectionCFE_ConnectionLost = 507,
        ConnectionCFE_NoResponse = 508,
        ConnectionCFE_NoResponseOnAuthorizedConnection = 509,


        /// <summary>
        /// Front-end codes run contiguously from 10000 to 10020. Values 10021 and 10022 are unused,
        /// and FrontEndNotSupportedProtocolVersion sits apart at 10023.
        /// </summary>
        FrontEndAuthenticationFailed = 10000,
        FrontEndAuthenticationSuccess = 10001,
        FrontEndDisconnectSuccess = 10002,
        FrontEndDisconnectBecauseOfNewLogin = 10003,
        FrontEndDoNotSupportThisCommand = 10004,
        FrontEndWrongPacket = 10005,
        FrontEndNoArchiveServices = 10006,
        LoginLastExtNumValue = 10007,
        FrontEndWrondDeveloperKey = 10008,
        FrontEndSessionLimitsOverflow = 10009,
        FrontEndSessionCommandLimitsOverflow = 10010,
        FrontEndDisconectFrequencyLimitsOverflow = 10011,
        FrontEndDisconnectBecauseOfClientInactivity = 10012,
        FrontEndSubscribeLimitsOverflow = 10013,

        FrontEndAuthenticationFailedNoExtNum = 10014,

        FrontEndSubscribeErrorNoIdFiFound = 10015,

        FrontEndNoAuthServices = 10016,

        FrontEndBadCommandParameters = 10017,

        FrontEndDisconnectBecauseOfExpirationOfRequestedData = 10018,

        FrontEndDisconnectBecauseOfOutQueueOverflow = 10019,

        FrontEndTSAvailable = 10020,
        
        /// <summary>
        /// The text holds a newline escape and a {0} placeholder, so formatting it needs one
        /// argument; String.Format with a format item but no argument throws FormatException.
        /// </summary>
        [Description("Неподдерживаемая версия протокола.\n Новая версия {0}.")] 
        FrontEndNotSupportedProtocolVersion = 10023,


        /// <summary>
        /// Limit request codes occupy only 20000 and 20001.
        /// </summary>
        LimitRequestFailed = 20000,
        LimitRequestRejected_NoConnectedLimitServices = 20001,

        /// <summary>
        /// Клиент также получает сообщения с OrdersEventType.OrderRejected
        /// </summary>
        OrderRejected_TimedOut = 30000,
        /// <summary>
        /// Codes 30000–30004 lie outside the 40000–49999 span marked by OrderRejected_RegionBegin
        /// and OrderRejected_RegionEnd, so a range test on those markers does not match them.
        /// </summary>
        OrderRejected_FloodDetected = 30001,
        OrderRejected_ExchangeBrake = 30002,		
        OrderRejected_InputerNotAvailable = 30003,
        OrderRejected_ExchangeNotAvailable = 30004,

        /// <summary>
        /// OrderRejected_RegionBegin (40000) and OrderRejected_RegionEnd (49999) mark the ends of
        /// the band that holds OrderRejected through OrderRejected_NoConnectedTradeServices, and
        /// neither marker has a Description. For example, 40017 lies between the markers and 30001
        /// does not.
        /// </summary>
        OrderRejected_RegionBegin = 40000,

        /// <summary>
        /// Every Description declared from OrderRejected through
        /// OrderRejected_NoConnectedTradeServices contains #{0}, so each needs exactly one format
        /// argument; formatting one of them with 123 puts #123 into the text.
        /// </summary>
        [Description("Заявка #{0} отклонена. Обратитесь в службу поддержки.")]
        OrderRejected = 40001,

        [Description("Заявка #{0} отклонена. Причина: Нет прав доступа.")]
        OrderRejected_NoAccessRights = 40002,

        [Description("Заявка #{0} отклонена. Причина: Подпись не разборчива.")]
        OrderRejected_BadOrderSign = 40003,

        [Description("Заявка #{0} отклонена. Причина: В списке принятых нет такой заявки.")]
        OrderRejected_NoInOrdersAccepted = 40004,

        [Description("Заявка #{0} отклонена. Причина: У заявок не совпадают поля.")]
        OrderRejected_BaseOrderDoesnotEqual = 40005,

        [Description("Заявка #{0} отклонена. Тип заявки не поддерживается.")]
        OrderRejected_OrderTypeNotSupported = 40006,

        [Description("Заявка #{0} отклонена. Неправильно заданы входящие параметры.")]
        OrderRejected_BadInputFormat = 40007,

        [Description("Заявка #{0} отклонена. Торговый аккаунт в поручении не соотвествует торговому разделу.")]
        OrderRejected_AccessDifferentAccount = 40008,

        /// <summary>
        /// This member has no Description, unlike its neighbours, so reading DescriptionAttribute
        /// by reflection finds none for it.
        /// </summary>
        OrderRejected_WrongClientOrderNumber = 40009,

        [Description("Заявка #{0} отклонена. Нехватка лимитов.")]
        OrderRejected_NotEnoughLimits = 40010,

        [Description("Заявка #{0} отклонена. Причина: Неверное время подписи.")]
        OrderRejected_BadTimeOrderSign = 40011,

        [Description("Заявка #{0} отклонена. Причина: Некорректный формат пакета.")]
        OrderRejected_BadpacketFormat = 40012,


        [Description("Заявка #{0} отсутствует на бирже.")]
        OrderRejected_NoSuchDeletingOrder = 40013,

        [Description("Заявка #{0} отклонена. Составной тип торгового поручения не разрешён.")]
        OrderRejected_BadOrderParams = 40014,

        [Description("Заявка #{0} отклонена. Время исполнения уже в прошлом")]
        OrderRejected_WithdrawTime = 40015,

        [Description("Заявка #{0} отклонена. Время активации +1 сек уже в прошлом")]
        OrderRejected_ActivationTime = 40016,

        [Description("Заявка #{0} отклонена. Вне границ коридора.")]
        OrderRejected_PriceOutOfExchangeLimits = 40017,

        [Description("Условная заявка #{0} отклонена. Нет подключённых СУЗ.")]
        OrderRejected_NoConnectedCOS = 40018,

        [Description("Заявка #{0} отклонена. Торги приостановлены.")]
        OrderRejected_TradeBreak = 40019,

        [Description("Заявка #{0} отклонена. Множественные ссылки на базовую заявку.")]
        OrderRejected_MultipleLinksToBaseOrder = 40020,

        [Description("Заявка #{0} отклонена. Неверный статус базовой заявки.")]
        OrderRejected_WrongBaseOrderStatus = 40021,

        [Description("Заявка #{0} отклонена. Торговые поручения по аккаунту не разрешены.")]
        OrderRejected_OrdersForAccountNotAllowed = 40022,

        [Description("Заявка #{0} отклонена. Торговые поручения по торговой площадке не разрешены.")]
        OrderRejected_OrdersForTradePlaceNotAllowed = 40023,

        [Description("Заявка #{0} отклонена. Превышено ограничение по брокерской фирме.")]
        OrderRejected_NotEnoughBrokerFirmLimits = 40024,

        [Description("Заявка #{0} отклонена. Неверная цена.")]
        OrderRejected_BadOrderPrice = 40025,

        [Description("Заявка #{0} отклонена. Неверное направление.")]
        OrderRejected_BadOrderDirection = 40026,

        [Description("Заявка #{0} отклонена. Неверный инструмент.")]
        OrderRejected_BadOrderInstrument = 40027,

        [Description("Заявка #{0} отклонена. Неверный тип контроля цены.")]
        OrderRejected_BadOrderPriceControlType = 40028,

        [Description("Заявка #{0} отклонена. Приводит к заключению кросс-сделки.")]
        OrderRejected_CausesCrossTrade = 40029,

        [Description("Заявка #{0} отклонена после частичного исполнения. Приводит к заключению кросс-сделки.")]
        OrderRejected_PartialCrossTrade = 40030,

        [Description("Исполнение заявки #{0} задержано вследствие обстоятельств непреодолимой силы.")]
        OrderRejected_ForceMajeureDelay = 40031,

        [Description("Заявка #{0} отклонена. Торговые поручения по портфелю не разрешены.")]
        OrderRejected_OrdersForSubaccountNotAllowed = 40032,

        [Description("Заявка #{0} отклонена. Неверное количество.")]
        OrderRejected_BadOrderLot = 40033,

        [Description("Заявка #{0} отклонена. Инструмент не доступен к торгам.")]
        OrderRejected_InstrumentNotAllowed = 40034,

        [Description("Заявка #{0} отклонена. IdRazdel не известен.")]
        OrderRejected_UnknownIdRazdel = 40035,

        [Description("Заявка #{0} отклонена. Код клиента не зарегистрирован на бирже.")]
        OrderRejected_UnknownClientCode = 40036,

        [Description("Заявка #{0} отклонена. Ожидание регистрации на бирже.")]
        OrderRejected_AwaitingStockExchangeRegistration = 40037,
        
        [Description("Заявка #{0} отклонена. Торговой платформой клиента является QUIK. В этом приложении - только просмотр.")]
        OrderRejected_QUIK = 40038,
        
        [Description("Заявка #{0} отклонена. Составной тип торгового поручения не разрешён для логина.")]
        OrderRejected_BadOrderParamsByLogin = 40039,

        [Description("Заявка #{0} отклонена. Количество штук должно быть положительным.")]
        OrderRejected_BadInputFormatZeroQuantity = 40040,

        /// <summary>
        /// Numbering jumps here from 40040 to 40050, leaving 40041 to 40049 unused.
        /// </summary>
        [Description("Заявка #{0} отклонена. Заявка находилась в очереди агента более 5 секунд.")]
        OrderRejected_TimeoutExpired = 40050,

        [Description("Заявка #{0} отклонена. Заявка уже на бирже.")]
        OrderRejected_AlreadyOnExchange = 40051,

        [Description("Заявка #{0} отклонена. Повторное выставление сторогованного объема.")]
        OrderRejected_RestExceedsQuantity = 40052,

        [Description("Заявка #{0} отклонена. Клиентский код не указан в системе.")]
        OrderRejected_EmptyClientCode = 40053,

        [Description("Заявка #{0} отклонена. Клиентский код неверен.")]
        OrderRejected_InvalidClientCode = 40054,

        [Description("Заявка #{0} отклонена. Для выбранного инструмента допускается указание только кодов клиентов, являющихся юридическими лицами.")]
        OrderRejected_ClientCodeMustBeLegalEntity = 40055,

        [Description("Заявка #{0} отклонена. Невозможно немедленно удовлетворить заявку типа 'Немедленно или отменить'.")]
        OrderRejected_UnableToFillImmediately = 40056,

        /// <summary>
        /// Value 49998 sits just below OrderRejected_RegionEnd (49999), apart from the 40001–40056
        /// run.
        /// </summary>
        [Description("Заявка #{0} отклонена. Нет подключенных трейд серверов.")]
        OrderRejected_NoConnectedTradeServices = 49998,

        OrderRejected_RegionEnd = 49999,


        /// <summary>
        /// The withdrawal and transfer codes 41000, 41001, 41100 and 41101 are declared after
        /// OrderRejected_RegionEnd, yet numerically lie inside 40000–49999, so a range check on the
        /// region markers also matches them. Their Description texts hold no placeholder.
        /// </summary>
        [Description("Ошибка вывода денежных средств. Обратитесь в службу поддержки.")]
        WithdrawalOrderRejected = 41000,

        [Description("Ошибка запроса лимитов на вывод денежных средств.")]
        WithdrawalLimitRejected = 41100,


        /// <summary>
        /// Transfer codes pair with withdrawal codes by value: 41001 beside 41000, and 41101 beside
        /// 41100.
        /// </summary>
        [Description("Ошибка перевода денежных средств. Обратитесь в службу поддержки.")]
        TransferOrderRejected = 41001,

        [Description("Ошибка запроса лимитов на перевод денежных средств.")]
        TransferLimitRejected = 41101,


        /// <summary>
        /// CertificateBegin and CertificateKeyHasWrongAlgorithm share the value 50000, so they
        /// compare equal, and Enum.ToString or Enum.GetName may return either name for it. Codes
        /// then run without gaps to 50009, and CertificateEnd at 50100 leaves 50010–50099 unused.
        /// </summary>
        CertificateBegin = 50000,

        CertificateKeyHasWrongAlgorithm = 50000,
        CertificateSubjectNotMeetRequirements = 50001,
        CertificateExpired = 50002,
        CertificateInvalidTestSignature = 50003,
        CertificateKeyHasWrongBitness = 50004,
        CertificateNotUnique = 50005,
        CertificateInvalidMasterSignature = 50006,
        CertificateInvalidEntityParameters = 50007,
        CertificateInvalidState = 50008,
        CertificateTooMuchCertificates = 50009,
        CertificateEnd = 50100,

        
        /// <summary>
        /// Authentication and archive errors take 90000 and 90001; report codes run without gaps
        /// from 92000 to 92004.
        /// </summary>
        AuthenticationLoginFailed = 90000,
        ArchiveRequestError = 90001,
        ReportAvailable = 92000,
        ReportAccessExpired = 92001,
        ReportNoAccess = 92002,
        ReportWrongLevel = 92003,
        ReportAbstractError = 92004,

        /// <summary>
        /// ClientSDKSendOrderResult stands alone at 100001, apart from the SMS-signing codes at
        /// 101001 and up.
        /// </summary>
        ClientSDKSendOrderResult = 100001,

        /// <summary>
        /// SigningCertificateWithSms
        /// </summary>
        [Description("Вы указали неверный логин {0}.")]
        SigningCertificateWithSmsRejected_LoginWrong = 101001,

        /// <summary>
        /// Only the first two SMS-signing texts, at 101001 and 101002, contain {0}; the texts from
        /// 101003 through 101018 need no format argument.
        /// </summary>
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

        /// <summary>
        /// Value 101018 closes the SMS-signing run, which has no gaps from 101001.
        /// </summary>
        [Description("Указанный номер мобильного телефона не зарегистрирован в банке.")]
        SigningCertificateWithSmsRejected_PhoneNotRegistered = 101018,
    }
}
