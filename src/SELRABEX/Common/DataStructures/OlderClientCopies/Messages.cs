/*
 * Status and error codes grouped into numeric bands: general at 0 to 3, dictionary lookups at the
 * 100s, connections at the 200s and 500s, front-end replies at the 10000s, limits at the 20000s,
 * order rejections at the 30000s and 40000s, withdrawals and transfers at the 41000s, certificates
 * at the 50000s, authentication and archive at the 90000s, reports at the 92000s and SMS signing
 * at the 101000s. Many members carry a DescriptionAttribute with Russian user text, whose {0} is a
 * composite-format placeholder. A member without an explicit value takes the previous value plus
 * one, so inserting a member inside a run renumbers every later member.
 */
using System.ComponentModel;

namespace SELRABEX.Common.DataStructures
{
    public enum Messages
    {
        /// <summary>
        /// Zero is the default, so an unset Messages value reads as NoErrors.
        /// </summary>
        NoErrors = 0,
        UnhandledException = 1,
        TextMessage = 2,
        ConnectionInfoIsEmpty = 3,

        /// <summary>
        /// Dictionary lookup codes 100 to 107, each set explicitly.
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
        /// Server connection codes 200 to 203; the web and CFE connection codes continue separately
        /// at 500 to 509.
        /// </summary>
        ConnectionToServer_BackOffice = 200,
        ConnectionToServer_Trade = 201,
        ConnectionToServer_Information = 202,
        ConnectionToServer_Archive = 203,

        /// <summary>
        /// The CFE codes 504 to 509 follow the web codes 500 to 503 in the same explicit run.
        /// </summary>
        Connection_ConnectingToWeb = 500,
        ConnectionWeb_ErrorConnectingTo = 501,
        ConnectionWeb_AuthSuccesseful = 502,
        ConnectionWeb_AuthFailed = 503,
        ConnectionCFE_Connecting=504,
        ConnectionCFE_ConncetionFailed=505,
        ConnectionCFE_Authorizing=506,
        ConnectionCFE_ConnectionLost=507,
        ConnectionCFE_NoResponse=508,
        ConnectionCFE_NoResponseOnAuthorizedConnection = 509,

