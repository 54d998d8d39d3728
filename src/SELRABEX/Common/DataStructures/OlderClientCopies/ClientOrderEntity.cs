/*
 * Client order document that extends the electronic document base with every order parameter:
 * instrument, prices, direction, quantities, discounts, timing, counterparty and repo settlement.
 * Instances come from a shared static cache through New and go back through Free, or through the
 * finalizer if never freed. IsValid checks only the lengths of the free-text fields. CopyFrom
 * overwrites this instance from another order, and can optionally skip an activation time that has
 * already passed.
 */
using System;
using NetProtocol.Managers;
using SELRABEX.Common.Helpers;

#pragma warning disable 1591 // Между комментариями к элементам
//Описание полей есть в документе Отчет по заказам

namespace SELRABEX.Common.DataStructures
{

    /// <summary>
    /// CopyFrom copies neither FromFrontEndNumber here nor IdLogin, DebugLog or SessionId from the
    /// base, so those keep the target's own values.
    /// </summary>
    public class ClientOrderEntity : EDocumentEntity, IFromFrontEnd
    {
        public override EntityType TypeID { get { return EntityType.ClientOrderEntity; } }
        public int IdAllowedOrderParams { get; set; }
        public OrderType IdOrderType { get; set; }
        public QuantityType IdQuantityType { get; set; }
        public PriceType IdPriceType { get; set; }
        //Следующие 4 поля вместо кода расположения заявки (IdMarketBoard)
        public LifeTime IdLifeTime { get; set; }
        public ExecutionType IdExecutionType { get; set; }
        public PriceControlType IdPriceControlType { get; set; }
        public int IdSettleCode { get; set; }
        public int IdObject { get; set; }
        public MarketBoardType IdMarketBoard { get; set; }
        public int IdSubAccount { get; set; }
        public int IdRazdel { get; set; }
        public Double LimitPrice { get; set; }
        public Double StopPrice { get; set; }
        public Double LimitLevelAlternative { get; set; }
        public DateTime SignTime { get; set; }
        public OrderDirection BuySell { get; set; }
        public String Contragent { get; set; }
        public String ContragentRef { get; set; }
        public Int32 Quantity { get; set; }
        public Int32 OpenQuantity { get; set; }
        public Double RefundRate { get; set; }
        public Double SDiscount { get; set; }
        public Double LowerDiscount { get; set; }
        public Double UpperDiscount { get; set; }
        public DateTime ActivationTime { get; set; }
        public Int64 OCOGroup { get; set; }
        public DateTime WithDrawTime { get; set; }
        public Int32 IdFiActivate { get; set; }
        //IdBasketState - не исмользуется в клиенте
        public OrderStopPriceDirection ActivationPriceDirection { get; set; }
        public Double Value { get; set; }
        public String Bic { get; set; }
        public String Comment { get; set; }
        public String AccountContragent { get; set; }
        public Int32 IdAccountTypeContragent { get; set; }
        public String Reason { get; set; }

        //Дата+время рассчетов по сделке РЕПО - любая дата плюс время презакрытия - для внутреннего использования ("Часы сервера")
        public Int64 RepoDate { get; set; }
        public Int32 ClientNumStrategy { get; set; }

        public Int32 FromFrontEndNumber { get; set; }

        /// <summary>
        /// A single static cache shared by all instances; New draws from it, and Free and the
        /// finalizer return instances to it.
        /// </summary>
        private static readonly CacheManager<ClientOrderEntity> CacheManager = new CacheManager<ClientOrderEntity>(1000);


        /// <summary>
        /// Direction starts as Undefined; every other field keeps its type default.
        /// </summary>
        public ClientOrderEntity()
        {
            BuySell = OrderDirection.Undefined;
        }

