/*
 * Checks TextOrder.CreateTextDocument, which turns a ClientOrderEntity into the text document for
 * signing using reference data from an IDataStorage. A stub storage answers for one section, one
 * board and any object. A valid buy order must yield text naming the subaccount code, the Russian
 * word for buy, the board, the object description and the price. A mismatched account, or a stop
 * order with no activation instrument, must return false with an error.
 */
using System.Collections.Generic;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using Templates;
using Xunit;

namespace DormeVio.Tests.Core
{
	/// <summary>
	/// The order document (the text the client signs) is filled from the order and the reference
	/// tables the data storage gives.
	/// </summary>
	public class TextOrderTests
	{
		public TextOrderTests()
		{
			CoreSetup.Prepare();
		}

		/// <summary>
		/// Only section 5 and the EQxx board resolve here. Settle codes, instruments, orders and
		/// certificates are absent, every object id resolves to the same share, and the control and
		/// settle-code checks always pass.
		/// </summary>
		private class Storage : IDataStorage
		{
			/// <summary>
			/// Section 5 ties account 3 to subaccount 4, and the order's own ids must match these.
			/// </summary>
			public SubAccountRazdelEntity Razdel = new SubAccountRazdelEntity { IdRazdel = 5, IdAccount = 3, IdSubAccount = 4, CodeSubAccount = "SUB-77" };
			public MarketBoardEntity Board = new MarketBoardEntity { IdMarketBoard = MarketBoardType.EQxx, NameMarketBoard = "Board T+", IdMarketType = MarketType.MICEX };

			public SubAccountRazdelEntity SubAccountRazdels(int idRazdel) { return idRazdel == Razdel.IdRazdel ? Razdel : null; }
			public MarketBoardEntity MarketBoards(MarketBoardType idMarketBoard) { return idMarketBoard == Board.IdMarketBoard ? Board : null; }
			public SettleCodeEntity SettleCodes(int idSettleCode) { return null; }
			public FinInstrumentEntity FinInstruments(int idFi) { return null; }
			public TSObjectEntity FinObjects(int idObject) { return new TSObjectEntity { IdObject = idObject, IdObjectBase = idObject, NameObject = "Share A", SymbolObject = "SHA" }; }
			public bool IsPenaltyAllowed(MarketBoardType idMarketBoard) { return false; }
			public bool IsDiscountAllowed(MarketBoardType idMarketBoard) { return false; }
			public bool IsContolParameterValid(MarketBoardType idMarketBoard, PriceControlType idPriceControlType) { return true; }
			public bool IsSettleCodeValid(int idSettleCode, MarketBoardType idMarketBoard) { return true; }
			public Dictionary<uint, long> GetOrderNumbersBySubAccount(int idSubAccount) { return new Dictionary<uint, long>(); }
			public OrderEntity GetOrderEntity(int idSubAccount, long numEDocument) { return null; }
			public ClientCertificateEntity GetClientCertificate(long idCertificate) { return null; }

			/// <summary>
			/// The first test looks for this description, not the NameObject that FinObjects
			/// returns.
			/// </summary>
			public bool GetObjectEntityFields(int idObject, out string descObject, out string symbolObject, out ObjectGroup idObjectGroup)
			{
				descObject = "Share A ordinary";
				symbolObject = "SHA";
				idObjectGroup = ObjectGroup.Shares;
				return true;
			}
		}

		/// <summary>
		/// A day limit buy of 7 at 101.5 whose account, subaccount, section, board and object all
		/// match the stub, so any refusal comes from the field a test changes.
		/// </summary>
		private static ClientOrderEntity Order()
		{
			return new ClientOrderEntity
			{
				IdCommandType = CommandType.NEW,
				IdDocumentType = DocumentType.TRD,
				IdAccount = 3,
				IdSubAccount = 4,
				IdRazdel = 5,
				IdObject = 11,
				IdMarketBoard = MarketBoardType.EQxx,
				IdOrderType = OrderType.Limit,
				IdPriceType = PriceType.Gross,
				IdQuantityType = QuantityType.Qty,
				IdLifeTime = LifeTime.Day,
				BuySell = OrderDirection.Buy,
				Quantity = 7,
				LimitPrice = 101.5,
			};
		}

		[Fact]
		public void NewOrderDocumentNamesAccountDirectionMarketSecurityAndPrice()
		{
			string text, error;

			Assert.True(TextOrder.CreateTextDocument(new Storage(), Order(), new TemplateAdditionalParams(), out text, out error), error);

			Assert.Contains("SUB-77", text);
			Assert.Contains("купить", text);
			Assert.Contains("Board T+", text);
			Assert.Contains("Share A ordinary", text);
			Assert.Contains("101.5", text);
		}

		[Fact]
		public void OrderOfAnotherAccountThanItsSubAccountIsRefused()
		{
			var order = Order();
			// Account 9 no longer matches the section's account 3, so the document is refused and
			// text is left null.
			order.IdAccount = 9;
			string text, error;

			Assert.False(TextOrder.CreateTextDocument(new Storage(), order, new TemplateAdditionalParams(), out text, out error));
			Assert.Null(text);
			Assert.NotEmpty(error);
		}

		// A stop order with no activation instrument (IdFiActivate 0) is refused with a message.
		[Fact]
		public void StopOrderWithoutActivationInstrumentIsRefused()
		{
			var order = Order();
			// IdFiActivate keeps its default of 0, so the stop order has no activation instrument.
			order.IdOrderType = OrderType.Stop;
			order.IdPriceControlType = PriceControlType.Last;
			string text, error;

			Assert.False(TextOrder.CreateTextDocument(new Storage(), order, new TemplateAdditionalParams(), out text, out error));
			Assert.NotEmpty(error);
		}
	}
}
