using System;
using SELRABEX.Common.Helpers;
using SELRABEX.Common.ShadowCopyStrategies;
using NetProtocol.Managers;

namespace SELRABEX.Common.DataStructures
{
	[Serializable]
	[BinarySerializeable(SerializeHeader = false)]
    public class ClientOrderEntity : EDocumentEntity, IFromFrontEnd
	{
		[BinarySerialize( Ignore = true )]
		public override EntityType TypeID { get { return EntityType.ClientOrderEntity; } }

		/// <summary>
		/// Идентификатор разрешенных параметров заявки (из списка ОСА)
		/// </summary>
		[BinarySerialize( Order = 0 )]
		public int IdAllowedOrderParams { get; set; }

		[BinarySerialize( Order = 1 )]
		public OrderType IdOrderType { get; set; }
		[BinarySerialize( Order = 2 )]
		public QuantityType IdQuantityType { get; set; }
		
		/// <summary>
		/// The wire position comes from Order, not from declaration order. IdLifeTime (5) is
		/// declared before IdExecutionType (4). Renumbering any field changes the binary layout
		/// that both ends must agree on.
		/// </summary>
		[BinarySerialize( Order = 3 )]
		public PriceType IdPriceType { get; set; }
		
		/// <summary>
		/// Мера срочности (например, день)
		/// </summary>
		[BinarySerialize( Order = 5 )]
		public LifeTime IdLifeTime { get; set; }
		
		
		/// <summary>
		/// Тип исполнения заявки
		/// </summary>
		[BinarySerialize( Order = 4 )]
		public ExecutionType IdExecutionType { get; set; }
		
		
		/// <summary>
		/// Тип огранияений по цене
		/// </summary>
		[BinarySerialize( Order = 6 )]
		public PriceControlType IdPriceControlType { get; set; }
		
		/// <summary>
		/// Не используется
		/// </summary>
		[BinarySerialize( Order = 7 )]
		public int IdSettleCode { get; set; }
		
		/// <summary>
		/// Не используется. Клиент не может выбрать торговую площадку.
		/// </summary>
		[BinarySerialize( Order = 8 )]
		public int IdObject { get; set; }
		
		/// <summary>
		/// Не используется
		/// </summary>
		[BinarySerialize( Order = 9 )]
        public MarketBoardType IdMarketBoard { get; set; }
		
		/// <summary>
		/// Идентификатор субсчета клиента
		/// </summary>
		[BinarySerialize( Order = 10 )]
		public int IdSubAccount { get; set; }
		
		/// <summary>
		/// Не используется
		/// </summary>
		[BinarySerialize( Order = 11 )]
		public int IdRazdel { get; set; }
		
		/// <summary>
		/// Лимит-магазин L1
		/// </summary>
		[BinarySerialize( Order = 12 )]
		public double LimitPrice { get; set; }
		
		/// <summary>
		/// Стоп-лимит - S2
		/// </summary>
		[BinarySerialize( Order = 13 )]
		public double StopPrice { get; set; }
		
		/// <summary>
		/// Лимит - L2
		/// </summary>
		[BinarySerialize( Order = 14 )]
		public double LimitLevelAlternative { get; set; }
		
		/// <summary>
		/// Не используется
		/// </summary>
		[BinarySerialize( Order = 15 )]
		public DateTime SignTime { get; set; }
		
		/// <summary>
		/// Операция
		/// </summary>
		[BinarySerialize( Order = 16 )]
		public OrderDirection BuySell { get; set; }
		
		/// <summary>
		/// Тип или код счета контрагента
		/// </summary>
		[BinarySerialize( Order = 17, Length = 256, LengthType = LengthPrefixType.Signed8bits )]
		public string Contragent { get; set; }
		
		/// <summary>
		/// Ссылка на контрагента
		/// </summary>
		[BinarySerialize( Order = 18, Length = 256, LengthType = LengthPrefixType.Signed8bits )]
		public string ContragentRef { get; set; }

        /// <summary>
        /// Hands an instance that was never freed back to the shared CacheManager. The second
        /// argument is true here and false in Free(), which keeps the two paths apart.
        /// </summary>
        ~ClientOrderEntity()
        {
            CacheManager.Free(this, true);
        }

