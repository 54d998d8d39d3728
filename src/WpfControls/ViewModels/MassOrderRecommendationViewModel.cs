/*
 * Backs a window that sends one broker recommendation to several chat groups, with per-group
 * quantities taken from a standard-share table read from XML. The constructor loads that table,
 * then fills the issuer lists from recently used symbols. Setting SelectedIssuers cascades through
 * GroupChanged, SelectedIssuer, InstrumentChanged, SelectedMarket and MarketChanged, so each
 * choice resets the ones below it and ends by setting the market price, stop price and price step.
 * The table must load before the issuer lists are filled, because GroupChanged reads it. Send
 * checks the entered values, sends one packet per recognized chat group and then closes the window
 * through Close.
 */
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Enums;
using SELRABEX.Common.Helpers;
using Core;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Xml;
using System.Xml.Serialization;
using WpfControls.Common;
using WpfControls.Interfaces;

namespace WpfControls.ViewModels
{
    public class MassOrderRecommendationViewModel : BindableBase, ICloseWindow
    {
        /// <summary>
        /// XML shape of the standard-share table: a root of group elements, each naming itself by
        /// attribute and listing shares, each share holding one quantity per risk profile.
        /// GroupChanged matches group names against the keys of Issuers, and Send reads the four
        /// quantities.
        /// </summary>
        [Serializable]
        [XmlRoot("СтандартныеДоли")]
        public class ShareDistribution
        {
            [XmlElement("Группа")]
            public ShareGroup[] Groups { get; set; }
        }

        public class ShareGroup
        {
            [XmlAttribute("Название")]
            public string Name { get; set; }
            [XmlElement("Доля")]
            public StandardShare[] Shares { get; set; }
        }

        public class StandardShare
        {
            [XmlAttribute("Значение")]
            public string Value { get; set; }
            [XmlElement(ElementName = "УмеренноКонсервативный")]
            public int ModeratelyConservative { get; set; }
            [XmlElement(ElementName = "Рациональный")]
            public int Rational { get; set; }
            [XmlElement(ElementName = "УмеренноАгрессивный")]
            public int ModeratelyAggressive { get; set; }
            [XmlElement(ElementName = "Агрессивный")]
            public int Aggressive { get; set; }