        /// <summary>
        /// Front-end codes run explicitly from 10000 to 10020, then 10023 and 10026; 10021, 10022,
        /// 10024 and 10025 are unassigned here.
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
        /// The text reads 'Unsupported protocol version.', then a newline and 'New version {0}.',
        /// so {0} takes the new version.
        /// </summary>
        [Description("Неподдерживаемая версия протокола.\n Новая версия {0}.")]
        FrontEndNotSupportedProtocolVersion = 10023,
        NewInvestIdeasNotificationMessage = 10026,
        /// <summary>
        /// Limit request codes 20000 and 20001 carry no Description, so a DescriptionAttribute
        /// lookup on them finds none.
        /// </summary>
        LimitRequestFailed = 20000,
        LimitRequestRejected_NoConnectedLimitServices = 20001,
        /// <summary>
        /// The 30000 to 30004 rejections lie below OrderRejected_RegionBegin, so a range test on
        /// the 40000 to 49999 bounds does not match them.
        /// </summary>
        OrderRejected_TimedOut = 30000,
        OrderRejected_FloodDetected = 30001,
        OrderRejected_ExchangeBrake = 30002,
        OrderRejected_InputerNotAvailable = 30003,
        OrderRejected_ExchangeNotAvailable = 30004,
        /// <summary>
        /// OrderRejected_RegionBegin at 40000 and OrderRejected_RegionEnd at 49999 bound the
        /// detailed order rejections; neither has a Description.
        /// </summary>
        OrderRejected_RegionBegin = 40000,
        /// <summary>
        /// Each Description in this run puts '#{0}' after the word for order, so {0} takes the
        /// order number. The members after this one are numbered implicitly:
        /// OrderRejected_NoAccessRights is 40002, OrderRejected_BadOrderSign is 40003, and so on up
        /// to OrderRejected_BadInputFormatZeroQuantity at 40040.
        /// </summary>
        [Description("Заявка #{0} отклонена. Обратитесь в службу поддержки.")]
        OrderRejected = 40001,
        [Description("Заявка #{0} отклонена. Причина: Нет прав доступа.")]
        OrderRejected_NoAccessRights,
        [Description("Заявка #{0} отклонена. Причина: Подпись не разборчива.")]
        OrderRejected_BadOrderSign,
        [Description("Заявка #{0} отклонена. Причина: В списке принятых нет такой заявки.")]
        OrderRejected_NoInOrdersAccepted,
        [Description("Заявка #{0} отклонена. Причина: У заявок не совпадают поля.")]
        OrderRejected_BaseOrderDoesnotEqual,
        [Description("Заявка #{0} отклонена. Тип заявки не поддерживается.")]
        OrderRejected_OrderTypeNotSupported,
        [Description("Заявка #{0} отклонена. Неправильно заданы входящие параметры.")]
        OrderRejected_BadInputFormat,
        [Description("Заявка #{0} отклонена. Торговый аккаунт в поручении не соотвествует торговому разделу.")]
        OrderRejected_AccessDifferentAccount,
        /// <summary>
        /// Has no Description, so a DescriptionAttribute lookup on it finds none; its implicit
        /// value is 40009.
        /// </summary>
        OrderRejected_WrongClientOrderNumber,
        [Description("Заявка #{0} отклонена. Нехватка лимитов.")]
        OrderRejected_NotEnoughLimits,
        [Description("Заявка #{0} отклонена. Причина: Неверное время подписи.")]
        OrderRejected_BadTimeOrderSign,
        [Description("Заявка #{0} отклонена. Причина: Некорректный формат пакета.")]
        OrderRejected_BadpacketFormat,
        /// <summary>
        /// Value 40013; its text says the order is absent from the exchange rather than that it was
        /// rejected.
        /// </summary>
        [Description("Заявка #{0} отсутствует на бирже.")]
        OrderRejected_NoSuchDeletingOrder,
        [Description("Заявка #{0} отклонена. Составной тип торгового поручения не разрешён.")]
        OrderRejected_BadOrderParams,
        [Description("Заявка #{0} отклонена. Время исполнения уже в прошлом")]
        OrderRejected_WithdrawTime,
        [Description("Заявка #{0} отклонена. Время активации +1 сек уже в прошлом")]
        OrderRejected_ActivationTime,
        [Description("Заявка #{0} отклонена. Вне границ коридора.")]
        OrderRejected_PriceOutOfExchangeLimits,
        [Description("Условная заявка #{0} отклонена. Нет подключённых СУЗ.")]
        OrderRejected_NoConnectedCOS,
        [Description("Заявка #{0} отклонена. Торги приостановлены.")] OrderRejected_TradeBreak,
        [Description("Заявка #{0} отклонена. Множественные ссылки на базовую заявку.")]
        OrderRejected_MultipleLinksToBaseOrder,
        [Description("Заявка #{0} отклонена. Неверный статус базовой заявки.")]
        OrderRejected_WrongBaseOrderStatus,
        [Description("Заявка #{0} отклонена. Торговые поручения по аккаунту не разрешены.")]
        OrderRejected_OrdersForAccountNotAllowed,
        [Description("Заявка #{0} отклонена. Торговые поручения по торговой площадке не разрешены.")]
        OrderRejected_OrdersForTradePlaceNotAllowed,
        [Description("Заявка #{0} отклонена. Превышено ограничение по брокерской фирме.")]
        OrderRejected_NotEnoughBrokerFirmLimits,
        [Description("Заявка #{0} отклонена. Неверная цена.")]
        OrderRejected_BadOrderPrice,
        [Description("Заявка #{0} отклонена. Неверное направление.")]
        OrderRejected_BadOrderDirection,
        [Description("Заявка #{0} отклонена. Неверный инструмент.")]
        OrderRejected_BadOrderInstrument,
        [Description("Заявка #{0} отклонена. Неверный тип контроля цены.")]
        OrderRejected_BadOrderPriceControlType,
        [Description("Заявка #{0} отклонена. Приводит к заключению кросс-сделки.")]
        OrderRejected_CausesCrossTrade,
        [Description("Заявка #{0} отклонена после частичного исполнения. Приводит к заключению кросс-сделки.")]
        OrderRejected_PartialCrossTrade,
        /// <summary>
        /// Value 40031; its text reports execution of the order as delayed by force majeure.
        /// </summary>
        [Description("Исполнение заявки #{0} задержано вследствие обстоятельств непреодолимой силы.")]
        OrderRejected_ForceMajeureDelay,
        [Description("Заявка #{0} отклонена. Торговые поручения по портфелю не разрешены.")]
        OrderRejected_OrdersForSubaccountNotAllowed,
        [Description("Заявка #{0} отклонена. Неверное количество.")] OrderRejected_BadOrderLot,
        [Description("Заявка #{0} отклонена. Инструмент не доступен к торгам.")]
        OrderRejected_InstrumentNotAllowed,
        [Description("Заявка #{0} отклонена. IdRazdel не известен.")]
        OrderRejected_UnknownIdRazdel,
        [Description("Заявка #{0} отклонена. Код клиента не зарегистрирован на бирже.")]
        OrderRejected_UnknownClientCode,
        [Description("Заявка #{0} отклонена. Ожидание регистрации на бирже.")]
        OrderRejected_AwaitingStockExchangeRegistration,
        [Description("Заявка #{0} отклонена. Торговой платформой клиента является QUIK. В этом приложении - только просмотр.")]
        OrderRejected_QUIK,
        [Description("Заявка #{0} отклонена. Составной тип торгового поручения не разрешён для логина.")]
        OrderRejected_BadOrderParamsByLogin,
        [Description("Заявка #{0} отклонена. Количество штук должно быть положительным.")]
        OrderRejected_BadInputFormatZeroQuantity,
        /// <summary>
        /// Set explicitly to 40050, leaving 40041 to 40049 unassigned; the members after it resume
        /// implicit numbering from 40051 to 40056.
        /// </summary>
        [Description("Заявка #{0} отклонена. Заявка находилась в очереди агента более 5 секунд.")]
        OrderRejected_TimeoutExpired = 40050,
        [Description("Заявка #{0} отклонена. Заявка уже на бирже.")]
        OrderRejected_AlreadyOnExchange,
        [Description("Заявка #{0} отклонена. Повторное выставление сторогованного объема.")]
        OrderRejected_RestExceedsQuantity,
        [Description("Заявка #{0} отклонена. Клиентский код не указан в системе.")]
        OrderRejected_EmptyClientCode,
        [Description("Заявка #{0} отклонена. Клиентский код неверен.")]
        OrderRejected_InvalidClientCode,
        [Description("Заявка #{0} отклонена. Для выбранного инструмента допускается указание только кодов клиентов, являющихся юридическими лицами.")]
        OrderRejected_ClientCodeMustBeLegalEntity,
        [Description("Заявка #{0} отклонена. Невозможно немедленно удовлетворить заявку типа 'Немедленно или отменить'.")]
        OrderRejected_UnableToFillImmediately,
        /// <summary>
        /// Explicitly 40059, so 40057 and 40058 are unassigned and
        /// OrderRejected_RequiredRSACertificate follows at 40060. The text cites a regulation
        /// clause on a temporary restriction of trades using borrowed funds, and suggests retrying
        /// later or ordering without them.
        /// </summary>
        [Description("Заявка #{0} отклонена в соответствии с п.26.10 Регламента оказания услуг на финансовых рынках АО «ПРИМЕР» (временное ограничением на совершение сделок с привлечением заемных средств). Пожалуйста, повторите попытку позже, либо подайте заявку без использования заемных средств")]
        OrderRejected_SpbexGlobalLimitDenied = 40059,
        [Description("Заявка #{0} отклонена. Не можем проверить подпись. Пожалуйста, используйте RSA-сертификат.")]
        OrderRejected_RequiredRSACertificate,
        /// <summary>
        /// Set to 49998, just below OrderRejected_RegionEnd, so it stays within the rejection
        /// bounds though far above the run ending at 40060.
        /// </summary>
        [Description("Заявка #{0} отклонена. Нет подключенных трейд серверов.")]
        OrderRejected_NoConnectedTradeServices = 49998,
        OrderRejected_RegionEnd = 49999,
        /// <summary>
        /// Withdrawal and transfer codes 41000, 41100, 41001 and 41101 are declared out of numeric
        /// order. All of them fall between OrderRejected_RegionBegin and OrderRejected_RegionEnd,
        /// so a range test on those bounds also matches them.
        /// </summary>
        [Description("Ошибка вывода денежных средств. Обратитесь в службу поддержки.")]
        WithdrawalOrderRejected = 41000,
        [Description("Ошибка запроса лимитов на вывод денежных средств.")]
        WithdrawalLimitRejected = 41100,
        [Description("Ошибка перевода денежных средств. Обратитесь в службу поддержки.")]
        TransferOrderRejected = 41001,
        [Description("Ошибка запроса лимитов на перевод денежных средств.")]
        TransferLimitRejected = 41101,
        /// <summary>
        /// CertificateBegin and CertificateKeyHasWrongAlgorithm share 50000. Enum.Parse of either
        /// name gives the same value, but ToString or Enum.GetName on 50000 may return either name,
        /// so compare values rather than names.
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
        /// <summary>
        /// CertificateEnd at 50100 leaves 50010 to 50099 unassigned; the certificate codes above it
        /// run from 50000 to 50009.
        /// </summary>
        CertificateEnd = 50100,

