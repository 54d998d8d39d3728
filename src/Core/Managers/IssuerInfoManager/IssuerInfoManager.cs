namespace Core.Managers.IssuerInfoManager
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Drawing;
    using Newtonsoft.Json;
    using Core.Model.IssuerInfo;
    using Core.Services.RestApi;
    using SELRABEX.Common.DataStructures;
    using SELRABEX.Common.Helpers;

    /// <summary>
    /// Singleton that caches issuer info and icons twice: by ISIN or object id, so instruments that
    /// share one reuse the result, and by IdFI for the lookups the screens make.
    /// </summary>
    public class IssuerInfoManager : IIssuerInfoManager
    {
        #region Fields

        private IssuerInfoApiServise _apiServise;
        private static IssuerInfoManager _instance;

        private ConcurrentDictionaryEx<string, IssuerInfoModel> _issuerInfoDict = new ConcurrentDictionaryEx<string, IssuerInfoModel>();
        private ConcurrentDictionaryEx<int, IssuerInfoModel> _fiIssuerInfoDict = new ConcurrentDictionaryEx<int, IssuerInfoModel>();

        private ConcurrentDictionaryEx<int, Bitmap> _objectIconDict = new ConcurrentDictionaryEx<int, Bitmap>();
        private ConcurrentDictionaryEx<int, Bitmap> _fiIconDict = new ConcurrentDictionaryEx<int, Bitmap>();

        /// <summary>
        /// IdFI values already claimed for a fetch. An id is released only when its object is not
        /// found, so otherwise each id is requested at most once.
        /// </summary>
        private HashSet<int> infoGettings = new HashSet<int>();
        private HashSet<int> iconGettings = new HashSet<int>();

        #endregion

        #region Constructors and destructor

        private IssuerInfoManager()
        {
        }

        #endregion

        #region Properties and indexers

        /// <summary>
        /// API servise for issuer hint providing.
        /// </summary>
        private IssuerInfoApiServise apiServise =>
            _apiServise ?? (_apiServise = new IssuerInfoApiServise());

        /// <summary>
        /// Instance of IssuerInfoManager.
        /// </summary>
        public static IssuerInfoManager Instance =>
            _instance ?? (_instance = new IssuerInfoManager());
        #endregion

        #region Public methods

        /// <summary>
        /// Fills the issuer information for the specified quotes.
        /// </summary>
        /// <param name="quotes">
        /// The quotes for which to fill the issuer information.
        /// </param>
        /// <returns>
        /// A task that represents the asynchronous operation.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when the 'quotes' parameter is null.
        /// </exception>
        public async Task FillIssuerInfo(IEnumerable<ExchangeQuoteClient> quotes)
        {
            if (quotes == null)
            {
                throw new System.ArgumentNullException(nameof(quotes));
            }

            // Checked before any ids are claimed, so a call made without permission marks nothing
            // and a later call can still fetch.
            if (apiServise.CheckInfoGettingPermission() == false)
            {
                return;
            }
            // Add returns false for ids already claimed, including repeats within the same batch,
            // and ToList claims the whole batch before the first await.
            var quotesToProcess = quotes.Where(quote => infoGettings.Add(quote.IdFI)).ToList();
            foreach (var quote in quotesToProcess)
            {
                // Quotes are fetched one after another, not in parallel.
                await FillIssuerInfoAsync(quote);
            }
        }

        /// <summary>
        /// Fills information about the issuer by the specified Id_FI.
        /// </summary>
        private async Task FillIssuerInfoAsync(ExchangeQuoteClient quote)
        {
            if (apiServise.CheckInfoGettingPermission() == false || _fiIssuerInfoDict[quote.IdFI] != null)
            {
                return;
            }

            var obj = DataStorageShared.GetObject(quote.IdFI);
            if (obj == null)
            {
                // Releasing the claim lets a later call retry once the object is known.
                infoGettings.Remove(quote.IdFI);
                return;
            }

            // Instruments with the same ISIN share one model and one request.
            var cachedInfo = _issuerInfoDict[obj.Isin];
            if (cachedInfo != null)
            {
                _fiIssuerInfoDict[quote.IdFI] = cachedInfo;
                return;
            }

            string jsonResultStr;
            // A null response stores nothing and the id stays claimed, so it is not requested
            // again.
            if ((jsonResultStr = await apiServise.GetIssuerInfo(obj.Isin).ConfigureAwait(false)) != null)
            {
                var issuerInfo = JsonConvert.DeserializeObject<IssuerInfoModel>(jsonResultStr);
                _issuerInfoDict[obj.Isin] = issuerInfo;
                _fiIssuerInfoDict[quote.IdFI] = issuerInfo;
            }
        }

        /// <summary>
        /// Fills the symbol icon for the specified quotes.
        /// </summary>
        /// <param name="quotes">
        /// The quotes for which to fill the symbol icon.
        /// </param>
        /// <returns>
        /// A task that represents the asynchronous operation.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// Thrown when the 'quotes' parameter is null.
        /// </exception>
        public async Task FillSymbolIcon(IEnumerable<ExchangeQuoteClient> quotes)
        {
            if (quotes == null)
            {
                throw new System.ArgumentNullException(nameof(quotes));
            }

            if (apiServise.CheckIconGettingPermission() == false)
            {
                return;
            }
            var quotesToProcess = quotes.Where(quote => iconGettings.Add(quote.IdFI)).ToList();
            foreach (var quote in quotesToProcess)
            {
                await FillSymbolIconAsync(quote);
            }
        }

        /// <summary>
        /// Fills the symbol icon for the specified quote.
        /// </summary>
        private async Task FillSymbolIconAsync(ExchangeQuoteClient quote)
        {
            if (apiServise.CheckIconGettingPermission() == false)
            {
                return;
            }

            var obj = DataStorageShared.GetObject(quote.IdFI);

            if (obj == null)
            {
                iconGettings.Remove(quote.IdFI);
                return;
            }

            // An icon already cached under IdObjectBase also serves this instrument, so no request
            // is made.
            var cachedIcon = _objectIconDict[obj.IdObject] ?? _objectIconDict[obj.IdObjectBase];
            if (cachedIcon != null)
            {
                _fiIconDict[quote.IdFI] = cachedIcon;
                return;
            }

            Bitmap image;
            // The object's own icon is tried first, then the one for IdObjectBase, and it is
            // cached under whichever id returned it.
            if ((image = await apiServise.GetSymbolIcon(obj.IdObject).ConfigureAwait(false)) != null)
            {
                _objectIconDict[obj.IdObject] = image;
            }
            else if ((image = await apiServise.GetSymbolIcon(obj.IdObjectBase).ConfigureAwait(false)) != null)
            {
                _objectIconDict[obj.IdObjectBase] = image;
            }

            // Assigned even when both requests returned null, and then GetSymbolIcon yields null
            // for this IdFI.
            _fiIconDict[quote.IdFI] = image;
        }

        /// <summary>
        /// Gets the description of the issuer based on the specified FI.
        /// </summary>
        /// <param name="idFI">
        /// The ID of the FI.
        /// </param>
        /// <returns>
        /// The description of the issuer.
        /// </returns>
        public IssuerInfoModel GetInssuerDescription(int idFI)
        {
            if (_fiIssuerInfoDict.ContainsKey(idFI))
            {
                return _fiIssuerInfoDict[idFI];
            }
            return null;
        }

        /// <summary>
        /// Retrieves the symbol icon for the specified FI.
        /// </summary>
        /// <param name="idFI">
        /// The ID of the FI.
        /// </param>
        /// <returns>
        /// The symbol icon as a Bitmap object.
        /// </returns>
        public Bitmap GetSymbolIcon(int idFI)
        {
            if (_fiIconDict.ContainsKey(idFI))
            {
                return _fiIconDict[idFI];
            }
            return null;
        }
        #endregion
    }
}