            /// <summary>
            /// Maps the four known Value strings to display labels; any other value, including
            /// null, shows as an empty string.
            /// </summary>
            public override string ToString()
            {
                switch (Value)
                {
                    case "1":
                        return "1 доля";
                    case "2/3":
                        return "2/3 доли";
                    case "1/2":
                        return "1/2 доли";
                    case "1/3":
                        return "1/3 доли";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Order types offered per RecommendationFlag value; only keys 0 and 1 exist, so any other
        /// flag throws KeyNotFoundException on lookup. Limit is added first in each inner
        /// dictionary, which the RecommendationFlag setter relies on when it takes the first entry.
        /// </summary>
        private Dictionary<int, Dictionary<OrderType, string>> _allOrderTypes = new()
        {
            { 0, new Dictionary<OrderType, string>
            {
                { OrderType.ExchangeLimit,    "Лимит" },
                { OrderType.StopMarket,       "Стоп-маркет" },
            } },

            { 1, new Dictionary<OrderType, string>
            {
                { OrderType.ExchangeLimit,    "Лимит" },
                { OrderType.StopLossExchange, "Стоп-лимит" },
            } },
        };

        private OrderType _selectedOrderType = OrderType.ExchangeLimit;

        /// <summary>
        /// Group name to object id to symbol. Both keys must equal the group names in the XML,
        /// since GroupChanged finds shares by the key of the selected inner dictionary; both lists
        /// start empty and are filled by UpdateInstruments.
        /// </summary>
        private Dictionary<string, Dictionary<int, string>> _issuers = new()
        {
            { "Акции РФ",  new Dictionary<int, string>() },
            { "Акции США", new Dictionary<int, string>() },
        };

        /// <summary>
        /// Used until MarketChanged reads the instrument's step, and restored when no extended info
        /// exists.
        /// </summary>
        private double _priceStep = 1;

        private bool _sellMode;
        private int _recommendationFlag;
        private bool _priceWarning;
        private string _priceWarningText;
        private string _recommendationText;
        private string _issuerLabel;
        private string _issuerDescription;
        private ObservableCollection<StandardShare> _currentShares;
        private StandardShare _selectedShare;
        private Dictionary<OrderType, string> _orderTypes;
        private Dictionary<int, string> _selectedIssuers;
        private int _selectedIssuer;
        private Dictionary<MarketBoardType, string> _markets;
        private MarketBoardType _selectedMarket;
        /// <summary>
        /// Last price of the selected instrument, or 0 when no quote is available; CheckPrice
        /// compares Price against it.
        /// </summary>
        private double _marketPrice;
        private double _price;
        private double _stopPrice;

        public MassOrderRecommendationViewModel()
        {
            BuyCommand = new SimpleCommand(() =>
            {
                SellMode = false;
            });

            SellCommand = new SimpleCommand(() =>
            {
                SellMode = true;
            });

            SendCommand = new SimpleCommand(Send);

            UpdateTableFromXml();
            UpdateInstruments();
            // Order types for the initial flag 0; SelectedOrderType keeps its field default here
            // instead of being reset.
            OrderTypes = _allOrderTypes[_recommendationFlag];
        }

        public Action Close { get; set; }
        public ICommand BuyCommand { get; set; }
        public ICommand SellCommand { get; set; }
        public ICommand SendCommand { get; set; }

        public bool SellMode
        {
            get => _sellMode;
            set => Set(ref _sellMode, value);
        }

        public int RecommendationFlag
        {
            get => _recommendationFlag;
            set
            {
                _recommendationFlag = value;
                OnPropertyChanged(nameof(RecommendationFlag));
                // Replacing the list and then choosing its first key keeps SelectedOrderType
                // within the offered types; for flag 1 this gives ExchangeLimit.
                OrderTypes = _allOrderTypes[_recommendationFlag];
                SelectedOrderType = OrderTypes.FirstOrDefault().Key;
            }
        }

        public bool PriceWarning
        {
            get => _priceWarning;
            set => Set(ref _priceWarning, value);
        }

        public string PriceWarningText
        {
            get => _priceWarningText;
            set => Set(ref _priceWarningText, value);
        }

        public string RecommendationText
        {
            get => _recommendationText;
            set => Set(ref _recommendationText, value);
        }

        public string IssuerLabel
        {
            get => _issuerLabel;
            set => Set(ref _issuerLabel, value);
        }

        public string IssuerDescription
        {
            get => _issuerDescription;
            set => Set(ref _issuerDescription, value);
        }

        private ShareDistribution _shares;

        public ObservableCollection<StandardShare> CurrentShares
        {
            get => _currentShares;
            set { _currentShares = value; OnPropertyChanged(nameof(CurrentShares)); }
        }

        public StandardShare SelectedShare
        {
            get => _selectedShare;
            set => Set(ref _selectedShare, value);
        }

        public Dictionary<OrderType, string> OrderTypes
        {
            get => _orderTypes;
            set => Set(ref _orderTypes, value);
        }

        public OrderType SelectedOrderType
        {
            get => _selectedOrderType;
            set => Set(ref _selectedOrderType, value);
        }

        public Dictionary<string, Dictionary<int, string>> Issuers
        {
            get => _issuers;
            set => Set(ref _issuers, value);
        }

        public Dictionary<int, string> SelectedIssuers
        {
            get => _selectedIssuers;
            set
            {
                _selectedIssuers = value;
                OnPropertyChanged(nameof(SelectedIssuers));
                // Setting the list starts the cascade that picks the first issuer, then its
                // shares, markets and prices.
                GroupChanged();
            }
        }

        public int SelectedIssuer
        {
            get => _selectedIssuer;
            set
            {
                _selectedIssuer = value;
                OnPropertyChanged(nameof(SelectedIssuer));
                InstrumentChanged();
            }
        }

        public Dictionary<MarketBoardType, string> Markets
        {
            get => _markets;
            set => Set(ref _markets, value);
        }

        public MarketBoardType SelectedMarket
        {
            get => _selectedMarket;
            set
            {
                _selectedMarket = value;
                OnPropertyChanged(nameof(SelectedMarket));
                MarketChanged();
            }
        }

        public double PriceStep
        {
            get => _priceStep;
            set => Set(ref _priceStep, value);
        }

        public double Price
        {
            get => _price;
            // Every price change, whether typed or set by MarketChanged, reruns the deviation
            // check.
            set { _price = value; OnPropertyChanged(nameof(Price)); CheckPrice(); }
        }
        public double StopPrice
        {
            get => _stopPrice;
            set => Set(ref _stopPrice, value);
        }

        /// <summary>
        /// Warns when no market price is known, or when Price differs from it by more than 4
        /// percent. Example: with a market price of 100, a price of 105 differs by 5, which is more
        /// than 4, so the warning shows; 103 differs by 3 and does not.
        /// </summary>
        private void CheckPrice()
        {
            if (_marketPrice == 0)
            {
                PriceWarning = true;
                return;
            }

            PriceWarning = Math.Abs(_marketPrice - _price) > _marketPrice * 0.04;
        }

        /// <summary>
        /// Walks the recently used symbols and resolves each through instrument, object, object
        /// type and object group. Any missing link, an expired object or a group absent from the
        /// allowed order parameters skips the symbol. Only Actions and Foreign_actions objects are
        /// listed.
        /// </summary>
        private void UpdateInstruments()
        {
            foreach (var id in SubscriptionManager.Instance.MostRecentUsedSymbols)
            {
                var fi = DataStorageShared.FinInstruments[id];
                if (fi is null)
                {
                    continue;
                }

                var objects = DataStorageShared.GetObjectsByIdObject(fi.IdObject);
                if (objects is null)
                {
                    continue;
                }

                var objType = DataStorageShared.ObjectTypes[objects.IdObjectType];
                if (objType is null)
                {
                    continue;
                }

                var group = DataStorageShared.ObjectGroups[objType.IdObjectGroup];
                if (group is null)
                {
                    continue;
                }

                if (objects.Expired != 0 ||
                    !DataStorageShared.AllowedOrderParamsEx.ContainsKey(DataStorageShared.GetObjectGroup(objects.IdObject)))
                {
                    continue;
                }

                switch (group.IdObjectGroup)
                {
                    case ObjectGroup.Actions:
                    case ObjectGroup.Foreign_actions:
                        {
                            if (fi.IdGate == Gate.SPB)
                            {
                                // An object id is listed once; a later instrument of the
                                // same object sets the same symbol again. SPB-gate
                                // instruments go to the US list and all other gates to the RF
                                // list.
                                Issuers["Акции США"][objects.IdObject] = objects.SymbolObject;
                            }
                            else
                            {
                                Issuers["Акции РФ"][objects.IdObject] = objects.SymbolObject;
                            }
                            break;
                        }
                    default:
                        break;
                }
            }

            // Selecting the RF list last starts the selection cascade once both lists are
            // complete.
            SelectedIssuers = Issuers["Акции РФ"];
        }

        /// <summary>
        /// Makes sure the user config exists, copying the default file when it is missing, then
        /// deserializes it into _shares. The count and name checks expect exactly the RF group
        /// first and the US group second, which GroupChanged depends on.
        /// </summary>
        private void UpdateTableFromXml()
        {
            if (!File.Exists(ApplicationPaths.StandardSharesConfig))
            {
                string defaultFileName = Path.Combine(ApplicationPaths.ApplicationDefaultFolders, "Config", "StandardShares.xml");
                if (File.Exists(defaultFileName))
                {
                    File.Copy(defaultFileName, ApplicationPaths.StandardSharesConfig);
                }
                else
                {
                    MessageBox.Show("Не найден файл " + ApplicationPaths.StandardSharesConfig, "Ошибка");
                    Close?.Invoke();
                }
            }

            // Deserialization also runs after the missing-file branch, so when neither file exists
            // the FileStream constructor throws FileNotFoundException.
            XmlSerializer serializer = new(typeof(ShareDistribution));
            using (FileStream fs = new(ApplicationPaths.StandardSharesConfig, FileMode.Open))
            {
                _shares = (ShareDistribution)serializer.Deserialize(fs);
            }

            if (_shares.Groups.Count() != 2)
            {
                Close?.Invoke();
            }

            if (_shares.Groups[0].Name != "Акции РФ" ||
                _shares.Groups[1].Name != "Акции США")
            {
                Close?.Invoke();
            }
        }

        /// <summary>
        /// Chooses the first issuer of the new list (key 0 when the list is empty) and shows the
        /// share rows of the matching XML group. The group name is found by reference equality
        /// between SelectedIssuers and the values of Issuers, so SelectedIssuers must be one of
        /// those two dictionaries; otherwise no XML group matches and reading Shares throws.
        /// </summary>
        private void GroupChanged()
        {
            SelectedIssuer = SelectedIssuers.FirstOrDefault().Key;

            string group = Issuers.FirstOrDefault(x => x.Value == SelectedIssuers).Key;
            var currentShares = _shares.Groups.FirstOrDefault(g => g.Name == group).Shares;

            CurrentShares = new ObservableCollection<StandardShare>(currentShares);
            // SelectedShare defaults to the first row so Send has quantities; an empty group
            // leaves it null.
            SelectedShare = CurrentShares.FirstOrDefault();
        }

        /// <summary>
        /// Shows the selected object's name and description and rebuilds Markets from the boards of
        /// all its instruments. It keeps boards whose type is not 0 and that the object group's
        /// allowed order parameters contain. When the object id is unknown, the method returns and
        /// the previous markets and prices stay.
        /// </summary>
        private void InstrumentChanged()
        {
            var selectedObject = DataStorageShared.GetObjectsByIdObject(SelectedIssuer);

            if (selectedObject == null)
                return;

            IssuerDescription = selectedObject.DescObject;
            IssuerLabel = selectedObject.NameObject;

            var markets = new Dictionary<MarketBoardType, string>();
            var objectType = DataStorageShared.ObjectTypes[selectedObject.IdObjectType];
            if (objectType != null)
            {
                foreach (var m in DataStorageShared.IdFiForObjects[SelectedIssuer].Select(id => DataStorageShared.FinInstruments[id]).OfType<FinInstrumentEntity>().Select(fi => fi.IdMarketBoard).ToList())
                {
                    var market = DataStorageShared.MarketBoards[m];
                    if (market == null || market.IdBoardType == 0)
                        continue;

                    if (DataStorageShared.AllowedOrderParamsEx[objectType.IdObjectGroup]?.ContainsKey(market.IdMarketBoard) != true)
                        continue;

                    // Add throws ArgumentException if two instruments of the object share a board.
                    markets.Add(market.IdMarketBoard, market.NameMarketBoard);
                }
            }
            Markets = markets;
            // Selecting the first market, or the default value when none qualify, loads its price
            // and step.
            SelectedMarket = Markets.FirstOrDefault().Key;
        }

        /// <summary>
        /// Reads the last quote of the instrument for the chosen issuer and board. _marketPrice is
        /// set before Price because the Price setter runs CheckPrice against it. With no quote, all
        /// prices become 0: the warning shows, and Send refuses to send until a price is typed.
        /// </summary>
        private void MarketChanged()
        {
            var idFI = DataStorageShared.GetIdFI(SelectedIssuer, SelectedMarket);
            var Finfo = QuotesManager.Instance.GetSafeCopy(idFI);

            if (Finfo != null)
            {
                _marketPrice = Finfo.Last;
                Price = Finfo.Last;
                StopPrice = Finfo.Last;
                PriceWarningText = "Введенная цена сильно отличается от рыночной";
            }
            else
            {
                _marketPrice = 0;
                Price = 0;
                StopPrice = 0;
                PriceWarningText = "Невозможно проверить рыночную цену, нет подписки на инструмент";
            }

            // The price step falls back to 1 when no extended info exists for the instrument.
            var fi_exd = DataStorageShared.FinInfoExt[idFI];
            if (fi_exd != null)
            {
                PriceStep = fi_exd.PriceStep;
            }
            else
            {
                PriceStep = 1;
            }
        }

        /// <summary>
        /// Requires a non-zero price and a recommendation text, plus a non-zero stop price for
        /// stop-limit orders; otherwise nothing is sent and the window stays open.
        /// </summary>
        private void Send()
        {
            if (Price == 0 || string.IsNullOrEmpty(RecommendationText))
                return;

            if (SelectedOrderType == OrderType.StopLossExchange)
            {
                if (StopPrice == 0)
                    return;
            }

            // A group id gets an order only when its chat group exists and its name equals the
            // expected profile name; the quantity comes from the matching column of SelectedShare.
            // For example, group 62, named for aggressive clients, gets SelectedShare.Aggressive.
            int[] chatGroupIds = { 61, 62, 63, 64 };
            foreach (var groupId in chatGroupIds)
            {
                var chatGroup = DataStorageShared.ChatGroups[groupId];
                var groupName = chatGroup?.NameChatGroup ?? "";
                int quantity;

                switch (groupId)
                {
                    case 61:
                        if (groupName != "Персональный брокер: Рациональные")
                            continue;
                        quantity = SelectedShare.Rational;
                        break;

                    case 62:
                        if (groupName != "Персональный брокер: Агрессивные")
                            continue;
                        quantity = SelectedShare.Aggressive;
                        break;

                    case 63:
                        if (groupName != "Персональный брокер: Умеренно агрессивные")
                            continue;
                        quantity = SelectedShare.ModeratelyAggressive;
                        break;

                    case 64:
                        if (groupName != "Персональный брокер: Умеренно консервативные")
                            continue;
                        quantity = SelectedShare.ModeratelyConservative;
                        break;
                    default:
                        continue;
                }

                var idFi = DataStorageShared.GetIdFI(SelectedIssuer, SelectedMarket);
                // Flags maps RecommendationFlag 0 to 1 and 1 to 2. Price and StopPrice are sent
                // for every order type, and the idFi lookup repeats for each group with the same
                // inputs.
                var recommendation = new BrokerRecommendationEntity
                {
                    IdChatGroup = groupId,
                    IdClientStrategy = chatGroup?.IdClientStrategy ?? 0,
                    AcceptTime = ConnectionManager.Instance.GetServerTime(),
                    Comment = RecommendationText,
                    BuySell = SellMode ? OrderDirection.Sell : OrderDirection.Buy,
                    IdMarketBoard = SelectedMarket,
                    Price = Price,
                    StopPrice = StopPrice,
                    Quantity = quantity,
                    IdFi = idFi,
                    IdQuantityType = QuantityType.Qty,
                    Flags = (BrokerRecommendationFlags)(_recommendationFlag + 1),
                    IdLifeTime = LifeTime.OneDay,
                    IdOrderType = SelectedOrderType,
                };

                // A failed send throws at that group; packets already sent for earlier groups stay
                // sent, and the window stays open.
                if (!ConnectionManager.Instance.SendPacket(recommendation))
                {
                    throw new Exception($"Невозможно отправить запрос на сервер, так как нет связи с сервером.");
                }
            }

            // Closes only after every matching group was sent.
            Close?.Invoke();
        }

    }
}
