using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using Core.Model.MultiMarketAssets;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Core.Managers.MultiMarketAssetsManager
{
	internal class MultiMarketAssetsLegacy : IMultiMarketAssetsLegacy
	{
		/// <summary>
		/// Groups with no extension entry or no object group produce null and are dropped here; an
		/// asset whose boards were all filtered still appears, with no exchanges.
		/// </summary>
		public IEnumerable<Asset> Create() => DataStorageShared.FinInstruments.Values.GroupBy(fi => fi.IdObject).
			Select(g => CreateAsset(g.ToArray())).Where(a => a != null);

		private Asset CreateAsset(FinInstrumentEntity[] finInstruments)
		{
			// Safe because GroupBy never yields an empty group.
			int idObject = finInstruments[0].IdObject;
			if (!DataStorageShared.ObjectExtEntities.TryGetValue(idObject, out ObjectExtEntity ext))
			{
				return null;
			}

			ObjectGroup objectGroup = DataStorageShared.GetObjectGroup(idObject);
			if (objectGroup == ObjectGroup.None)
			{
				return null;
			}

			var result = new Asset { IdObject = idObject };

			// на какой доске и какой бирже торгуется UniversalParameters.LiquidMarket
			MarketBoardType marketBoardLiquid = MarketBoardType.None;
			string exchangeLiquid = string.Empty;

			// Keyed by exchange name; each list keeps boards in instrument order, and OrderBy is
			// stable, so only the liquid board moves to the front.
			var exchanges = new Dictionary<string, List<MarketBoardType>>();

			foreach (FinInstrumentEntity fi in finInstruments)
			{
				if (!DataStorageShared.IsMarketBoardSupported(objectGroup, fi.IdMarketBoard))
				{
					// отбрасываем доски не поддерживаемые соответствующим ключом лицензии
					continue;
				}

				// исключаем чкфонд из Срочного рынка, т.к. пользователям это ни к чему, а торговые роботы регистрируют
				// на нем инструменты и появляются некорректные группы объектов с биржей FORTS
				if (fi.IdMarketBoard == MarketBoardType.CH_FUND_B_FORTS || fi.IdMarketBoard == MarketBoardType.CH_FUND_A_FORTS)
				{
					continue;
				}

				MarketBoardEntity marketBoard = DataStorageShared.GetMarketBoard(fi.IdMarketBoard);
				if (marketBoard == null)
				{
					continue;
				}
				// Boards whose gate has no exchange are dropped entirely, so they never reach the
				// grouping or the liquid-market check.
				string idExchange = GetExchangeByGate(marketBoard.IdGate);
				if (idExchange == null)
				{
					continue;
				}

				if (exchanges.TryGetValue(idExchange, out List<MarketBoardType> marketBoards))
				{
					marketBoards.Add(fi.IdMarketBoard);
				}
				else
				{
					exchanges[idExchange] = new List<MarketBoardType> { fi.IdMarketBoard };
				}

				// If the balance instrument is filtered out above, marketBoardLiquid stays None
				// and exchangeLiquid stays empty, so no exchange or board is moved to the front.
				if (fi.IdFi == ext.IdFIBalance)
				{
					marketBoardLiquid = fi.IdMarketBoard;
					exchangeLiquid = idExchange;
				}
			}

			// сначала отображаем биржу на которой торгуется UniversalParameters.LiquidMarket (то есть Ликвидный рынок)

			result.Exchanges = exchanges.Select(pair =>
				new UniversalExchange
				{
					IdExchange = pair.Key,
					// доску на которой торгуется Ликвидный рынок показываем первой
					MarketBoards = pair.Value.OrderBy(mb => mb == marketBoardLiquid ? 0 : 1).ToArray(),
					LiquidMarketIsUnknown = exchangeLiquid != pair.Key && pair.Value.Count > 1
				})
					.OrderBy(e => e.IdExchange == exchangeLiquid ? 0 : 1).ToArray();

			return result;
		}

		/// <summary>
		/// Maps a gate to an exchange name; Gate.None yields null so the caller skips that board,
		/// and any gate not listed falls through to MICEX.
		/// </summary>
		private static string GetExchangeByGate(Gate gate)
		{
			if (gate == Gate.None)
			{
				return null;
			}
			if (gate == Gate.SpbexFD || gate == Gate.SpbexFix)
			{
				return nameof(ExchangeType.SPBEX);
			}
			if (gate == Gate.CurexFast)
			{
				return nameof(ExchangeType.ECL);
			}
			// В целях совместимости со старым поведением (UniversalParameters.Type),
			// всё что не SPBEX и не ECL считаем MICEX
			return nameof(ExchangeType.MICEX);
		}
	}
}
