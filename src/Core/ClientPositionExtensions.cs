/*
 * Computes a back position and a trading position for a sub-account position entry. The formula
 * depends on the entry's razdel group and, for cash, on whether its balance object is the RUB
 * currency. An optional StringBuilder receives a tab-separated trace of the inputs and the formula
 * used.
 */
using System.Text;
using SELRABEX.Common.DataStructures;

namespace Core
{
	public struct PositionValue
	{
		public readonly double BackPos;
		public readonly double TorgPos;

		public PositionValue(double backPos, double torgPos)
		{
			BackPos = backPos;
			TorgPos = torgPos;
		}
	}

	public static class ClientPositionEntityExtensions
	{
		public static PositionValue GetPosition(this ClientSubAccPositionEntity p, StringBuilder sb = null)
		{
			// A razdel that is not found gives zero in both fields rather than an error.
			var rp = DataStorageShared.SubAccountRazdels.Primary[p.IdRazdel];
			if (rp == null)
				return new PositionValue(0.0, 0.0);

			PositionValue result;
			if (rp.IdRazdelGroup == RazdelGroupType.CASH)
			{
				var bal = DataStorageShared.GetObject(p.IdFiBalance);
				var is_rub = bal != null && bal.IdObjectType == ObjectType.CURRENCY && bal.SymbolObject == CurrencyNames.RUB;
				// RUB cash adds only transfers to BackPos. For other cash, BackPos 100, BuyQty 30,
				// SellQty 10, SessionBuyQty 5 and SessionSellQty 2 give BackPos 117, and with
				// TrnIn 4 and TrnOut 1, TorgPos is 123.
				result = is_rub ? new PositionValue(p.BackPos, p.BackPos + p.TrnIn - p.TrnOut) : new PositionValue(p.BackPos + p.BuyQty - p.SellQty - p.SessionBuyQty + p.SessionSellQty, p.BackPos + p.BuyQty - p.SellQty + p.TrnIn - p.TrnOut);

				if (sb != null)
				{
					if (is_rub)
						sb.Append($"\tcalc.BackPos: {result.BackPos}\tTrnIn: {p.TrnIn}\tTrnOut: {p.TrnOut}\tTorgPos=BackPos+TrnIn-TrnOut: {result.TorgPos}");
					else
						sb.Append($"\tBackPos: {p.BackPos}\tBuyQty: {p.BuyQty}\tSellQty: {p.SellQty}\tSessionBuyQty: {p.SessionBuyQty}\tSessionSellQty: {p.SessionSellQty}\tcalc.BackPos=BackPos+BuyQty-SellQty-SessionBuyQty+SessionSellQty: {result.BackPos}\tTrnIn: {p.TrnIn}\tTrnOut: {p.TrnOut}\tTorgPos=BackPos+BuyQty-SellQty+TrnIn-TrnOut: {result.TorgPos}");
				}
			}
			else
			{
				// Outside cash, BackPos passes through unchanged and TorgPos adds net trades and
				// net transfers.
				result = new PositionValue(p.BackPos, p.BackPos + p.BuyQty - p.SellQty + p.TrnIn - p.TrnOut);

				sb?.Append($"\tcalc.BackPos: {result.BackPos}\tBuyQty: {p.BuyQty}\tSellQty: {p.SellQty}\tTrnIn: {p.TrnIn}\tTrnOut: {p.TrnOut}\tTorgPos=BackPos+BuyQty-SellQty+TrnIn-TrnOut: {result.TorgPos}");
			}

			return result;
		}
	}
}
