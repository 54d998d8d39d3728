/*
 * Holds one process-wide PackManager and turns protocol mapping data, read from an "ad.xml" file,
 * into masks, message tables and per-type equality and copy delegates. Each request translates a
 * CLR type name into a mapping entity name, asks the file reader for that entity's mapping, and
 * hands the mapping to the common builder. Equality and copy delegates are built once per runtime
 * type and kept in concurrent caches. A file watcher clears the reader's cache whenever the file
 * changes or is renamed.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using NetProtocol.Entities;
using NetProtocol.Interfaces;

namespace NetProtocol.Managers
{
    public sealed class PackManager : IPackManager
    {
        private static readonly object lockObject = new object();
        private static volatile IPackManager _instance;

        /// <summary>
        /// The getter uses double-checked locking so only one instance is created. The setter only
        /// takes effect while no instance exists yet, so an assignment made after the first get is
        /// ignored.
        /// </summary>
        public static IPackManager Instance
        {
            get
            {
                if (_instance == null)
                    lock (lockObject)
                    {
                        if (_instance == null)
                            _instance = new PackManager();
                    }

                return _instance;
            }

            set
            {
                if (_instance == null)
                    lock (lockObject)
                    {
                        if (_instance == null)
                            _instance = value;
                    }
            }
        }

        private readonly string _pathAdFile;

        /// <summary>
        /// Read once in the constructor. Clearing the reader's cache on a file change does not
        /// re-read it.
        /// </summary>
        private Version _protocolVersion;

        private readonly IReaderAdFile _readerAdFile;
        private readonly ICommonBuilder _commonBuilder;

        private readonly FileSystemWatcher _fileSystemWatcher;

        private readonly ConcurrentDictionary<Type, Delegate> _cacheEqualsEntity;
        private readonly ConcurrentDictionary<Type, Delegate> _cacheCopyEntity;

        private PackManager(string pathAdFile = default(string))
        {
            _cacheCopyEntity = new ConcurrentDictionary<Type, Delegate>();
            _cacheEqualsEntity = new ConcurrentDictionary<Type, Delegate>();

            _readerAdFile = new ReaderAdFile();
            _commonBuilder = new CommonBuilder();

            // With no path given, the file is expected next to the executing assembly, for example
            // "C:\app\ad.xml" for an assembly in "C:\app".
            _pathAdFile = pathAdFile ?? string.Format("{0}\\ad.xml",
                              Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));

            var fileInfo = new FileInfo(_pathAdFile);

            // A missing file stops construction, so the Instance getter throws instead of
            // returning a manager.
            if (!fileInfo.Exists)
                throw new Exception(string.Format("File '{0}' does not exists.", _pathAdFile));

            _fileSystemWatcher = new FileSystemWatcher(fileInfo.DirectoryName ?? "DirectoryName", fileInfo.Name);

            _fileSystemWatcher.Changed += OnChangedAdFile;
            _fileSystemWatcher.Renamed += OnChangedAdFile;

            // Watching starts before the version is read, so a change during startup still clears
            // the reader's cache.
            _fileSystemWatcher.EnableRaisingEvents = true;

            if (_protocolVersion == null)
                _protocolVersion = _readerAdFile.GetVersion(_pathAdFile);
        }

        private void OnChangedAdFile(object source, FileSystemEventArgs e)
        {
            _readerAdFile.ClearCache();
        }

        /// <summary>
        /// Maps type names whose mapping entry has another name. For example, "OrderBookClient" and
        /// "OrderBook" both resolve to "OrderBookEntity", and any other name is passed through
        /// unchanged.
        /// </summary>
        private static string FixEntityName(string entityName)
        {
            switch (entityName)
            {
                case "ArchiveRequestEx":
                    return "ArchiveRequestEntity";
                case "ExchangeQuoteClient":
                    return "FinInfoEntity";
                case "OrderEntityEx":
                    return "OrderEntity";
                case "OrderBook":
                case "OrderBookClient":
                    return "OrderBookEntity";
                case "OperationEntityClient":
                    return "ClientOperationEntity";
                case "ServerTradeLimitRequestEntity":
                    return "TradeLimitRequestEntity";
                default:
                    return entityName;
            }
        }

        public string InitMask<T>(bool buildCode = false)
        {
            var type = typeof (T);

            var mapping = _readerAdFile.ReadMapping(_pathAdFile, _protocolVersion, FixEntityName(type.Name));
            var mask = _commonBuilder.InitMask<T>(mapping, buildCode);

            return mask;
        }

        public Dictionary<int, Message> GetMessages()
        {
            return _readerAdFile.GetMessages(_pathAdFile);
        }

        public bool Equals<T>(T thisItem, object item)
        {
            // The cache key is the runtime type, not T, so a null thisItem throws here.
            var thisItemType = thisItem.GetType();

            var cachEquals = _cacheEqualsEntity.GetOrAdd(thisItemType, o =>
                                                                       {
                                                                           var mapping =
                                                                               _readerAdFile.ReadMapping(_pathAdFile,
                                                                                                         _protocolVersion,
                                                                                                         FixEntityName(
                                                                                                             thisItemType
                                                                                                                 .Name));
                                                                           // Equals<object> is passed to the builder as a
                                                                           // callback.
                                                                           var action =
                                                                               _commonBuilder
                                                                                   .Equals<T>(mapping, Equals<object>);

                                                                           return action;
                                                                       });

            // The cached delegate was built with the T of the first caller for this runtime type.
            // When a later caller uses a different T, the cast fails and the slower DynamicInvoke
            // path is taken.
            var funcEquals = cachEquals as Func<T, object, bool>;

            return funcEquals != null
                       ? funcEquals(thisItem, item)
                       : (bool) cachEquals.DynamicInvoke(thisItem, item);
        }

        public void Copy<T>(T thisItem, object item)
        {
            // Both arguments are dereferenced, so either being null throws.
            var thisItemType = thisItem.GetType();
            var itemType = item.GetType();

            // The item's type is the same as, or a base of, the target's type. The copy is
            // therefore keyed and built for the item's type. Otherwise the key stays the target's
            // runtime type.
            if (itemType.IsAssignableFrom(thisItemType))
            {
                thisItemType = itemType;

                // The cached delegate is built under the base type itself, so later copies between
                // base-type instances can use it as well.
                if (!typeof (T).IsAssignableFrom(itemType))
                {
                    // For example, with T = Derived, a Derived target and a Base item,
                    // typeof(Derived) cannot hold a Base. The method re-enters as Copy<Base>,
                    // where the check passes and the delegate for Base is built and cached.
                    typeof (PackManager).GetMethod("Copy").MakeGenericMethod(itemType)
                                        .Invoke(this, new object[] {thisItem, item});
                    return;
                }
            }

            var cachCopy = _cacheCopyEntity.GetOrAdd(thisItemType, o =>
                                                                   {

                                                                       var mapping =
                                                                           _readerAdFile.ReadMapping(_pathAdFile,
                                                                                                     _protocolVersion,
                                                                                                     FixEntityName(
                                                                                                         thisItemType
                                                                                                             .Name));
                                                                       // Copy<object> is passed to the builder as a
                                                                       // callback.
                                                                       var action = _commonBuilder.Copy<T>(mapping,
                                                                                                           Copy<object>);

                                                                       return action;
                                                                   });
            // The same T mismatch as in Equals applies here, so a failed cast falls back to
            // DynamicInvoke.
            var funcEquals = cachCopy as Action<T, object>;

            if (funcEquals != null)
                funcEquals(thisItem, item);
            else
                cachCopy.DynamicInvoke(thisItem, item);
        }
    }
}
