/*
 * Sizes the order quantity from a trade-limit response, the current position or a portfolio
 * percentage, and fills the orders combo box. It also keeps the percentage labels beside the price
 * editors up to date. For trade limits, GetQuantityOnCash awaits ExecuteTradeLimitRequest, which
 * stores the reply in _cachedTradeLimitResponseEntity with a timestamp, reuses it for 60 seconds
 * and uses _limitRequestSended to stop a second send while one is awaited. Quantities computed
 * from a limit or a position are cut down to whole lots. UpdatePercentageTask re-posts itself
 * through PopupCompletitionManager and redraws only when _updateCounter was raised since the last
 * pass. Init must run before the sub-account lookup and the buy/sell callback are usable.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using Core;
using Core.Managers;
using Core.Services;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using Core.Extensions.EntityExtensions;

namespace GUI
{
	public partial class NewOrderInstrumentSelection : DevExpress.XtraEditors.XtraUserControl
	{
		private async System.Threading.Tasks.Task ExecuteTradeLimitRequest(double percent, bool silent)
		{
			// A null parameter set also clears the cached limit, so GetQuantityOnCash returns zero
			// instead of sizing from a reply for another instrument or account.
			var parameters = CreateLimitRequestParameters(silent);

			if (parameters == null)
			{
				_cachedTradeLimitResponseEntity = null;
				return;
			}



			var tradeLimitRequest = new TradeLimitRequestEntity
			{
				BuySell = BuySell,
				IdAccount = parameters.IdAccount,
				IdRazdel = parameters.IdRazdel,
				IdMarketBoard = parameters.IdMarketBoard,
				IdObject = parameters.IdObject,
				Price = (double)PriceLimit,
				IdDocumentType = DocumentType.OrderClientPriceLimit,
				IdRequest = OrderSendManager.GetLimitRequestNum()
			};

			// The percent is stored before the in-flight check, so the latest click is recorded
			// even when no new request goes out.
			_requestedPercent = percent;

			//Для того чтобы в цикле слать запросы если нажимают много раз на одно и тоже процентное соотношение
			if (_limitRequestSended)
				return;

			// The cached reply is reused when its fields match this request and it is under 60
			// seconds old; a reply cached 45 seconds ago is reused, one cached 61 seconds ago
			// triggers a new request.
			if (_cachedTradeLimitResponseEntity != null
				&& tradeLimitRequest.EqualToResponse(_cachedTradeLimitResponseEntity)
				&& (DateTime.Now - _cachedTradeLimitResponseEntityTime).TotalSeconds < 60)
			{
				return;
			}

			// The flag is set before the await, so a call made while the reply is pending returns
			// at the in-flight check.
			_limitRequestSended = true;

			using (var requestService = new RequestEntityService<TradeLimitRequestEntity, TradeLimitResponseEntity>())
			{
				// Replies are matched to this request by IdRequest, which comes from
				// OrderSendManager.GetLimitRequestNum.
				var response = await requestService
					.SendRequest(tradeLimitRequest, FrontEndType.WPF, (req, resp) => req.IdRequest == resp.IdRequest);

				_limitRequestSended = false;

				if (response.Status == RequestEntityStatusType.OK)
				{
					_cachedTradeLimitResponseEntity = response.Result;
					_cachedTradeLimitResponseEntityTime = DateTime.Now;
				}
				else
				{
					// A failed reply drops the cache, so the next quantity read from it is zero.
					_cachedTradeLimitResponseEntity = null;
				}
			}
		}

		private async System.Threading.Tasks.Task SetQuantityOnLimit(double percent)
		{
			eQuantity.Value = await GetQuantityOnLimit(percent, silent: false);
		}

		private void SetQuantityOnPosition(double percent)
		{
			//бумага отсутствует
			if (marketEdit.MarketBoard == (MarketBoardType)(-1)) return;
			if (IdFI == -1) return;
			var fii = DataStorageShared.FinInfoExt[IdFI];
			if (fii == null) return;
			if (symbolEdit.SymbolObject == -1) return;
			var marketBoard = DataStorageShared.MarketBoards[marketEdit.MarketBoard];

			int idSubAccount = GetIdSubAccount();
			// Only razdels of this sub-account whose RCode matches the board's RCode count.
			var razdels = DataStorageShared.SubAccountRazdels.Values.
				Where(sar => sar.IdSubAccount == idSubAccount && sar.RCode == marketBoard.RCode)
					.Select(sar => sar.IdRazdel).ToSet();

			// The first position whose razdel passed the filter is used, with its sign removed so
			// a short sizes like a long; no match gives 0.
			var mXQuantity = Math.Abs(PositionManager.Instance.GetSubAccountPositionsByObject(symbolEdit.SymbolObject).
				Where(p1 => razdels.Contains(p1.IdRazdel)).
				Select(p2 => p2.GetPosition().TorgPos).FirstOrDefault());

			// The quantity is truncated to whole lots, with percent as a plain multiplier:
			// position 1234, percent 0.5, Lot 10 gives 617 / 10 = 61.7, then 61, then 610.
			eQuantity.Value = (decimal)((int)(mXQuantity * percent / Lot) * Lot);
		}
		
		private async void SetQuantityOnCash(double percent)
		{
			eQuantity.Value = await GetQuantityOnCash(percent);
		}

		private async System.Threading.Tasks.Task<decimal> GetQuantityOnCash(double percent, bool silent = false)
		{
			await ExecuteTradeLimitRequest(percent, silent);

			if (_cachedTradeLimitResponseEntity != null)
			{
				// Same lot truncation as the position case, applied to the limit quantity from the
				// cached reply.
				return (int) (_cachedTradeLimitResponseEntity.Quantity * percent / Lot) * Lot;
			}
			// Zero when no limit reply is available.
			return default(decimal);
		}

		private void FillOrdersComboBoxOto(long previousNumber)
		{
			int idSubAccount = GetIdSubAccount();
			int idFi = GetIdFI();

			// Limit and market orders fetched with instrument id 0 are merged with the take-profit
			// and stop-loss orders of the current instrument; Union removes entries present in
			// both lists.
			var quoted = OrdersManager.Instance.GetSubAccountActiveOrders(0, idSubAccount)
										      .Where(o => o.IdOrderType == OrderType.Limit || o.IdOrderType == OrderType.Market)
										      .Union(OrdersManager.Instance.GetSubAccountActiveOrders(idFi, idSubAccount)
													  .Where(o => o.IdOrderType == OrderType.TakeProfit || o.IdOrderType == OrderType.StopLoss)
											  ).ToList();

			comboBoxOrders.Properties.Items.BeginUpdate();
			comboBoxOrders.Properties.Items.Clear();
			// EditValue is cleared first, so nothing stays selected when previousNumber is not in
			// the new list.
			comboBoxOrders.EditValue = null;
			foreach (var order in quoted)
			{
				var orderItem = (OrderItem)order;
				comboBoxOrders.Properties.Items.Add(orderItem);
				//select
				if (previousNumber == order.NumEDocument)
				{
					comboBoxOrders.EditValue = orderItem;
				}
			}
			comboBoxOrders.Properties.Items.EndUpdate();
			// The selection handler is called directly so dependent controls refresh even when the
			// selected item did not change.
			comboBoxOrders_SelectedIndexChanged(null, null);
		}

		private void FillOrdersComboBox(long previousNumber)
		{
			comboBoxOrders.Properties.Items.Clear();
			comboBoxOrders.Properties.Items.BeginUpdate();
			int idSubAccount = GetIdSubAccount();
			int idFi = GetIdFI();

			// Newest orders come first, sorted by NumEDocument in descending order.
			var quoted = OrdersManager.Instance.GetSubAccountActiveOrders(idFi, idSubAccount).OrderByDescending(o => o.NumEDocument)
				.ToList();

			comboBoxOrders.EditValue = null;
			foreach (var order in quoted)
			{
				var orderItem = (OrderItem)order;
				comboBoxOrders.Properties.Items.Add(orderItem);
				//select
				if (previousNumber == order.NumEDocument)
				{
					comboBoxOrders.EditValue = orderItem;
				}
			}
			comboBoxOrders.Properties.Items.EndUpdate();
			comboBoxOrders_SelectedIndexChanged(null, null);
		}

		string GetInstrumentName(int idObject, MarketBoardType IdMarketBoard)
		{
			var objectEntity = DataStorageShared.GetObjectsByIdObject(idObject);
			var marketBoardEntity = DataStorageShared.MarketBoards[IdMarketBoard];

			if (objectEntity != null && marketBoardEntity != null)
			{
				return objectEntity.NameObject + " (" + marketBoardEntity.NameMarketBoard + ")";
			}
			// Returned when either the object or the market board lookup finds nothing.
			return "N / A";
		}

		/// <summary>
		/// Recurses through the whole subtree but leaves ctrl itself unchanged.
		/// </summary>
		void EnableSubControls(Control ctrl, bool enable)
		{
			foreach (Control c in ctrl.Controls)
			{
				c.Enabled = enable;
				EnableSubControls(c, enable);
			}
		}

		void UpdatePercentage()
		{
			// Only stop and take-profit style order types show a percentage beside ePriceLimit.
			switch (idOrderTypePlus)
			{
				case OrderType.StopLoss:
				case OrderType.TakeProfit:
				case OrderType.Stop:
				case OrderType.StopLimit:
				case OrderType.StopLossTakeProfit:
				case OrderType.TakeProfitLimit:
					UpdatePercentage(ePriceLimit, simpleButtonPrice);
					break;
			}


			// ePrice2 gets a percentage only while its text is editable (Standard style).
			if (ePrice2.Properties.TextEditStyle == TextEditStyles.Standard)
				UpdatePercentage(ePrice2, simpleButtonPrice2);

			var price = GetPrice(idFI, PriceControlType.MidPrice);
			// An empty limit price is seeded with the mid price, rounded to the editor's
			// increment.
			if (PriceLimit == 0 && price != 0.0)
				PriceLimit = (decimal)ADUtils.Round(price, (double)ePriceLimit.Properties.Increment);

			if (simpleButtonSlip.Enabled)
			{
				if (price == 0.0)
					simpleButtonSlip.Text = "…";
				else
				{
					var Slip = (double)eSlip.Value;
					// Slippage in ticks becomes a percent of the mid price: 5 ticks, _priceStep
					// 0.01, price 100 gives 5 * 0.01 / 100 * 100 = 0.05, shown as "0.05%".
					var p = Slip * _priceStep / price * 100.0;				
					simpleButtonSlip.Text = ADUtils.Round(p, 0.01).ToString("n2") + "%";
				}
			}
		}

		private bool CheckTakeProfit(double percent)
		{
			// The bounds are the highest buy and lowest sell percentages stored in the popup menu
			// Tags, or 0 when a menu is empty.
			var maxBuyStop = popupMenuAssignStopPriceBuy.ItemLinks.Count > 0 ? popupMenuAssignStopPriceBuy.ItemLinks.OfType<BarButtonItemLink>().Max(bbi => (double)bbi.Item.Tag) : 0.0;
			var minSellStop = popupMenuAssignStopPriceSell.ItemLinks.Count > 0 ? popupMenuAssignStopPriceSell.ItemLinks.OfType<BarButtonItemLink>().Min(bbi => (double)bbi.Item.Tag) : 0.0;
			switch (BuySell)
			{
				// For a sell the take-profit percent must satisfy 0 < percent <= maxBuyStop. With
				// maxBuyStop 5, a value of 3 passes while 6 or -1 fail. With an empty buy menu
				// every positive value fails.
				case OrderDirection.Sell:
					//take shoud be below buy stop
					if (percent > maxBuyStop)
						return false;
					return percent > 0;

				// For a buy the percent must satisfy minSellStop <= percent < 0.
				case OrderDirection.Buy:
					//take should be above sell stop
					if (percent < minSellStop)
						return false;
					return percent < 0;
			}

			// Any other direction is treated as valid.
			return true;
		}

		/// <summary>
		/// Mirror of CheckTakeProfit with the directions swapped: a buy stop needs 0 &lt; percent
		/// &lt;= maxBuyStop, a sell stop needs minSellStop &lt;= percent &lt; 0.
		/// </summary>
		private bool CheckStopLoss(double percent)
		{
			var maxBuyStop = popupMenuAssignStopPriceBuy.ItemLinks.Count > 0 ? popupMenuAssignStopPriceBuy.ItemLinks.OfType<BarButtonItemLink>().Max(bbi => (double)bbi.Item.Tag) : 0.0;
			var minSellStop = popupMenuAssignStopPriceSell.ItemLinks.Count > 0 ? popupMenuAssignStopPriceSell.ItemLinks.OfType<BarButtonItemLink>().Min(bbi => (double)bbi.Item.Tag) : 0.0;
			switch (BuySell)
			{
				case OrderDirection.Buy:
					//stop should be above buy orders
					if (percent > maxBuyStop)
						return false;
					return percent > 0;

				case OrderDirection.Sell:
					//sell stop should be below sell orders
					if (percent < minSellStop)
						return false;
					return percent < 0;
			}

			return true;
		}

		void UpdatePercentage(ADSpinEdit spinEdit, SimpleButton simpleButton)
		{
			var price = GetPrice(idFI, PriceControlType.MidPrice);

			// A zero price or a missing mid price shows "…" in the editor's normal colour instead
			// of a percentage.
			if (spinEdit.Value == 0 || price == 0.0)
			{
				simpleButton.Text = "…";
				simpleButton.ForeColor = ePriceLimit.ForeColor;
			}
			else
			{
				double priceLimit = (double)spinEdit.Value;
				// Distance from the mid price in percent: limit 105 and mid 100 give 5.0, shown
				// "5.0%". Limit 95 gives -5.0, shown "- 5.0%" after the replace.
				double p = (priceLimit / price - 1) * 100.0;
				p = ADUtils.Round(p, 0.1);

				simpleButton.Text = p.ToString("n1") + "%";
				simpleButton.Text = simpleButton.Text.Replace("-", "- ");

				//price stop loss
				if (simpleButton == simpleButtonPrice)
				{
					// The label turns red when the percent falls outside the range CheckStopLoss
					// allows.
					simpleButton.ForeColor = CheckStopLoss(p) ? ePriceLimit.ForeColor : Color.Red;
				}

				//price take profit (for serve orders)
				if (simpleButton == simpleButtonPrice2)
				{
					simpleButton.ForeColor = CheckTakeProfit(p) ? ePriceLimit.ForeColor : Color.Red;
				}
			}
		}

		void UpdatePercentageTask()
		{
			try
			{
				// Exchange reads and zeroes the counter in one atomic step, so increments made by
				// other threads between a read and a reset are not lost.
				var localUpdateCounter = Interlocked.Exchange(ref _updateCounter, 0);
				if (localUpdateCounter > 0)
				{
					// The redraw is marshalled to the UI thread through MainForm.ExecWithInvoke.
					MainForm.ExecWithInvoke(UpdatePercentage);
				}
			}
			catch (Exception ex) { LogFileManager.AddError("UpdatePercentageTask", ex, "error"); }

						// The repost sits outside the try, so the cycle keeps going after an
						// exception has been logged.
						PopupCompletitionManager.Instance.Post(new PopupCompletitionManager.PopupInfo(1000,
											       new KeyValuePair<int, Action<PopupMessage>>( iHandle, _empty => UpdatePercentageTask())));
		}

		void CheckButtonActivationTimeToggle()
		{
			// The handler is detached around Toggle so a programmatic toggle does not run
			// checkButtonActivationTime_CheckedChanged.
			checkButtonActivationTime.CheckedChanged -= this.checkButtonActivationTime_CheckedChanged;
			checkButtonActivationTime.Toggle();
			checkButtonActivationTime.CheckedChanged += this.checkButtonActivationTime_CheckedChanged;
		}

		double GetPrice(int idFI, PriceControlType priceType)
		{
			return QuotesManager.Instance.GetPrice(idFI, priceType);
		}

		//called from newOrderPanel
		public void SetOrderType(OrderType orderType)
		{
			// If no item has the requested type, the selection stays as it was.
			foreach (OrderTypeItem item in comboBoxOrderTypeSelect.Properties.Items)
				if (item.IdOrderType == orderType)
				{
					comboBoxOrderTypeSelect.SelectedItem = item;
					break;
				}
		}

		public void ClearDictionaries()
		{
			_allowedOrderParamsFilteredByMarketBoard.Clear();

			_allowedOrderParamsByQuantityType.Clear();
			_allowedOrderParamsByOrderTypePlus.Clear();
			_allowedOrderParamsByPriceType.Clear();
			_allowedOrderParamsByMarket.Clear();
			_allowedOrderParamsByLifeTime.Clear();
			_allowedOrderParamsByOrderType.Clear();
			_allowedOrderParamsByQuantityTypeFinal.Clear();
			// -1 marks no instrument. InstrumentChanged runs last so it sees the cleared filters
			// and editors.
			IdFI = -1;
			symbolEdit.Symbol = -1;
			marketEdit.Symbol = -1;
			marketEdit.MarketBoard =(MarketBoardType) (-1);
			lookUpEditSubAccount.EditValue = String.Empty;
			InstrumentChanged();
		}

		public void SetPortfolioPercent(int value, int idFi)
		{
			PortfolioPercent = value;
			// Handlers from an earlier call are removed first, so only one symbol handler and one
			// market handler stay attached.
			if (OnChangeSymbol != null)
			{
				symbolEdit.SymbolChanged -= OnChangeSymbol;
			}
			if (OnChangeMarket != null)
			{
				marketEdit.MarketBoardChanged -= OnChangeMarket;
			}

			// The closure captures idFi; once the selected idFI differs from it, the preset
			// percent and broker strategy are dropped.
			OnChangeSymbol = (s, e) => { if (idFI != idFi) { PortfolioPercent = null; IdBrokerStrategy = null; } };
			symbolEdit.SymbolChanged += OnChangeSymbol;
			OnChangeMarket = (s, e) => { if (idFI != idFi) { PortfolioPercent = null; IdBrokerStrategy = null; } };
			marketEdit.MarketBoardChanged += OnChangeMarket;
		}

		/// <summary>
		/// Установка количества. Количество будет сброшено при выборе другой бумаги.
		/// </summary>
		/// <param name="value"></param>
		/// <param name="idFi"></param>
		public void SetQuantity(int value, int idFi)
		{
			Quantity = value;
			// Quantity and IdBrokerStrategy are reset once the selected idFI no longer equals the
			// idFi passed in.
			symbolEdit.SymbolChanged += (s, e) =>
			{
				if (idFI != idFi)
				{
					Quantity = null;
					IdBrokerStrategy = null;
				}
			};
			marketEdit.MarketBoardChanged += (s, e) =>
			{
				if (idFI != idFi)
				{
					Quantity = null;
					IdBrokerStrategy = null;
				}
			};
		}

		public void SetPriceOutSide(double price)
		{
			var increment = (double)ePriceLimit.Properties.Increment;

			// An externally supplied price is snapped to the limit editor's increment.
			PriceLimit = (decimal)ADUtils.Round(price, increment);
		}

		public void Init(NewOrderControl parent)
		{
			_parentControl = parent;
			lookUpEditSubAccount.Properties.DataSource = MainForm.Instance.SubAccountRazdelsList;
			// OrderBuySellChanged routes direction changes to the parent control's handler.
			OrderBuySellChanged = new OrderBuySellChangedHandler(parent.newOrderInstrumentSelection_OrderBuySellChanged);
		}

		public void SetPriceStep(double priceStep)
		{
			// An unchanged step returns at once, so existing prices are not rounded again.
			if (_priceStep == priceStep) return;

			_priceStep = priceStep;

			if (_priceStep >= 1.0)
			{
				ePriceLimit.Properties.Mask.EditMask = "n0";
				ePrice2.Properties.Mask.EditMask = "n0";
			}
			else
			{
				int decDigits = 0;
				double x = _priceStep;

				// Counts the decimals in the step: 0.05 becomes 0.5 (1 digit, not whole), then 5
				// (2 digits, whole), giving the mask "n2".
				do
				{
					x *= 10;
					++decDigits;
				} while (Math.Floor(x) < x);

				ePriceLimit.Properties.Mask.EditMask = "n" + decDigits.ToString();
				ePrice2.Properties.Mask.EditMask = "n" + decDigits.ToString();
			}

			ePriceLimit.Properties.Increment = (decimal)priceStep;

			// When the editor has no value, the copy held in its Tag is rounded instead; the cast
			// needs a decimal in Tag.
			if (ePriceLimit.EditValue != null)
				PriceLimit = ADUtils.Round(PriceLimit, priceStep);
			else
				ePriceLimit.Tag = ADUtils.Round((decimal)ePriceLimit.Tag, priceStep);

			ePrice2.Properties.Increment = (decimal)priceStep;

			if (ePrice2.EditValue != null)
				ePrice2.Value = ADUtils.Round(ePrice2.Value, priceStep);
			else
				ePrice2.Tag = ADUtils.Round((decimal)ePrice2.Tag, priceStep);
		}

		public void UpdateQuantityByPortfolioPercent()
		{
			if (PortfolioPercent.HasValue)
			{
				var marketBoardEntity = DataStorageShared.MarketBoards[marketEdit.MarketBoard];

				// Sizing stops when the board is unknown or its IdBoardType is 0.
				if (marketBoardEntity == null || marketBoardEntity.IdBoardType == 0) return;

				var idSubAccount = GetIdSubAccount();
				var razdel = DataStorageShared.SubAccountRazdels.Values.FirstOrDefault(sar =>
					sar.IdSubAccount == idSubAccount && sar.RCode == marketBoardEntity.RCode);

				if (razdel == null) return;

				// A positive percent becomes a fraction of the portfolio value: 10 % of 100000 at
				// a limit price of 250 gives 0.1 * 100000 / 250 = 40.
				var mXQuantity = (decimal)PortfolioPercent.Value / 100;

				// A negative percent closes the position, so the whole absolute position replaces
				// the fraction.
				if (PortfolioPercent.Value < 0)
				{
					//если закрываем лонг продавать можно
					//если закрываем шорт то покупать можно

					var position = PositionManager.Instance.GetPosition(idSubAccount, symbolEdit.SymbolObject, marketBoardEntity);
					if (position == null || position.TorgPos == 0) return;
					// A buy on a long or a sell on a short would grow the position instead of
					// closing it, so no quantity is set.
					if ((position.TorgPos > 0 && BuySell == OrderDirection.Buy) || (position.TorgPos < 0 && BuySell == OrderDirection.Sell)) return;

					mXQuantity = Math.Abs((decimal)position.TorgPos);
				}
				else
				{
					var balance = PositionManager.Instance.GetSubAccountBalance(idSubAccount, razdel.IdRazdelGroup);
					if (balance == null) return;
					if (ePriceLimit.Value == 0) return;

					// The portfolio value is taken per gate: the aggregated values for Micex and
					// Spbex, otherwise the plain PortfolioValue.
					switch(marketBoardEntity.IdGate)
					{
						case Gate.Micex:
							mXQuantity *= (decimal)balance.MicexPortfolioValueAggregated / ePriceLimit.Value;
							break;
						case Gate.Spbex:
							mXQuantity *= (decimal)balance.SpbexPortfolioValueAggregated / ePriceLimit.Value;
							break;
						default:
							mXQuantity *= (decimal)balance.PortfolioValue / ePriceLimit.Value;
							break;
					}
				}

				eQuantity.Value = mXQuantity;
				UpdateLot();
			}

			// An explicit Quantity is applied after the portfolio branch, so it wins when both are
			// set.
			if (Quantity.HasValue)
			{
				eQuantity.Value = Quantity.Value;
				UpdateLot();
				return;
			}
		}

		public void FilterButtons(Dictionary<int, AllowedOrderParamEntity> allowedOrderParams, bool isMarket)
		{
			// Both trigger buttons start hidden. Only an allowed MarketIfTouch on a market board
			// or an allowed LimitIfTouch on a non-market board shows one again.
			buttonLimitIfTouch.Visibility = BarItemVisibility.Never;
			buttonMIT.Visibility = BarItemVisibility.Never;

			foreach (var allowedOrderAType in allowedOrderParams)
			{
				switch (allowedOrderAType.Value.IdOrderType)
				{
					case OrderType.MarketIfTouch:
						if (isMarket)
						{
							buttonMIT.Visibility = BarItemVisibility.Always;
						}
						break;
					case OrderType.LimitIfTouch:
						if (!isMarket)
						{
							buttonLimitIfTouch.Visibility = BarItemVisibility.Always;
						}
						break;
				}
			}

			// If the current order type's button was just hidden, the default order type is chosen
			// before the parameters are filtered again.
			switch (FinalOrderType)
			{
				case OrderType.MarketIfTouch:
					if (buttonMIT.Visibility != BarItemVisibility.Always)
					{
						ChooseDefaultOrderType();
					}
					break;
				case OrderType.LimitIfTouch:
					if (buttonLimitIfTouch.Visibility != BarItemVisibility.Always)
					{
						ChooseDefaultOrderType();
					}
					break;
			}

			FilterAllowedOrderParamsByOrderType();
		}
	}
}
