/*
 * Builds one fixed chain of archive data providers in a static constructor and exposes one of them
 * plus a data aggregator. The chain is server, then a cache over the server, then a transformer
 * over that cache, then a second cache over the transformer. The server is also given the first
 * cache as its cached-data informer. Provider hands out the cache that sits directly over the
 * server.
 */
namespace Core.Archive
{
    public static class ArchiveData
    {
        private static readonly IArchiveDataProviderFactory _Factory;
        private static readonly IArchiveDataProvider _Server;
        private static readonly IArchiveDataProvider _ServerCache;
        private static readonly IArchiveDataProvider _Transformer;
        private static readonly IArchiveDataProvider _TransformerCache;
        private static readonly IDataAggregator _Aggregator;

        public static IDataAggregator Aggregator => _Aggregator;

        public static IArchiveDataProvider Provider => _ServerCache;

        static ArchiveData()
        {
            _Factory = new ArchiveDataProviderFactory();
            _Server = _Factory.CreateServerDataProvider();
            _ServerCache = _Factory.CreateCachingDataProvider(_Server);
            _Transformer = _Factory.CreateTransformingDataProvider(_ServerCache);
            _TransformerCache = _Factory.CreateCachingDataProvider(_Transformer);
            // The as cast leaves the informer null if the cache does not implement
            // ICachedDataInformer.
            _Server.CachedDataInformer = _ServerCache as ICachedDataInformer;
            _Aggregator = new DataAggregatorDecorator(DataAggregation.DataAggregator.Instance);
        }
    }
}
