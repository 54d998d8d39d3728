/*
 * Turns a client order entity into a typed enter or cancel request, and a failed order response
 * into a client message entity. Convert picks the request type from the command type. It copies
 * the fields both request kinds share through FillBase, then unpacks the OCOGroup number, which
 * here holds the sign type, order channel and two flags as decimal digits. Command types outside
 * both groups pass through unchanged. A successful response yields null, so callers receive a
 * message only for errors.
 */
namespace Core.Adapters
{
	using System.Collections.Generic;

	using SELRABEX.Common.DataStructures;
	using SELRABEX.Common.Helpers;

	public class ClientOrderAdapter : IClientOrderAdapter
	{
		public EntityBase Convert(ClientOrderEntity order)
		{
			// Both request cases decode OCOGroup in the same way, and both fall back to the
			// SPECTRA channel when the channel digits decode to Empty.
			switch (order.IdCommandType)
			{
				case CommandType.EnterOrder:
				case CommandType.ReEnterOrder:
				case CommandType.ForeignEnterOrder:
				case CommandType.EnterOrderCrossTrade:
				case CommandType.BackOfficeEnterOrder:
					ClientEnterOrderReq newOrder = new ClientEnterOrderReq
					                               {
						                               IdPriceControlType = order.IdPriceControlType,
						                               IdSettleCode = order.IdSettleCode,
						                               IdObject = order.IdObject,
						                               LimitPrice = order.LimitPrice,
						                               StopPrice = order.StopPrice,
						                               LimitLevelAlternative = order.LimitLevelAlternative,
						                               BuySell = order.BuySell,
						                               Contragent = order.Contragent,
						                               ContragentRef = order.ContragentRef,
						                               Quantity = order.Quantity,
						                               OpenQuantity = order.OpenQuantity,
						                               ActivationTime = order.ActivationTime,
						                               WithdrawTime = order.WithDrawTime,
						                               ActivationPriceDirection = order.ActivationPriceDirection,
						                               Value = order.Value,
						                               Comment = order.Comment,
						                               IdAllowedOrderParams = order.IdAllowedOrderParams,
					                               };

					this.FillBase(newOrder, order);

					// Start with no flags set; each flag is OR-ed in from its own digit.
					ClientEnterOrderFlags eFlags = (ClientEnterOrderFlags)0;

					// Reading digits from the right: two for SignType, two for OrderChannel, one
					// for IsApi and one for IsClientCode; higher digits are never read. For
					// example, 110305 gives SignType 5, then 1103 gives channel 3, then 11 sets
					// IsApi and 1 sets IsClientCode.
					long encodedFlags = order.OCOGroup;
					newOrder.SignType = (SignType)(encodedFlags % 100);
					encodedFlags = encodedFlags / 100;
					newOrder.OrderChannel = (OrderChannels)(encodedFlags % 100);
					encodedFlags = encodedFlags / 100;
					eFlags |= encodedFlags % 10 == 0 ? 0 : ClientEnterOrderFlags.IsApi;
					encodedFlags = encodedFlags / 10;
					eFlags |= encodedFlags % 10 == 0 ? 0 : ClientEnterOrderFlags.IsClientCode;
					newOrder.Flags = eFlags;

					// Replaces the channel that FillBase and the decoding above produced when
					// those digits give Empty.
					if (newOrder.OrderChannel == OrderChannels.Empty)
					{
						newOrder.OrderChannel = OrderChannels.SPECTRA;
					}

					return newOrder;
				case CommandType.WithdrawOrder:
				case CommandType.BackOfficeWithdrawOrder:
				case CommandType.WithdrawOrderCrossTrade:
				case CommandType.ForeignWithdrawOrder:
				    ClientCancelOrderReq cancelOrder = new ClientCancelOrderReq();
				    this.FillBase(cancelOrder, order);

				    long encoded = order.OCOGroup;
				    ClientCancelOrderFlags cFlags = (ClientCancelOrderFlags)0;
				    cancelOrder.SignType = (SignType)(encoded % 100);
				    encoded = encoded / 100;
				    cancelOrder.OrderChannel = (OrderChannels)(encoded % 100);
				    encoded = encoded / 100;
				    cFlags |= encoded % 10 == 0 ? 0 : ClientCancelOrderFlags.IsApi;
				    encoded = encoded / 10;
				    cFlags |= encoded % 10 == 0 ? 0 : ClientCancelOrderFlags.IsClientCode;
				    cancelOrder.Flags = cFlags;

				    if (cancelOrder.OrderChannel == OrderChannels.Empty)
				    {
				        cancelOrder.OrderChannel = OrderChannels.SPECTRA;
				    }

					return cancelOrder;

				// Any other command type is returned as the same entity, without conversion.
				default:
					return order;
			}
		}
		
		public EntityBase Convert(ClientOrderRspBase response)
		{
			// Success produces no message, so the caller receives null.
			if (response.ErrorCode == Messages._Ok)
			{
				return null;
			}

			// For _GoodByExecute the message carries the document number before the client order
			// number; other errors carry only the order number. Codes strictly between the
			// exchange error bounds get the well-known exchange message flags.
			ClientMessageEntity msg = new ClientMessageEntity
			{
				Operation = response.Operation,
				Version = response.Version,
				IdLogin = response.IdLogin,
				MessageId = response.ErrorCode,
				Objects = response.ErrorCode == Messages._GoodByExecute ?
					new List<object> {response.NumEDocument, response.ClientOrderNum} :
					new List<object> {response.ClientOrderNum},
				ClientMessageFlags = (response.ErrorCode > Messages._ExchangeErrorBase && response.ErrorCode < Messages._ExchangeErrorMax) ?
					ClientMessageFlags.IsWellknownExchangeMessage | ClientMessageFlags.SpectraToExchParseSucess | ClientMessageFlags.SpectraToSessionAddresseeSucess :
					ClientMessageFlags.None
			};

			return msg;
		}

		
		/// <summary>
		/// Copies the fields common to enter and cancel requests. The channel comes from the third
		/// and fourth digits of OCOGroup, so 110305 gives 3; Convert then decodes it again and
		/// replaces Empty.
		/// </summary>
		private void FillBase(ClientOrderReqBase req, ClientOrderEntity order)
		{
			req.IdAccount = order.IdAccount;
			req.ClientOrderNum = order.ClientOrderNum;
			req.IdSubAccount = order.IdSubAccount;
			req.IdRazdel = order.IdRazdel;
			req.SignTime = order.SignTime;
			req.IdFIActivate = order.IdFiActivate;
			req.BinaryEDocument = order.BinaryEDocument;
			req.IdCertificate = order.IdCertificate;
			req.NumEDocumentBase = order.NumEDocumentBase;
			req.ClientNumStrategy = order.ClientNumStrategy;
			req.OrderChannel = (OrderChannels) (order.OCOGroup / 100 % 100);
		}
	}
}
