/*
 * Keeps a map of multi-market assets keyed by object id and answers which instrument ids an object
 * can trade under. Assets come from three sources merged by UpdateAssets: a legacy builder, a
 * binary cache file and the remote service, with later sources overwriting earlier ones during
 * initialization. Service instruments that cannot yet be matched to local objects, exchanges or
 * market boards are parked in a pending set and retried when instrument or market-board tables
 * load. WaitForReadiness returns at once when any asset is present, otherwise it waits for the
 * first initialization pass, after which a timer is asked to save the map to the cache.
 */
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using Core.Model.MultiMarketAssets;
using Core.Services.Interfaces;
using Core.Services.RestApi;
using Core.Services.RestApi.Base;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Core.Managers.MultiMarketAssetsManager
{
	public class MultiMarketAssetsManager
	{
		/// <summary>
		/// Reads the inverse of the config flag. Switching it on overwrites matching entries with
		/// legacy assets and saves the map; switching it off reruns initialization without awaiting
		/// it.
		/// </summary>
		public bool SuppressExternalData
		{
			get => !AppConfig.Connection.UseMultiMarketsService;
			set
			{
				// Setting the current value does nothing, so the rebuild or reload runs only on an
				// actual change.
				if (SuppressExternalData == value)
					return;

				AppConfig.Connection.UseMultiMarketsService = !value;
				if (SuppressExternalData)
				{
					var data = _Legacy.Create();
					UpdateAssets(data, true);
					_Storage.Save(_Assets);
				}
				else
					InitializeAssets();
			}
		}

		public Asset GetAssetByIdObject(int idObject)
		{
			return _Assets.TryGetValue(idObject, out var asset) ? asset : null;
		}

		public Asset GetAssetByIdFi(int idFi)
		{
			// An unknown idFi is looked up as object -1.
			var idObject = DataStorageShared.GetObject(idFi)?.IdObject ?? -1;
			return GetAssetByIdObject(idObject);
		}

		/// <summary>
		/// Picks the instrument of the same object on the asset's liquid market board; e.g. idFi
		/// 100 on object 7, whose liquid board has idFi 200, returns 200. Falls back to the input
		/// when there is no asset or that board has no instrument.
		/// </summary>
		public int GetDefaultIdFi(int idFi)
		{
			var asset = GetAssetByIdFi(idFi);
			if (asset == null)
				return idFi;

			var idFiDefault = DataStorageShared.GetIdFI(asset.IdObject, asset.LiquidMarket);
			return idFiDefault == DataStorageShared.DefaultIdFi ? idFi : idFiDefault;
		}

		/// <summary>
		/// Lazily yields one instrument id per available market board of the object, in
		/// AvailableMarkets order, skipping boards with no instrument; with no asset it yields only
		/// the input idFi.
		/// </summary>
		public IEnumerable<int> GetAvailableInstruments(int idFi)
		{
			var asset = GetAssetByIdFi(idFi);
			if (asset == null)
			{
				yield return idFi;
				yield break;
			}

			foreach (var mb in asset.AvailableMarkets)
			{
				var idFiMb = DataStorageShared.GetIdFI(asset.IdObject, mb);
				if (idFiMb != DataStorageShared.DefaultIdFi)
					yield return idFiMb;
			}
		}

		/// <summary>
		/// Загрузить все доступные активы
		/// </summary>
		/// <returns>
		/// <para>Будут загружены только /asset контракты.</para>
		/// <para>Пустой массив означает что на сервере нет активов, или новые активы который были загружены с сервера несовместимы с текущей версией терминала,
		/// или произошла ошибка.</para>
		/// </returns>
		public async Task<Asset[]> GetAssetsInfoAsync()
		{
			// With external data off no request is made, and the caller gets the same empty array
			// as on failure.
			if (SuppressExternalData)
				return Array.Empty<Asset>();

			var result = await Service.GetAssetsInfo().ConfigureAwait(false);
			if (result.IsSuccess && result.ResultObject != null)
				return ProcessFinInstruments(result.ResultObject);

			LogFileManager.AddError($"{nameof(GetAssetsInfoAsync)}(): {result.StatusCode}", result.Exception);
			return Array.Empty<Asset>();
		}

		/// <summary>
		/// Асинхронная загрузка контрактов. Загружает по контракту для объекта.
		/// </summary>
		/// <param name="idFi">Код фининструмента</param>
		/// <returns>
		/// Будут загружены только /asset контракты.
		/// Пустой массив означает что на сервере нет активов,
		/// или новые активы который были загружены с сервера несовместимы с текущей версией терминала,
		/// или произошла ошибка.
		/// </returns>
		public async Task<Asset[]> GetAssetsInfoAsync(IEnumerable<int> idFi)
		{
			if (idFi == null)
				throw new ArgumentNullException(nameof(idFi));

			// Maps each requested idFi to the ISIN of the object whose extension entity has that
			// IdFIBalance; unmatched ids stay null. ToDictionary throws on duplicate ids.
			var isins = idFi.ToDictionary(id => id, id => (string) null);
			foreach (var oe in DataStorageShared.ObjectExtEntities.Values)
				if (isins.ContainsKey(oe.IdFIBalance))
					isins[oe.IdFIBalance] = DataStorageShared.Objects.TryGetValue(oe.IdObject, out var obj)
						? obj.Isin
						: null;

			// Empty only when the input sequence was empty.
			if (isins.Count == 0)
				return Array.Empty<Asset>();

			// Several ids can belong to one object, so ISINs are deduplicated before the request.
			var isinArray = isins.Values
				.Where(isin => isin != null)
				.Distinct()
				.ToArray();

			if (isinArray.Length == 0)
				return Array.Empty<Asset>();

			var result = await Service.GetAssetsInfoByIsin(isinArray).ConfigureAwait(false);
			if (result.IsSuccess && result.ResultObject != null)
				return ProcessFinInstruments(result.ResultObject);

			LogFileManager.AddError($"{nameof(GetAssetsInfoAsync)}({string.Join(", ", isinArray)}): {result.StatusCode}", result.Exception);
			return Array.Empty<Asset>();
		}

		/// <summary>
		/// Асинхронная загрузка активов
		/// </summary>
		/// <remarks>
		/// Используйте WaitForReadiness() чтобы дождаться готовности активов.
		/// <para>Все вызванные до завершения метода методы возвращают пустой результаты</para>
		/// </remarks>
		public async Task Initialize()
		{
			await InitializeAssets().ConfigureAwait(false);
		}

		public async Task WaitForReadiness()
		{
			// Any asset, legacy ones included, counts as ready.
			if (!_Assets.IsEmpty)
				return;

			await _Initialize.Task.ConfigureAwait(false);
		}

		/// <summary>
		/// Добавлены активы
		/// </summary>
		/// <remarks>сообщение отправляется только если хотя бы 1 актив действительно добавился</remarks>
		public event Action<IEnumerable<int>> AssetsUpdated;

		/// <summary>
		/// Builds a single-exchange asset under a fixed exchange id whose only market board is the
		/// instrument's own.
		/// </summary>
		public static Asset CreateDefaultAsset(FinInstrumentEntity fi)
		{
			return new Asset
			{
				IdObject = fi.IdObject,
				Exchanges = new[]
				{
					new UniversalExchange
					{
						IdExchange = "MICEX",
						MarketBoards = new[] { fi.IdMarketBoard }
					}
				}
			};
		}

		/// <summary>
		/// Created on first access; construction subscribes to core table events.
		/// </summary>
		public static MultiMarketAssetsManager Instance => _Manager ?? (_Manager = new MultiMarketAssetsManager());

		/// <summary>
		/// Converts a service exchange to local form with boards ordered liquid first, codes
		/// without a local board dropped and boards unsupported for the object removed; e.g.
		/// markets [A, L] with liquid L give [L, A] when both map. Returns null on any failed check
		/// or when no board remains.
		/// </summary>
		private static Core.Model.MultiMarketAssets.UniversalExchange CreateExchange(
			Core.Model.MultiMarketAssets.Exchange exchange, int idObject)
		{
			// A null Markets list counts as the liquid market being absent, via the ?? true.
			if (exchange.Markets?.All(m => m.MarketId != exchange.LiquidMarketId) ?? true)
				return null;

			// Board id 0 means the liquid market code has no local board.
			var lmb = DataStorageShared.GetMarketBoardByUniversalCode(exchange.LiquidMarketId ?? "")?.IdMarketBoard ?? 0;
			if (lmb == 0)
				return null;

			var result = new Core.Model.MultiMarketAssets.UniversalExchange { IdExchange = exchange.ExchangeId };
			if (!DataStorageShared.UniversalExchanges.ContainsKey(result.IdExchange ?? ""))
				return null;

			result.MarketBoards = exchange.Markets
				.OrderBy(m => m.MarketId == exchange.LiquidMarketId ? 0 : 1)
				.Select(m => DataStorageShared.GetMarketBoardByUniversalCode(m.MarketId ?? ""))
				.Where(m => m != null)
				.Select(m => m.IdMarketBoard)
				.Where(m => DataStorageShared.IsMarketBoardSupported(idObject, m))
				.ToArray();

			if (result.MarketBoards.Length == 0)
				return null;

			return result;
		}

		/// <summary>
		/// Matches a service instrument to a local object by ISIN, then by symbol, and lists its
		/// exchanges with the default one first. Returns null when the default exchange is not
		/// listed, no object matches, or the built asset has no DefaultExchange; the caller then
		/// parks the instrument as pending.
		/// </summary>
		private static Core.Model.MultiMarketAssets.Asset CreateAsset(
			Core.Model.MultiMarketAssets.FinInstrument fi)
		{
			if (fi.Exchanges?.All(ex => ex.ExchangeId != fi.DefaultExchangeId) ?? true)
				return null;

			var idObject = DataStorageShared.GetObjectByIsin(fi.ISIN ?? "")?.IdObject ?? -1;
			if (idObject <= 0)
				idObject = DataStorageShared.GetObjectBySymbolObject(fi.SymbolObject ?? "")?.IdObject ?? -1;
			if (idObject <= 0)
				return null;

			var result = new Core.Model.MultiMarketAssets.Asset
			{
				IdObject = idObject,
				Exchanges = fi.Exchanges
					.OrderBy(ex => ex.ExchangeId == fi.DefaultExchangeId ? 0 : 1)
					.Select(ex => CreateExchange(ex, idObject))
					.Where(e => e != null)
					.ToArray(),
			};

			if (result.DefaultExchange != null)
				return result;

			return null;
		}

		/// <summary>
		/// Unmatched service instruments, guarded by _LockPendingInstruments and retried by
		/// ReProcessFinInstruments.
		/// </summary>
		private readonly HashSet<Core.Model.MultiMarketAssets.FinInstrument> _PendingInstruments =
			new HashSet<Core.Model.MultiMarketAssets.FinInstrument>();

		/// <summary>
		/// Completed once by the first initialization pass; later reinitializations find it already
		/// set.
		/// </summary>
		private readonly TaskCompletionSource<bool> _Initialize = new TaskCompletionSource<bool>();
		private readonly ConcurrentDictionaryEx<int, Asset> _Assets = new ConcurrentDictionaryEx<int, Asset>();
		private readonly IMultiMarketsAssetsStorage _Storage = new MultiMarketsAssetsStorage();
		private readonly IMultiMarketAssetsLegacy _Legacy = new MultiMarketAssetsLegacy();
		private readonly ActionTimer _Timer = new ActionTimer(TimeSpan.FromMinutes(1.0), TimeSpan.FromMinutes(10.0));
		/// <summary>
		/// SpinLock is a mutable struct, so the field is not readonly; a readonly field would make
		/// Enter and Exit act on copies.
		/// </summary>
		private SpinLock _LockPendingInstruments;

		private MultiMarketAssetsManager()
		{
			// Each timer trigger saves the whole map to the cache file.
			_Timer.Triggered += (s, e) => _Storage.Save(_Assets);
			ADCore.Instance.DictionariesCleared += ADCore_DictionariesCleared;
			ADCore.Instance.OnTableLoadedDelayed += ADCore_OnTableLoadedDelayed;
		}

		private static MultiMarketAssetsManager _Manager;

		/// <summary>
		/// Adds each instrument that fails conversion to the pending set and removes each that
		/// succeeds, returning only the assets. ToArray forces the lazy Select, so the pending set
		/// is updated before the method returns.
		/// </summary>
		private Asset[] ProcessFinInstruments(IEnumerable<Core.Model.MultiMarketAssets.FinInstrument> instruments)
		{
			return instruments
				.Select(i =>
				{
					var asset = CreateAsset(i);
					var taken = false;
					// Exit is called only when Enter reports the lock as taken.
					_LockPendingInstruments.Enter(ref taken);
					try
					{
						if (asset == null)
							_PendingInstruments.Add(i);
						else
							_PendingInstruments.Remove(i);
					}
					finally
					{
						if (taken)
							_LockPendingInstruments.Exit();
					}
					return asset;
				})
				.Where(a => a != null)
				.ToArray();
		}

		/// <summary>
		/// Retries pending instruments against the current tables and merges successes with
		/// overwrite. A snapshot is taken under the lock because ProcessFinInstruments changes the
		/// set during iteration.
		/// </summary>
		private void ReProcessFinInstruments()
		{
			if (!_PendingInstruments.Any())
				return;

			Core.Model.MultiMarketAssets.FinInstrument[] currentPending;
			var taken = false;
			_LockPendingInstruments.Enter(ref taken);
			try
			{
				currentPending = _PendingInstruments.ToArray();
			}
			finally
			{
				if (taken)
					_LockPendingInstruments.Exit();
			}

			var assets = ProcessFinInstruments(currentPending);
			UpdateAssets(assets, true);
		}

		private Core.Services.Interfaces.IMultiMarketAssetsService Service =>
			_Service ?? (_Service = new Core.Services.RestApi.MultiMarketAssetsService());
		private Core.Services.Interfaces.IMultiMarketAssetsService _Service;

		/// <summary>
		/// Loads legacy assets into gaps first, then cached assets with overwrite, signalling
		/// readiness as soon as a cache exists, then service assets with overwrite.
		/// </summary>
		private async Task InitializeAssets()
		{
			var data = _Legacy.Create();
			UpdateAssets(data, false);

			var stored = _Storage.Load();
			if (stored != null)
			{
				UpdateAssets(stored.Values, true);
				_Initialize.TrySetResult(true);
			}

			var arInfo = await GetAssetsInfoAsync().ConfigureAwait(false);
			if (arInfo.Length != 0)
			{
				UpdateAssets(arInfo, true);
			}
			else
			{
				// When the service gave nothing, a background loop retries pending instruments
				// every second while the map is empty and something is pending.
				_ = Task.Run(async () =>
				{
					while (_Assets.Count == 0 && _PendingInstruments.Count > 0)
					{
						await Task.Delay(1000).ConfigureAwait(false);
						ReProcessFinInstruments();
					}
				});
			}
			// Does nothing when the cache already signalled readiness.
			_Initialize.TrySetResult(true);
			_Timer.RequestTrigger();
		}

		/// <summary>
		/// Set once legacy assets have been built from fully loaded tables; cleared with the
		/// dictionaries so they are rebuilt.
		/// </summary>
		private bool _LegacyInitialized;

		/// <summary>
		/// Stores assets by object id, skipping ids already present when overwrite is false, and
		/// trims their boards through Validate. The input is materialised once so it is not
		/// enumerated twice.
		/// </summary>
		private void UpdateAssets(IEnumerable<Asset> assets, bool overwrite)
		{
			if (!(assets is Asset[] assetArray))
			{
				assetArray = assets.ToArray();
			}
			assets = assetArray;

			foreach (var a in assets)
			{
				if (!overwrite && _Assets.ContainsKey(a.IdObject))
					continue;

				Validate(a);
				_Assets[a.IdObject] = a;
			}

			var handler = AssetsUpdated;
			// Handlers run asynchronously via BeginInvoke with the ids of every input asset,
			// including ones skipped above, whenever the input is non-empty.
			if (assets.Any() && handler != null)
			{
				var ids = assetArray.Select(a => a.IdObject).ToArray();
				foreach (Action<IEnumerable<int>> h in handler.GetInvocationList())
					h.BeginInvoke(ids, _ => { }, null);
			}
		}

		/// <summary>
		/// Changes the asset in place, rebuilding an exchange's board array only when at least one
		/// board fails IsMarketBoardAvailable.
		/// </summary>
		private void Validate(Asset asset)
		{
			foreach (var ex in asset.Exchanges)
			{
				// удаление неподдерживаемых торговых режимов
				if (ex.MarketBoards.Any(mb => !asset.IsMarketBoardAvailable(mb)))
					ex.MarketBoards = ex.MarketBoards.Where(asset.IsMarketBoardAvailable).ToArray();
			}
		}

		private void ADCore_OnTableLoadedDelayed(EntityType obj)
		{
			// Legacy assets are built only after all five core tables hold data, and never
			// overwrite existing entries here.
			if (!_LegacyInitialized && !DataStorageShared.FinInstruments.IsEmpty && !DataStorageShared.MarketBoards.IsEmpty && !DataStorageShared.Objects.IsEmpty && !DataStorageShared.ObjectGroups.IsEmpty && !DataStorageShared.ObjectExtEntities.IsEmpty)
			{
				_LegacyInitialized = true;
				var data = _Legacy.Create();
				UpdateAssets(data, false);
			}

			// Newly loaded instrument or market-board tables may let pending instruments match.
			if (obj == EntityType.finInstrument || obj == EntityType.finMarketBoard)
				ReProcessFinInstruments();
		}

		/// <summary>
		/// Deletes the cache file and empties the map before rerunning initialization without
		/// awaiting it.
		/// </summary>
		private void ADCore_DictionariesCleared(object sender, EventArgs e)
		{
			_LegacyInitialized = false;
			_Storage.Clear();
			_Assets.Clear();
			InitializeAssets();
		}
	}
}