		/// <summary>
		/// Количество
		/// </summary>
		[BinarySerialize( Order = 19 )]
		public int Quantity { get; set; }
		
		/// <summary>
		/// Не используется
		/// </summary>
		[BinarySerialize( Order = 20 )]
		public int OpenQuantity { get; set; }
		
		/// <summary>
		/// Ставка возврата
		/// </summary>
		[BinarySerialize( Order = 21 )]
		public double RefundRate { get; set; }
		
		/// <summary>
		/// Доля гарантийного обеспечения
		/// </summary>
		[BinarySerialize( Order = 22 )]
		public double SDiscount { get; set; }
		
		/// <summary>
		/// Нижняя ценовая граница
		/// </summary>
		[BinarySerialize( Order = 23 )]
		public double LowerDiscount { get; set; }
		
		/// <summary>
		/// Верхняя ценовая граница
		/// </summary>
		[BinarySerialize( Order = 24 )]
		public double UpperDiscount { get; set; }
		
		/// <summary>
		/// Когда активизировать заявку
		/// </summary>
		[BinarySerialize( Order = 25 )]
		public DateTime ActivationTime { get; set; }
		
		/// <summary>
		/// Идентификатор заявок из группы взаимоисключающих
		/// </summary>
		[BinarySerialize( Order = 26 )]
		public long OCOGroup { get; set; }
		
		/// <summary>
		/// Не используется
		/// </summary>
		[BinarySerialize( Order = 27 )]
		public DateTime WithDrawTime { get; set; }
		
		/// <summary>
		/// Финансовый инструмент, выбранный для активизации
		/// </summary>
		[BinarySerialize( Order = 28 )]
		public int IdFiActivate { get; set; }
		
		/// <summary>
		/// Условия наступления стоп-цены
		/// </summary>
		[BinarySerialize( Order = 29 )]
		public OrderStopPriceDirection ActivationPriceDirection { get; set; }
		
		/// <summary>
		/// Объем в деньгах
		/// </summary>
		[BinarySerialize( Order = 30 )]
		public double Value { get; set; }
		
		/// <summary>
		/// БИК
		/// </summary>
		[BinarySerialize( Order = 31 )]
		public string Bic { get; set; }
		
		/// <summary>
		/// Комментарий
		/// </summary>
		[BinarySerialize( Order = 32 )]
		public string Comment { get; set; }
		
		/// <summary>
		/// № счёта контрагента
		/// </summary>
		[BinarySerialize( Order = 33 )]
		public string AccountContragent { get; set; }
		
		/// <summary>
		/// Тип счета контрагента
		/// </summary>
		[BinarySerialize( Order = 34 )]
		public int IdAccountTypeContragent { get; set; }
		
		/// <summary>
		/// Основание
		/// </summary>
		[BinarySerialize( Order = 35 )]
		public string Reason { get; set; }
		
		/// <summary>
		/// Дата репо заявки
		/// </summary>
		[BinarySerialize( Order = 36 )]
		public long RepoDate { get; set; }

		[BinarySerialize( Order = 37 )]
		public int ClientNumStrategy { get; set; }

		/// <summary>
		/// Для хранения клиентского номера заявки. Ключ к объекту в последовательности OrderTable3.
		/// </summary>
		[BinarySerialize(Ignore = true)]
		public int FromFrontEndNumber { get; set; }

		#region Constructors

		/// <summary>
		/// Direction starts as Undefined until a caller sets it. All other fields keep their type
		/// defaults.
		/// </summary>
		public ClientOrderEntity()
		{
			BuySell = OrderDirection.Undefined;
		}

		/// <summary>
		/// Each listed string, when non-null, must be at most 255 characters. Null always passes.
		/// For example, a 256-character Comment makes the order invalid. Bic, Comment,
		/// AccountContragent and Reason get this limit here although their attributes set no
		/// Length.
		/// </summary>
		public bool IsValid()
		{
			if ( Contragent != null && Contragent.Length > 255 )
				return false;
			if ( ContragentRef != null && ContragentRef.Length > 255 )
				return false;
			if ( Bic != null && Bic.Length > 255 )
				return false;
			if ( Comment != null && Comment.Length > 255 )
				return false;
			if ( AccountContragent != null && AccountContragent.Length > 255 )
				return false;
			if ( Reason != null && Reason.Length > 255 )
				return false;
			return true;
		}