        /// <summary>
        /// CertificateNotFound at 59999 lies above CertificateEnd, so a CertificateBegin to
        /// CertificateEnd range test does not include it.
        /// </summary>
        CertificateNotFound = 59999,
        /// <summary>
        /// Explicitly 90000; the eleven members after it take 90001 to 90011 implicitly, with
        /// archive codes at 90001 to 90004 and authentication failures at 90005 to 90011.
        /// </summary>
        AuthenticationLoginFailed = 90000,
        ArchiveRequestError,
        ArchiveBadObjectGroup,
        ArchiveTooManyIntstruments,
        ArchiveBadSortingType,
        AuthenticationFailedTokenExpired,
        AuthenticationFailedInvalidToken,
        AuthenticationFailedInternalError,
        AuthenticationFailedAuthorizationCodeExpired,
        AuthenticationFailedInvalidAuthorizationCode,
        AuthenticationFailedUnknownCUS,
        AuthenticationFailedClientRegistrationInProgress,

        /// <summary>
        /// Report codes run implicitly from 92000 to ReportAbstractError at 92004.
        /// </summary>
        ReportAvailable = 92000,
        ReportAccessExpired,
        ReportNoAccess,
        ReportWrongLevel,
        ReportAbstractError,

        /// <summary>
        /// Stands alone at 100001, between the report band and the SMS signing codes.
        /// </summary>
        ClientSDKSendOrderResult = 100001,




