/*
 * Archive data comes from an IArchiveDataProvider. The factory builds a server provider plus
 * caching and transforming providers that each wrap an existing provider, so they can be stacked,
 * e.g. CreateCachingDataProvider(CreateServerDataProvider()). GetDataAsync answers a request
 * asynchronously.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SELRABEX.Common.DataStructures;

namespace Core.Archive
{
	public interface IArchiveDataProviderFactory
	{
		IArchiveDataProvider CreateServerDataProvider();
		IArchiveDataProvider CreateCachingDataProvider(IArchiveDataProvider provider);
		IArchiveDataProvider CreateTransformingDataProvider(IArchiveDataProvider provider);
	}

	public interface IArchiveDataProvider
	{
		DataProviderCapabilities Capabilities { get; }
		/// <summary>
		/// It has a setter, so an informer can be attached after the provider has been built.
		/// </summary>
		ICachedDataInformer CachedDataInformer { get; set; }

		Task<ArchiveDataResponse> GetDataAsync(ArchiveDataRequest request);
	}

	public interface ICachedDataInformer
	{
		/// <summary>
		/// Looks up cached interval info by instrument id, timeframe and point type.
		/// </summary>
		IEnumerable<IntervalInfoEntity> GetCachedInfo(int idFi, TradeFrame timeFrame, DataPointsEnum pointType);
	}
}
