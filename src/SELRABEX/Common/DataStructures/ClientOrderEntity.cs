using System;
using SELRABEX.Common.Helpers;
using NetProtocol.Managers;


namespace SELRABEX.Common.DataStructures
{
	/// <summary>
	/// Заказ клиента
	/// </summary>
	public class ClientOrderEntity : EDocumentEntity, IFromFrontEnd
	{
		public override EntityType TypeID
		{
			get { return EntityType.ClientOrder; }
		}

		public Int32 IdAllowedOrderParams { get; set; }

		public OrderType IdOrderType { get; set; }

		public QuantityType IdQuantityType { get; set; }

		public PriceType IdPriceType { get; set; }

		public LifeTime IdLifeTime { get; set; }

		public ExecutionType IdExecutionType { get; set; }

		public PriceControlType IdPriceControlType { get; set; }

		public Int32 IdSettleCode { get; set; }

		public Int32 IdObject { get; set; }

		public MarketBoardType IdMarketBoard { get; set; }

		public Int32 IdSubAccount { get; set; }

		/// <summary>
		/// Тип биржевой сессии
		/// </summary>
		public Int32 IdRazdel { get; set; }

		/// <summary>
		/// LimitPrice value
		/// </summary>
		public double LimitPrice { get; set; }

		public double StopPrice { get; set; }

		public double LimitLevelAlternative { get; set; }

		public DateTime SignTime { get; set; }

		public OrderDirection BuySell { get; set; }

		public string Contragent { get; set; }

		public string ContragentRef { get; set; }

		public int Quantity { get; set; }

		public int OpenQuantity { get; set; }

		public double RefundRate { get; set; }

		/// <summary>
		/// Величина следящей защиты
		/// </summary>
		public Double SDiscount { get; set; }

		/// <summary>
		/// Нижний предел следящей защиты
		/// </summary>
		public Double LowerDiscount { get; set; }

		/// <summary>
		/// Верхний предел следящей защиты
		/// </summary>
		public Double UpperDiscount { get; set; }

		/// <summary>
		/// Время активации заявки
		/// </summary>
		public DateTime ActivationTime { get; set; }

		/// <summary>
		/// Группа заявок одна отменяет другую
		/// </summary>
		public Int64 OCOGroup { get; set; } // Группа заявок одна отменяет другую

		/// <summary>
		/// Время снятия заявки
		/// </summary>
		public DateTime WithDrawTime { get; set; }

		/// <summary>
		/// Ссылка на финансовый инструмент
		/// </summary>
		public Int32 IdFiActivate { get; set; }

		/// <summary>
		/// Условия изменения цены
		/// </summary>
		public OrderStopPriceDirection ActivationPriceDirection { get; set; }

		public double Value { get; set; }

		/// <summary>
		/// Гр.2.24. Блок банка контрагента (БИК)
		/// </summary>
		public string Bic { get; set; }

		/// <summary>
		/// Гр.2.25. Комментарий (пояснения, назначение платежа и т.п.)
		/// </summary>
		public string Comment { get; set; }

		/// <summary>
		/// Гр.2.26. Расчетный счет контрагента (лицевой счет для Почта России)
		/// </summary>
		public string AccountContragent { get; set; }

		/// <summary>
		/// Гр.2.27. Код типа счета (из «Приложения № 1 к настоящему Порядку», гр. 2 таблицы 1)
		/// </summary>
		public Int32 IdAccountTypeContragent { get; set; }

		/// <summary>
		/// Причина дачи поручения
		/// </summary>
		public string Reason { get; set; }

		/// <summary>
		/// Обратная дата для выполнения операций со внебиржевыми опционами (FORTS экспирация)
		/// </summary>
		public Int64 RepoDate { get; set; }

		/// <summary>
		/// Номер стратегической заявки
		/// </summary>
		public Int32 ClientNumStrategy { get; set; }

		public Int32 FromFrontEndNumber { get; set; }

		public ClientOrderEntity()
		{
			// DefValues
			BuySell = OrderDirection.Undefined;
		}

		/// <summary>
		/// Each text field passes when it is null or at most 255 characters long; an empty string
		/// passes too.
		/// </summary>
		public Boolean IsValid()
		{
			return (Contragent == null || Contragent.Length <= 255) &&
					 (ContragentRef == null || ContragentRef.Length <= 255) &&
					 (Bic == null || Bic.Length <= 255) &&
					 (Comment == null || Comment.Length <= 255) &&
					 (AccountContragent == null || AccountContragent.Length <= 255) &&
					 (Reason == null || Reason.Length <= 255);
		}

		public void CopyFrom(ClientOrderEntity source, bool eliminateStaleFields = false)
		{
			// The masks are merged by OR over the shorter length, so fields marked in either
			// entity stay marked and any extra tail bytes of the longer mask are left as they are.
			if (SerializeMask != null && source.SerializeMask != null)
			{
				for (var i = 0; i < (SerializeMask.Length < source.SerializeMask.Length ?
												 SerializeMask.Length : source.SerializeMask.Length); i++)
					SerializeMask[i] |= source.SerializeMask[i];
			}

			AcceptTime = source.AcceptTime;
			AccountContragent = source.AccountContragent;
			ActivationPriceDirection = source.ActivationPriceDirection;
			// With eliminateStaleFields set, an activation time that is already past is not copied
			// and the target keeps its own value.
			if (!eliminateStaleFields || source.ActivationTime > DateTime.Now)
				ActivationTime = source.ActivationTime;
			Bic = source.Bic;
			BuySell = source.BuySell;
			ClientNumEDocument = source.ClientNumEDocument;
			ClientOrderNum = source.ClientOrderNum;
			// The binary document is shared by reference with the source.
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
			// Operation and Version come from the base class and are copied here, unlike in
			// CopyEDocument; IdLogin, DebugLog and SessionId are not copied by this method.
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
		/// Takes an instance from the shared pool of 1000, so a returned order may be a reused
		/// object and its fields should be set before use.
		/// </summary>
		public static ClientOrderEntity New()
		{
			return CacheManager.New();
		}

		/// <summary>
		/// Only exact ClientOrderEntity instances go back to the pool from the finalizer;
		/// subclasses are skipped because the pool holds only this type. The second argument marks
		/// the call as made from finalization.
		/// </summary>
		~ClientOrderEntity()
		{
			if (GetType() == typeof (ClientOrderEntity))
				CacheManager.Free(this, true);
		}

		/// <summary>
		/// Hands the instance back to the pool explicitly; the caller must not use it afterwards,
		/// since the pool may return it from New to another caller.
		/// </summary>
		public void Free()
		{
			CacheManager.Free(this, false);
		}

		private static readonly CacheManager<ClientOrderEntity> CacheManager =
			new CacheManager<ClientOrderEntity>(1000);
	}
}