        /// <summary>
        /// Each of the six text fields must be null or at most 255 characters. Empty strings pass;
        /// a 256-character Comment makes the whole check false. No numeric, date or enum field is
        /// checked.
        /// </summary>
        public bool IsValid()
        {
            if ((Contragent == null  || Contragent.Length <= 255) &&
                (ContragentRef==null || ContragentRef.Length <= 255) &&
                (Bic == null || Bic.Length <= 255) &&
                (Comment == null || Comment.Length <= 255) &&
                (AccountContragent == null || AccountContragent.Length <= 255) && 
                (Reason == null || Reason.Length <= 255))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Overwrites this instance field by field from source, including the inherited document
        /// fields and Operation and Version. BinaryEDocument is a byte array, so both orders then
        /// share the same array. A null source throws NullReferenceException on the first access.
        /// </summary>
        public void CopyFrom(ClientOrderEntity source, bool eliminateStaleFields = false)
        {
            AcceptTime = source.AcceptTime;
            AccountContragent = source.AccountContragent;
            ActivationPriceDirection = source.ActivationPriceDirection;
            // With eliminateStaleFields set, a source activation time that is not later than the
            // local clock is skipped, and the target keeps its previous value rather than being
            // reset. For example, a source time of 10:00 copied at 10:05 leaves the target's time
            // unchanged.
            if (!eliminateStaleFields || source.ActivationTime > DateTime.Now)
            {
                ActivationTime = source.ActivationTime;
            }
            Bic = source.Bic;
            BuySell = source.BuySell;
            ClientNumEDocument = source.ClientNumEDocument;
            ClientOrderNum = source.ClientOrderNum;
            BinaryEDocument = source.BinaryEDocument;
            Comment = source.Comment;
            Contragent = source.Contragent;
            ContragentRef = source.ContragentRef;
            IdAccount = source.IdAccount;
            IdAccountTypeContragent = source.IdAccountTypeContragent;
            IdAllowedOrderParams = source.IdAllowedOrderParams;
            IdCertificate = source.IdCertificate;
            IdCommandType = source.IdCommandType;
            IdDocumentType = source.IdDocumentType;
            IdExecutionType = source.IdExecutionType;
            IdFiActivate = source.IdFiActivate;
            IdLifeTime = source.IdLifeTime;
            IdMarketBoard = source.IdMarketBoard;
            IdObject = source.IdObject;
            IdOrderType = source.IdOrderType;
            IdPriceControlType = source.IdPriceControlType;
            IdPriceType = source.IdPriceType;
            IdQuantityType = source.IdQuantityType;
            IdRazdel = source.IdRazdel;
            IdSettleCode = source.IdSettleCode;
            IdSubAccount = source.IdSubAccount;
            LimitLevelAlternative = source.LimitLevelAlternative;
            LimitPrice = source.LimitPrice;
            LowerDiscount = source.LowerDiscount;
            NumEDocument = source.NumEDocument;
            NumEDocumentBase = source.NumEDocumentBase;
            OCOGroup = source.OCOGroup;
            OpenQuantity = source.OpenQuantity;
            Operation = source.Operation;
            Quantity = source.Quantity;
            Reason = source.Reason;
            RefundRate = source.RefundRate;
            SDiscount = source.SDiscount;
            SignTime = source.SignTime;
            StopPrice = source.StopPrice;
            IdTradeServer = source.IdTradeServer;
            UpperDiscount = source.UpperDiscount;
            Value = source.Value;
            Version = source.Version;
            WithDrawTime = source.WithDrawTime;
            RepoDate = source.RepoDate;
            ClientNumStrategy = source.ClientNumStrategy;

        }

        /// <summary>
        /// Instances should be created here rather than with new, so they come from the shared
        /// cache.
        /// </summary>
        public static ClientOrderEntity New()
        {
            return CacheManager.New();
        }

        /// <summary>
        /// Runs on the garbage collector's finalizer thread and passes true, where the public Free
        /// passes false.
        /// </summary>
        ~ClientOrderEntity()
        {
            CacheManager.Free(this, true);
        }

        //Наружу переводим специально. Так будет гораздо меньше случайных ошибок и багов. 
        public void Free()
        {
            // Explicit return to the cache with the false flag; the instance should not be used
            // after this call.
            CacheManager.Free(this, false);
        }
    }
}
