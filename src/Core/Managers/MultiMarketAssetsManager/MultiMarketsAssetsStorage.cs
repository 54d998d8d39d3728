/*
 * Saves the asset map to one binary file and reads it back. The layout is a version string and an
 * asset count, then for each asset its object id and exchange count, and for each exchange its id
 * string, board count and boards as ints. Load rejects any other version. I/O errors are
 * swallowed: Save and Clear silently do nothing, and Load returns null, as it does for a missing
 * file.
 */
using SELRABEX.Common.Helpers;
using Core.Model.MultiMarketAssets;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Core.Managers.MultiMarketAssetsManager
{
	internal class MultiMarketsAssetsStorage : IMultiMarketsAssetsStorage
	{
		public void Save(IDictionary<int, Asset> assets)
		{
			// Values are copied to a list so the count and the written assets come from the same
			// snapshot.
			var arAssets = assets.Values.ToList();
			try
			{
				using (var fs = File.OpenWrite(FilePath))
				{
					using (var wr = new BinaryWriter(fs))
					{
						wr.Write(VER);
						wr.Write(arAssets.Count);
						arAssets.ForEach(a => Write(wr, a));
					}
				}
			}
			catch
			{
				// ignored
			}
		}

		public IDictionary<int, Asset> Load()
		{
			try
			{
				if (!File.Exists(FilePath))
					return null;

				using (var fs = File.OpenRead(FilePath))
				{
					using (var rd = new BinaryReader(fs))
					{
						var ver = rd.ReadString();
						if (ver != VER)
							return null;

						var count = rd.ReadInt32();
						var res = new Dictionary<int, Asset>(count);
						for (var i = 0; i < count; i++)
						{
							var asset = ReadAsset(rd);
							// For a repeated object id the later record wins.
							res[asset.IdObject] = asset;
						}
						return res;
					}
				}
			}
			catch
			{
				return null;
			}
		}

		public void Clear()
		{
			try
			{
				File.Delete(FilePath);
			}
			catch
			{
				// ignored
			}
		}

		private void Write(BinaryWriter wr, Asset asset)
		{
			wr.Write(asset.IdObject);
			wr.Write(asset.Exchanges.Length);
			foreach (var ex in asset.Exchanges)
				Write(wr, ex);
		}

		private Asset ReadAsset(BinaryReader rd)
		{
			var result = new Asset
			{
				IdObject = rd.ReadInt32(),
				Exchanges = new UniversalExchange[rd.ReadInt32()],
			};
			for (var i = 0; i < result.Exchanges.Length; i++)
				result.Exchanges[i] = ReadExchange(rd);
			return result;
		}

		private void Write(BinaryWriter wr, UniversalExchange exchange)
		{
			wr.Write(exchange.IdExchange);
			wr.Write(exchange.MarketBoards.Length);
			foreach (var mb in exchange.MarketBoards)
				wr.Write((int)mb);
		}

		private UniversalExchange ReadExchange(BinaryReader rd)
		{
			var result = new UniversalExchange
			{
				IdExchange = rd.ReadString(),
				MarketBoards = new MarketBoardType[rd.ReadInt32()],
			};
			for (var i = 0; i < result.MarketBoards.Length; i++)
				result.MarketBoards[i] = (MarketBoardType)rd.ReadInt32();
			return result;
		}

		private static string FilePath => Path.Combine(ApplicationPaths.DataBase, "mma.db");

		private const string VER = "VER1.0";
	}
}