        /// <summary>
        /// SMS signing rejections start explicitly at 101001 and run implicitly to
        /// SigningCertificateWithSmsRejected_PhoneNotRegistered at 101018. Only the first two texts
        /// contain {0}, which takes the login.
        /// </summary>
        [Description("Вы указали неверный логин {0}.")]
        SigningCertificateWithSmsRejected_LoginWrong=101001,
        [Description("Мы не можем идентифицировать Вас по вашему логину {0}. ")]
        SigningCertificateWithSmsRejected_LoginUnknown,
        [Description("Мы не можем определить номер вашего мобильного телефона.")]
        SigningCertificateWithSmsRejected_PhoneUnknown,
        [Description("Возникла ошибка при подключении к сервису операций.")]
        SigningCertificateWithSmsRejected_ServiceException,
        [Description("Возникла ошибка при создании операции.")]
        SigningCertificateWithSmsRejected_OperationException,
        [Description("Операция без ссылки недопустима.")]
        SigningCertificateWithSmsRejected_ReferenceEmpty,
        [Description("Возникла ошибка при обращению к сервису отправки СМС.")]
        SigningCertificateWithSmsRejected_ServiceCall,
        [Description("Возникла ошибка при отправке СМС.")]
        SigningCertificateWithSmsRejected_SmsException,
        [Description("Операция заблокирована. Обратитесь в службу поддержки.")]
        SigningCertificateWithSmsRejected_OperationBlocked,
        [Description("Данный метод авторизации недоступен для Вашего логина.")]
        SigningCertificateWithSmsRejected_AuthorizationUnavailable,
        [Description("Данный метод авторизации просрочен для Вашего логина.")]
        SigningCertificateWithSmsRejected_AuthorizationWasExpire,
        [Description("Возникла ошибка при генерации пароля.")]
        SigningCertificateWithSmsRejected_PasswordException,
        [Description("Операция заблокирована в системе банка.")]
        SigningCertificateWithSmsRejected_OperationBlockedByBank,
        [Description("Невозможно проверить СМС-код.")]
        SigningCertificateWithSmsRejected_SmsImpossibleCheck,
        [Description("Ваш СМС-код просрочен. Запросите его еще раз.")]
        SigningCertificateWithSmsRejected_SmsWasExpire,
        [Description("Вы ввели неверный СМС-код.")]
        SigningCertificateWithSmsRejected_SmsWrong,
        [Description("Возникла ошибка. Обратитесь в службу поддержки.")]
        SigningCertificateWithSmsRejected_ExceptionUnknown,
        [Description("Указанный номер мобильного телефона не зарегистрирован в банке.")]
        SigningCertificateWithSmsRejected_PhoneNotRegistered
    }
}