		/// <summary>
		/// Copies order and inherited document fields into this instance. IdLogin, DebugLog,
		/// SessionId and FromFrontEndNumber are not copied and keep the target's values.
		/// </summary>
		public void CopyFrom( ClientOrderEntity source, bool eliminateStaleFields = false )
		{
			this.AcceptTime = source.AcceptTime;
			this.AccountContragent = source.AccountContragent;
			this.ActivationPriceDirection = source.ActivationPriceDirection;
			// With eliminateStaleFields, an ActivationTime at or before the local clock is not
			// copied and the target keeps its own. For example, a source time of 10:00 copied at
			// 10:05 is dropped.
			if (!eliminateStaleFields || source.ActivationTime > DateTime.Now)
				this.ActivationTime = source.ActivationTime;
			this.Bic = source.Bic;
			this.BuySell = source.BuySell;
			this.ClientNumEDocument = source.ClientNumEDocument;
			this.ClientOrderNum = source.ClientOrderNum;
			// The byte array is shared with the source, not cloned.
			this.BinaryEDocument = source.BinaryEDocument;
			this.Comment = source.Comment;
			this.Contragent = source.Contragent;
			this.ContragentRef = source.ContragentRef;
			this.IdAccount = source.IdAccount;
			this.IdAccountTypeContragent = source.IdAccountTypeContragent;
			this.IdAllowedOrderParams = source.IdAllowedOrderParams;
			this.IdCertificate = source.IdCertificate;
			this.IdCommandType = source.IdCommandType;
			this.IdDocumentType = source.IdDocumentType;
			this.IdExecutionType = source.IdExecutionType;
			this.IdFiActivate = source.IdFiActivate;
			this.IdLifeTime = source.IdLifeTime;
			this.IdMarketBoard = source.IdMarketBoard;
			this.IdObject = source.IdObject;
			this.IdOrderType = source.IdOrderType;
			this.IdPriceControlType = source.IdPriceControlType;
			this.IdPriceType = source.IdPriceType;
			this.IdQuantityType = source.IdQuantityType;
			this.IdRazdel = source.IdRazdel;
			this.IdSettleCode = source.IdSettleCode;
			this.IdSubAccount = source.IdSubAccount;
			this.LimitLevelAlternative = source.LimitLevelAlternative;
			this.LimitPrice = source.LimitPrice;
			this.LowerDiscount = source.LowerDiscount;
			this.NumEDocument = source.NumEDocument;
			this.NumEDocumentBase = source.NumEDocumentBase;
			this.OCOGroup = source.OCOGroup;
			this.OpenQuantity = source.OpenQuantity;
			this.Operation = source.Operation;
			this.Quantity = source.Quantity;
			this.Reason = source.Reason;
			this.RefundRate = source.RefundRate;
			this.SDiscount = source.SDiscount;
			this.SignTime = source.SignTime;
			this.StopPrice = source.StopPrice;
			this.IdTradeServer = source.IdTradeServer;
			this.UpperDiscount = source.UpperDiscount;
			this.Value = source.Value;
			this.Version = source.Version;
			this.WithDrawTime = source.WithDrawTime;
			this.RepoDate = source.RepoDate;
			this.ClientNumStrategy = source.ClientNumStrategy;
		}

		/// <summary>
		/// One pool is shared by all instances. New(), Free() and the finalizer all go through it.
		/// </summary>
		private static readonly CacheManager<ClientOrderEntity> CacheManager = new CacheManager<ClientOrderEntity>(1000);

	    /// <summary>
	    /// Takes an instance from the shared CacheManager. Pair it with Free() when done.
	    /// </summary>
	    public static ClientOrderEntity New()
		{
			return CacheManager.New();
		}
		
		/// <summary>
		/// Returns this instance to the shared CacheManager with false as the flag, unlike the
		/// finalizer's true.
		/// </summary>
		public void Free()
		{
			CacheManager.Free(this, false);
		}
		#endregion

	}
}
