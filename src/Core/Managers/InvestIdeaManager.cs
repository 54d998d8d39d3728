/*
 * Keeps a local list of investment ideas in step with a remote idea service and caches it as JSON
 * on disk. Initialize loads the cached list first, fetches at once, then re-fetches on a timer.
 * Each fetch replaces the whole list, marks active ideas whose Id was not in the previous list as
 * new, and fills in missing ticker and name data from the ISIN. It then rebuilds a map from
 * instrument IdFI to its newest active idea, raises IdeasAdded and IdeasUpdated, and saves the
 * list. The GetIdeas overloads and GetActiveIdea read the current list and map.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using Core.Enums;
using InvestIdeaEnums = Core.Enums.InvestIdeaEnums;
using MetricaEnums = Core.Enums.MetricaEnums;
using Core.Extensions;
using Core.Model.InvestIdea;
using Core.Services;
using Core.Services.RestApi;
using Core.Services.RestApi.Base;
using Newtonsoft.Json;

namespace Core.Managers
{
    public class InvestIdeaManager
    {
        /// <summary>
        /// Polling timer; created in Initialize and replaced if Initialize runs again.
        /// </summary>
        private Timer _timer;

        public const string StoreFileName = "Ideas.db";
        /// <summary>
        /// Static lock shared by SaveIdeasToDb and LoadIdeasFromDB, so a save and a load never
        /// overlap on the file.
        /// </summary>
        private static readonly object _locker = new object();

        private static InvestIdeaManager _instance;
        public static InvestIdeaManager Instance => _instance ?? (_instance = new InvestIdeaManager());

        public event Action<int> IdeasAdded;
        public event Action IdeasUpdated;

        private List<InvestIdeaModel> _ideas = new List<InvestIdeaModel>();
        /// <summary>
        /// Holds one active idea per IdFI; UpdateIdeas builds a new dictionary and swaps it in
        /// whole, so readers never see it half-built.
        /// </summary>
        private Dictionary<int, InvestIdeaModel> _activeIdeasByIdFI = new Dictionary<int, InvestIdeaModel>();

        private InvestIdeaManager()
        {
        }

        /// <summary>
        /// The cache is loaded before the first fetch so that ideas already saved from an earlier
        /// run are not flagged as new. The old timer is disposed so that a second call does not
        /// leave two timers polling.
        /// </summary>
        public async Task Initialize()
        {
            _ideas = LoadIdeasFromDB();
            await RequestIdeas();

            _timer?.Dispose();
            _timer = new Timer(async _ => await RequestIdeas(), null, AppConfig.Common.IdeaRequestTimeout, AppConfig.Common.IdeaRequestTimeout);

            ADCore.Instance.OnTableLoadedDelayed += Instance_OnTableLoadedDelayed;
        }

        /// <summary>
        /// Once account or sub-account tables load, enrichment and grouping run again over the
        /// current list, so ideas still without a ticker get another lookup.
        /// </summary>
        private void Instance_OnTableLoadedDelayed(EntityType obj)
        {
            if (obj == EntityType.Account || obj == EntityType.SubAccounts)
                UpdateIdeas(_ideas);
        }

        /// <summary>
        /// Any exception in the fetch is caught and tracked as "Failed". An unsuccessful first page
        /// changes nothing and tracks nothing.
        /// </summary>
        private async Task RequestIdeas()
        {
            try
            {
                var service = new InvestIdeaApiService();

                RequestResult<InvestIdeaResponseModel> result;

                result = await service.GetIdeaList(100, null, InvestIdeaEnums.IdeaStatus.Active);

                if (result.IsSuccess)
                {
                    var ideas = result.ResultObject.Articles.Where(x => !string.IsNullOrWhiteSpace(x.Isin)).ToList();

                    // Fetches the remaining active pages of 100 by offset; e.g. Count 250 gives
                    // (250-100)/100+1 = 2 extra requests at offsets 100 and 200. Failed pages are
                    // skipped. A Count of exactly 100 makes no extra request.
                    if (result.ResultObject.Count > 100)
                    {
                        int requestCount = (result.ResultObject.Count - 100) / 100 + 1;

                        for (int i = 1; i <= requestCount; i++)
                        {
                            result = await service.GetIdeaList(100, 100 * i, InvestIdeaEnums.IdeaStatus.Active);
                            if (result.IsSuccess)
                            {
                                ideas.AddRange(result.ResultObject.Articles.Where(x => !string.IsNullOrWhiteSpace(x.Isin)));
                            }
                        }
                    }

                    // Closed ideas are appended after all the active pages; like the active ones,
                    // they keep only entries with an ISIN.
                    result = await service.GetIdeaList(100, null, InvestIdeaEnums.IdeaStatus.Closed, 5);
                    if (result.IsSuccess)
                    {
                        ideas.AddRange(result.ResultObject.Articles.Where(x => !string.IsNullOrWhiteSpace(x.Isin)));
                    }

                    // This query is deferred, but ToArray on the next line runs it while _ideas
                    // still holds the previous list, so it compares against the old Ids.
                    var existingIds = _ideas.Select(x => x.Id);

                    var newIdea = ideas.Where(x => x.Status == InvestIdeaEnums.IdeaStatus.Active && !existingIds.Contains(x.Id)).ToArray();
                    if (newIdea.Any())
                        Array.ForEach(newIdea, x => x.IsNew = true);

                    // Replaced before the events, so handlers that call GetIdeas see the new list.
                    _ideas = ideas.ToList();

                    // Raised on every successful fetch, even with a count of 0.
                    IdeasAdded?.Invoke(newIdea.Count());

                    UpdateIdeas(ideas);

                    // Saves the new list, which can also include ideas the remote service has
                    // since dropped.
                    SaveIdeasToDb(_ideas);

                    TorlafenMetricaService.Instance.TrackIdeaEvent(null, MetricaEnums.IdeaEventCategoryType.ApiConnect, null, "Success");
                }
            }
            catch
            {
                TorlafenMetricaService.Instance.TrackIdeaEvent(null, MetricaEnums.IdeaEventCategoryType.ApiConnect, null, "Failed");
            }
        }

        /// <summary>
        /// A null or empty list is never written, so an empty fetch leaves the last saved cache in
        /// place.
        /// </summary>
        private void SaveIdeasToDb(IEnumerable<InvestIdeaModel> ideas)
        {
            if (!ideas.NotNullAndAny())
                return;
            lock (_locker)
            {
                var model = JsonConvert.SerializeObject(ideas);
                var filePath = ApplicationPaths.DataBase + "//" + StoreFileName;
                System.IO.File.WriteAllText(filePath, model, System.Text.Encoding.UTF8);
            }
        }

        /// <summary>
        /// Returns an empty list if the file is missing or its JSON cannot be parsed. Read errors
        /// are not caught.
        /// </summary>
        private List<InvestIdeaModel> LoadIdeasFromDB()
        {
            var filePath = ApplicationPaths.DataBase + "//" + StoreFileName;

            if (!System.IO.File.Exists(filePath))
                return new List<InvestIdeaModel>();
            lock (_locker)
            {
                var model = System.IO.File.ReadAllText(filePath);
                try
                {
                    return JsonConvert.DeserializeObject<List<InvestIdeaModel>>(model);
                }
                catch (Exception)
                {
                    return new List<InvestIdeaModel>();
                }
            }
        }

        private void UpdateIdeas(IEnumerable<InvestIdeaModel> ideas)
        {
            // выполняем обогащение данных по тикеру и тд ниформацией из ADCore
            foreach (var ideaModel in ideas.Where(x => string.IsNullOrEmpty(x.Ticker)))
            {
                // Only ideas with an empty Ticker are looked up, so a ticker filled in once is
                // kept on later runs.
                var os = DataStorageShared.GetObjectByIsin(ideaModel.Isin);
                if (os != null)
                {
                    ideaModel.Ticker = os.SymbolObject;
                    ideaModel.IdeaName = os.NameObject;
                }
            }

            // выполняем сортировку и группировку торговых идей
            var activeIdeasDict = new Dictionary<int, InvestIdeaModel>();
            foreach (var ideaModel in ideas.Where(x => x.Status == InvestIdeaEnums.IdeaStatus.Active))
            {
                var idfi = 0;
                var result = DataStorageShared.GetIdFIByIsin(ideaModel.Isin, ref idfi);

                if (result)
                {
                    // Keeps the idea with the latest IdeaDate for each IdFI; on equal dates the
                    // one met first stays. Ideas whose ISIN does not resolve to an IdFI are left
                    // out of the map.
                    if (!activeIdeasDict.ContainsKey(idfi) || activeIdeasDict[idfi].IdeaDate < ideaModel.IdeaDate)
                        activeIdeasDict[idfi] = ideaModel;
                }
            }

            _activeIdeasByIdFI = activeIdeasDict;

            IdeasUpdated?.Invoke();
        }

        public InvestIdeaModel[] GetIdeas()
        {
            return _ideas?.ToArray();
        }

        /// <summary>
        /// Maps each IdFI to its ISIN, drops empty results and returns every idea, active or
        /// closed, with a matching ISIN. The ISIN query is lazy and runs again for each idea.
        /// </summary>
        public InvestIdeaModel[] GetIdeas(IEnumerable<int> idFIs)
        {
            var isins = idFIs.Select(x => DataStorageShared.GetIsinByIdFI(x)).Where(x => !string.IsNullOrEmpty(x));
            return _ideas.Where(x => isins.Contains(x.Isin)).ToArray();
        }

        public InvestIdeaModel[] GetIdeas(int idFI)
        {
            return GetIdeas(new List<int> { idFI });
        }

        public InvestIdeaModel[] GetIdeas(InvestIdeaEnums.IdeaSymbolType ideaSymbolType)
        {
            return GetIdeas(new[] { ideaSymbolType });
        }

        /// <summary>
        /// Returns ideas whose SymbolType is one of the given types; no types gives an empty array.
        /// </summary>
        public InvestIdeaModel[] GetIdeas(
            params InvestIdeaEnums.IdeaSymbolType[] ideaSymbolTypes)
        {
            return _ideas.Where(x => ideaSymbolTypes.Contains(x.SymbolType)).ToArray();
        }

        /// <summary>
        /// If an Id occurs more than once, the later entry wins, e.g. a closed-ideas entry that
        /// comes after the active pages.
        /// </summary>
        public InvestIdeaModel GetIdeaById(int id)
        {
            return _ideas.LastOrDefault(x => x.Id == id);
        }

        /// <summary>
        /// Returns null when no active idea is mapped to the IdFI.
        /// </summary>
        public InvestIdeaModel GetActiveIdea(int idFI)
        {
            return _activeIdeasByIdFI.ContainsKey(idFI)
                               ? _activeIdeasByIdFI[idFI]
                               : null;
        }
    }
}
