/*
 * Keeps named lists of integer symbols, with case-insensitive names, and routes trade and
 * aggregate updates into a shared manager. SymbolLists holds all lists in one dictionary; every
 * public mutator checks the list exists, changes it, and then raises Changed with a
 * SymbolListEventArgs built by one of the factory methods. A new Changed subscriber first receives
 * one ForNewSubscriber event per existing list, so it can build the same state that later
 * incremental events keep up to date. Serialize and Deserialize convert the whole set of lists to
 * and from XML. TradeAggrManager is a singleton that filters incoming trades and aggregates and
 * passes them to per-key aggregates obtained through Get.
 */
namespace Core
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Concurrent;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using System.Xml;
    using SELRABEX.Common.Helpers;
    using SELRABEX.Common.DataStructures;

    /// <summary>
    /// Хранит списки символов.
    /// Списками пользователь может управлять.
    /// Списки рассылаются всем клиентам, подписавшимся в SubscribeAllSymbolListEvent.
    /// При добавлении нового подписчика ему посылается серия событий для добавления всех списков.
    /// </summary>
    public class SymbolLists
    {
        public delegate void SymbolListChangedEventHandler(object sender, SymbolListEventArgs e);

        public enum ChangeType
        {
            Added,          /// Добавлен новый список
            Removed,        /// Список удален
            Renamed,        /// Список переименован
            ItemsAdded,     /// В спискек добавлены новые элементы
            ItemsRemoved,   /// Из списка удалены элементы
            ForNewSubscriber,   /// Передается только новому подписчику, чтобы результат выглядел как последовательный вызов Added -> Symbols
            Deserialized        /// Целиком заменено состояние списков
        }

        /// <summary>
        /// Which properties are filled depends on ChangeType: ListNewName is set only for Renamed,
        /// Symbols is null for Removed and Deserialized, and Symbols is also null for an Added
        /// event raised by AddList, because a new list starts empty.
        /// </summary>
        public class SymbolListEventArgs : EventArgs
        {
            public ChangeType ChangeType { get; private set; }
            public string ListName { get; private set; }
            public string ListNewName { get; private set; }
            public IEnumerable<int> Symbols { get; private set; }

            /// <summary>
            /// With initNewSubscriber set, the event is tagged ForNewSubscriber instead of Added,
            /// so a receiver can tell a replayed list from one just created.
            /// </summary>
            internal static SymbolListEventArgs CreateListAddedEvent(string listName, IEnumerable<int> symbols = null, bool initNewSubscriber = false)
            {
                return new SymbolListEventArgs { ChangeType = initNewSubscriber ? ChangeType.ForNewSubscriber : ChangeType.Added, ListName = listName, Symbols = symbols };
            }

            internal static SymbolListEventArgs CreateListRemovedEvent(string listName)
            {
                return new SymbolListEventArgs { ChangeType = ChangeType.Removed, ListName = listName };
            }

            internal static SymbolListEventArgs CreateListRenamedEvent(string listOldName, string listNewName)
            {
                return new SymbolListEventArgs { ChangeType = ChangeType.Renamed, ListName = listOldName, ListNewName = listNewName };
            }

            internal static SymbolListEventArgs CreateListItemAddedEvent(string listName, int symbol)
            {
                return new SymbolListEventArgs { ChangeType = ChangeType.ItemsAdded, ListName = listName, Symbols = new[] {symbol} };
            }

            internal static SymbolListEventArgs CreateListMultipleItemsAddedEvent(string listName, IEnumerable<int> symbols)
            {
                return new SymbolListEventArgs { ChangeType = ChangeType.ItemsAdded, ListName = listName, Symbols = symbols };
            }

            internal static SymbolListEventArgs CreateListMultipleItemsRemovedEvent(string listName, IEnumerable<int> symbols)
            {
                return new SymbolListEventArgs { ChangeType = ChangeType.ItemsRemoved, ListName = listName, Symbols = symbols };
            }

            internal static SymbolListEventArgs CreateListItemRemovedEvent(string listName, int symbol)
            {
                return new SymbolListEventArgs { ChangeType = ChangeType.ItemsRemoved, ListName = listName, Symbols = new[] { symbol } };
            }

            internal static SymbolListEventArgs CreateDeserializedEvent()
            {
                return new SymbolListEventArgs { ChangeType = ChangeType.Deserialized };
            }
        }

        /// <summary>
        /// Keys compare with OrdinalIgnoreCase, so "Main" and "MAIN" name the same list. Each value
        /// keeps symbols in insertion order, and that order is what Serialize writes.
        /// </summary>
        private readonly Dictionary<string, List<int>> _symbolLists = new Dictionary<string, List<int>>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Backing delegate for Changed. The mutators invoke it directly, so only the add accessor
        /// performs the replay of existing lists.
        /// </summary>
        private SymbolListChangedEventHandler _changed;

        public event SymbolListChangedEventHandler Changed
        {
            // Before the handler is attached, it is called once per existing list with a ToArray
            // copy of that list's symbols. Events raised later therefore arrive only after this
            // replay. A handler that throws here is never attached.
            add
            {
                // Initialize new subscriber.
                foreach (var pair in _symbolLists)
                    value(this, SymbolListEventArgs.CreateListAddedEvent(pair.Key, pair.Value.ToArray(), true));

                _changed += value;
            }
            remove
            {
                _changed -= value;
            }
        }

        public SymbolLists()
        {
            // Guarantees at least one list right after construction. No event is raised, because
            // there are no subscribers yet.
            CreateDefaultSymbolList();
        }

        /// <summary>
        /// Null or empty names are rejected. Uniqueness is checked case-insensitively, so adding
        /// "a" while "A" exists throws.
        /// </summary>
        public void AddList(string listName)
        {
            if (string.IsNullOrEmpty(listName))
                throw new InvalidOperationException("Недопустимое имя списка");

            if (_symbolLists.ContainsKey(listName))
                throw new InvalidOperationException("Список символов с таким именем уже существует");

            _symbolLists.Add(listName, new List<int>());

            if (_changed != null)
                _changed(this, SymbolListEventArgs.CreateListAddedEvent(listName));
        }

        public void RemoveList(string listName)
        {
            if (!_symbolLists.ContainsKey(listName))
                throw new InvalidOperationException("Нет списка символов с указанным именем");

            _symbolLists.Remove(listName);

            if (_changed != null)
                _changed(this, SymbolListEventArgs.CreateListRemovedEvent(listName));
        }

        /// <summary>
        /// The same list object is moved under the new key, so its symbols are kept. Because names
        /// are case-insensitive, renaming "Tech" to "TECH" finds the new name already present and
        /// throws.
        /// </summary>
        public void RenameList(string listOldName, string listNewName)
        {
            List<int> symbols;

            if (!_symbolLists.TryGetValue(listOldName, out symbols))
                throw new InvalidOperationException("Нет списка символов с указанным именем");

            if (_symbolLists.ContainsKey(listNewName))
                throw new InvalidOperationException("Список символов с таким именем уже существует");

            // The old key must be removed first. Otherwise Add would see the key and throw
            // whenever both names differ only in case.
            _symbolLists.Remove(listOldName);
            _symbolLists.Add(listNewName, symbols);

            if (_changed != null)
                _changed(this, SymbolListEventArgs.CreateListRenamedEvent(listOldName, listNewName));
        }

        public bool Contains(string listName)
        {
            return _symbolLists.ContainsKey(listName);
        }

        public bool ListContainsSymbol(string listName, int symbol)
        {
            List<int> symbols;

            if (!_symbolLists.TryGetValue(listName, out symbols))
                throw new InvalidOperationException("Нет списка символов с указанным именем");

            return symbols.Contains(symbol);
        }
        /// <summary>
        /// Returns true for an empty symbols sequence, because All over no elements is true. Each
        /// lookup is a linear List.Contains.
        /// </summary>
        public bool ListContainsMultipleSymbols(string listName, IEnumerable<int> symbols)
        {
            List<int> symbolList;

            if (!_symbolLists.TryGetValue(listName, out symbolList))
                throw new InvalidOperationException("Нет списка символов с указанным именем");

            return symbols.All(symbol => symbolList.Contains(symbol));
        }

        public void AddSymbolToList(string listName, int symbol)
        {
            List<int> symbols;

            if (!_symbolLists.TryGetValue(listName, out symbols))
                throw new InvalidOperationException("Нет списка символов с указанным именем");

            // Duplicates are refused with an exception, unlike AddMultipleSymbolsToList, which
            // silently skips them.
            if (symbols.Contains(symbol))
                throw new InvalidOperationException("Символ уже находится в списке");

            symbols.Add(symbol);

            if (_changed != null)
                _changed(this, SymbolListEventArgs.CreateListItemAddedEvent(listName, symbol));
        }

        public void AddMultipleSymbolsToList(string listName, IEnumerable<int> symbols)
        {
            List<int> symbolList;

            if (!_symbolLists.TryGetValue(listName, out symbolList))
                throw new InvalidOperationException("Нет списка символов с указанным именем");

            // The SortedSet is used for fast membership tests and is updated inside the loop, so
            // duplicates within the input are also skipped. Example: list [5] with input [5, 7, 7]
            // ends as [5, 7], and the event carries [7].
            var existingSymbols = new SortedSet<int>(symbolList);
            var addingSymbols = new List<int>();

            foreach (var symbol in symbols)
            {
                if (existingSymbols.Contains(symbol)) continue;

                symbolList.Add(symbol);
                existingSymbols.Add(symbol);
                addingSymbols.Add(symbol);
            }

            // The event is raised even when nothing was added. In that case it carries an empty
            // sequence.
            if (_changed != null)
                _changed(this, SymbolListEventArgs.CreateListMultipleItemsAddedEvent(listName, addingSymbols));

        }

        public void RemoveMultipleSymbolsFromList(string listName, IEnumerable<int> symbols)
        {
            List<int> symbolList;

            if (!_symbolLists.TryGetValue(listName, out symbolList))
                throw new InvalidOperationException("Нет списка символов с указанным именем");

            // Symbols absent from the list are ignored rather than rejected. Example: list [1, 2,
            // 3] with input [2, 9] leaves [1, 3] and reports [2]. The event is raised even if
            // nothing was removed.
            var existingSymbols = new SortedSet<int>(symbolList);
            var removingSymbols = new List<int>();

            foreach (var symbol in symbols)
            {
                if (!existingSymbols.Contains(symbol)) continue;

                // List.Remove deletes only the first matching element.
                symbolList.Remove(symbol);
                existingSymbols.Remove(symbol);
                removingSymbols.Add(symbol);
            }

            _changed?.Invoke(this, SymbolListEventArgs.CreateListMultipleItemsRemovedEvent(listName, removingSymbols));
        }

        public void ClearList(string listName)
        {
            List<int> symbolList;

            if (!_symbolLists.TryGetValue(listName, out symbolList))
                throw new InvalidOperationException("Нет списка символов с указанным именем");

            var removingSymbols = new List<int>();
            // The loop iterates this sorted copy rather than symbolList, because removing from a
            // List while enumerating it would throw. As a result, the event lists the removed
            // symbols in ascending order.
            var existingSymbols = new SortedSet<int>(symbolList);

            foreach (var symbol in existingSymbols)
            {
                symbolList.Remove(symbol);
                removingSymbols.Add(symbol);
            }

            _changed?.Invoke(this, SymbolListEventArgs.CreateListMultipleItemsRemovedEvent(listName, removingSymbols));
        }

        public void RemoveSymbolFromList(string listName, int symbol)
        {
            List<int> symbols;

            if (!_symbolLists.TryGetValue(listName, out symbols))
                throw new InvalidOperationException("Нет списка символов с указанным именем");

            if (!symbols.Contains(symbol))
                throw new InvalidOperationException("Символ не присутствует в списке");

            symbols.Remove(symbol);

            if (_changed != null)
                _changed(this, SymbolListEventArgs.CreateListItemRemovedEvent(listName, symbol));
        }

        /// <summary>
        /// Returns the stored List itself rather than a copy, so callers see later changes to it,
        /// and casting it back to a List would bypass the Changed notifications.
        /// </summary>
        public IEnumerable<int> GetList(string listName)
        {
            List<int> symbols;

            if (!_symbolLists.TryGetValue(listName, out symbols))
                throw new InvalidOperationException("Нет списка символов с указанным именем");

            return symbols;
        }

        /// <summary>
        /// Returns the live key collection. Adding, removing or renaming a list while a caller
        /// enumerates it makes that enumeration throw.
        /// </summary>
        public IEnumerable<string> GetListNames()
        {
            return _symbolLists.Keys;
        }

        public int GetSymbolCount(string listName)
        {
            List<int> symbols;

            if (!_symbolLists.TryGetValue(listName, out symbols))
                throw new InvalidOperationException("Нет списка символов с указанным именем");

            return symbols.Count;
        }

        public int ListCount => _symbolLists.Count;

        /// <summary>
        /// Tries the base name first and then appends an increasing counter until the name is free.
        /// Example: if "A" and "A 1" exist, GetNewlyAddingListName("A") returns "A 2". The check is
        /// case-insensitive, like every lookup on the dictionary.
        /// </summary>
        public string GetNewlyAddingListName(string newListName = "Новый список")
        {
            string symbolListName = newListName;
            int namingIndex = 1;

            while (_symbolLists.ContainsKey(symbolListName))
            {
                symbolListName = string.Format("{0} {1}", newListName, namingIndex);
                namingIndex++;
            }

            return symbolListName;
        }

        /// <summary>
        /// Writes &lt;Content&gt;&lt;List Name="..."&gt;&lt;Symbol
        /// Id="..."/&gt;&lt;/List&gt;&lt;/Content&gt; without an XML declaration. Ids use the
        /// invariant culture, so the text reads back the same on any machine.
        /// </summary>
        public string Serialize()
        {
            var content = new StringBuilder();

            using (var contentWriter = XmlWriter.Create(content, new XmlWriterSettings() { OmitXmlDeclaration = true }))
            {
                contentWriter.WriteStartElement("Content");
                foreach (var pair in _symbolLists)
                {
                    contentWriter.WriteStartElement("List");
                    contentWriter.WriteAttributeString("Name", pair.Key);
                    foreach (var symbol in pair.Value)
                    {
                        contentWriter.WriteStartElement("Symbol");
                        contentWriter.WriteAttributeString("Id", symbol.ToString(CultureInfo.InvariantCulture));
                        contentWriter.WriteEndElement();
                    }
                    contentWriter.WriteEndElement();
                }
                contentWriter.WriteEndElement();
            }
            return content.ToString();
        }

        private void CreateDefaultSymbolList()
        {
            // Only fills an empty collection. It is called from the constructor and at the end of
            // Deserialize, so at least one list exists after both. RemoveList can still remove the
            // last list.
            if (_symbolLists.Count == 0)
            {
                _symbolLists.Add(GetNewlyAddingListName(), new List<int>());
            }
        }

        public void Deserialize(string content)
        {
            var document = new XmlDocument();
            // The XML is parsed before the current lists are cleared, so malformed content throws
            // while the existing state is still intact.
            document.LoadXml(content);

            _symbolLists.Clear();

            if (document.DocumentElement != null)
                foreach (XmlNode node in document.DocumentElement.ChildNodes)
                {
                    var symbols = new List<int>();
            
                    // Child nodes without attributes, such as text nodes, are skipped. List names
                    // that are empty or that repeat an earlier name case-insensitively are
                    // dropped, so the first occurrence wins.
                    if (node.Attributes != null)
                    {
                        var name = node.Attributes["Name"].Value;
                        if (!string.IsNullOrEmpty(name) && !_symbolLists.ContainsKey(name))
                        {
                            // Child nodes without attributes are filtered out, and each remaining
                            // child contributes its Id attribute parsed as an int.
                            symbols.AddRange(
                                node.ChildNodes.Cast<XmlNode>()
                                    .Select(symbolNode => new { symbolNode, attrs = symbolNode.Attributes })
                                    .Where(a => a.attrs != null)
                                    .Select(a => int.Parse(a.attrs["Id"].Value)));

                            _symbolLists.Add(name, symbols);
                        }
                    }

                }


            CreateDefaultSymbolList();

            // One Deserialized event replaces all per-list events, so subscribers must rebuild
            // their state from GetListNames and GetList. No ForNewSubscriber replay happens here.
            if (_changed != null)
                _changed(this, SymbolListEventArgs.CreateDeserializedEvent());
        }
    }

    /// <summary>
    /// A single shared Instance is created with an exception handler that forwards to
    /// LogFileManager.AddError.
    /// </summary>
    public class TradeAggrManager : BaseInitManager<TradeAggregate, PacketItem>
    {
        public static readonly TradeAggrManager Instance = new TradeAggrManager((m, e, n) => LogFileManager.AddError(m, e, n));


        /// <summary>
        /// Only Regular trades with a nonzero IdFI reach an aggregate. A nonzero reject reason
        /// returned by the aggregate is reported with the trade's IdFI and Revision under the
        /// "trade_mana" tag, and the trade is not retried.
        /// </summary>
        public void Update(AllTradeEntity trade)
        {
            // пропускаем все сделки кроме обычных, также не считаем агрегаты для кассовых и внебиржевых сделок
            if (trade.IdTradeType != TradeType.Regular || trade.IdFI == 0)
                return;

            var aggr = Get(trade);
            var rejectReason = aggr.Update(trade);

            if (rejectReason != 0)
            {
                PacketOperationQueue.ExceptionHandler(
                    $"IdFi:{trade.IdFI} Revision:{trade.Revision} rejected after {rejectReason}", null, "trade_mana");
            }
        }

        public void ClearManager()
        {
            Clear();
        }

        public void Update(TradeAggregate aggregate)
        {
            // Every incoming aggregate is reported under the "aggr_mana" tag before it is handled,
            // with the prefix "u".
            PacketOperationQueue.ExceptionHandler($"u{aggregate}", null, "aggr_mana");

            // IdFI 0 marks a group-wide message. It clears data only when its Flags equal Purge,
            // and any other IdFI 0 aggregate is ignored.
            if (aggregate.IdFI == 0)
            {
                // зачищаем все данные
                if (aggregate.Flags == InitFlagType.Purge)
                    GroupClear(aggregate);
            }
            else
            {
                var aggr = Get(aggregate);
                var rejectReason = aggr.Update(aggregate);

                // The reject reason is reported with the prefix "r" even when it is zero, so every
                // update of an existing key leaves a trace.
                PacketOperationQueue.ExceptionHandler($"r{rejectReason} {aggregate}", null, "aggr_mana");
            }
        }

        /// <summary>
        /// The base class receives the "TradeAggrInquiry" name and the handler. Initialize with
        /// SendInitEntity runs last in the constructor, after the base constructor has finished.
        /// </summary>
        public TradeAggrManager(ExceptionHandlerDelegate handlerDelegate)
            : base("TradeAggrInquiry", handlerDelegate)
        {
            Initialize(SendInitEntity);
        }
    }

}
