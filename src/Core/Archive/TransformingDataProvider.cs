using System;
using System.Linq;
using System.Threading.Tasks;
using SELRABEX.Common.DataStructures;

namespace Core.Archive
{
    /// <summary>
    /// Обертывает провайдер данных, добавляя поддержку фреймов, которые он не может предоставить
    /// </summary>
    /// <remarks>Применяется для того, чтобы поставщик котировок с одним или двумя фреймами мог поддерживать все фреймы: день, минута, час и т.д.</remarks>
    internal class TransformingDataProvider : IArchiveDataProvider
    {
        private readonly IArchiveDataProvider _provider;
        private readonly ILogger _logger;

        /// <summary>
        /// Объект <see cref="DataProviderCapabilities"/> с исправленными значениями
        /// </summary>
        public DataProviderCapabilities Capabilities
        {
            get
            {
                var capabilities = _provider.Capabilities;
                // Wrapped capabilities report a single floating frame equal to the finest one the
                // source offers. With no floating frame and no fixed frames, First throws.
                var min = capabilities.MinimumFloatingTimeFrame ?? capabilities.FixedTimeFrames.First();
                return new DataProviderCapabilities(capabilities.DataPointTypes, min, min);
            }
        }
        /// <summary>
        /// Объект <see cref="ICachedDataInformer"/> обернутного внутреннего провайдера
        /// </summary>
        public ICachedDataInformer CachedDataInformer { get; set; }

        /// <summary>
        /// Получение данных при помощи обернутого провайдера, возможно, создавая не поддерживаемый фрейм из более мелких временных рядов
        /// </summary>
        /// <param name="request">Описание запроса данных</param>
        /// <returns>Данные поддерживаемых провайдером фреймов</returns>
        public async Task<ArchiveDataResponse> GetDataAsync(ArchiveDataRequest request)
        {
            if(_provider.Capabilities.IsTimeFrameSupported(request.TimeFrame))
                return await _provider.GetDataAsync(request);
            // For a frame the source cannot supply, the coarsest fixed frame that divides it
            // evenly is fetched, and those candles are merged.
            var baseTimeFrame = request.TimeFrame.FindBase(_provider.Capabilities.FixedTimeFrames);
            if (baseTimeFrame == null)
            {
                var res = new ArchiveDataResponse(request, ArchiveError.RequestError, $"Timeframe {request.TimeFrame} not supported");
                _logger?.AddError(() => $"{nameof(TransformingDataProvider)}.{nameof(GetDataAsync)}({request}): {res.ErrorText}");
                return res;
            }
            // Each response may chain a Next task. The background loop fulfils one completion
            // source per page and hands the caller's chain the next source before awaiting the
            // source's next page.
            var respCurrent = new TaskCompletionSource<ArchiveDataResponse>();
            var firstResponse = respCurrent.Task;
            // ReSharper disable once InconsistentlySynchronizedField
            Task.Run(async () =>
                    {
                        // Очень важно чтобы за первым результатом запроса обязательно последовал второй
                        try
                        {
                            var agg = new CandleAggregator(request.TimeFrame, baseTimeFrame.Value);
                            var request2 = new ArchiveDataRequest(request, agg.TimeFrameBase);
                            var resp = await _provider.GetDataAsync(request2).ConfigureAwait(false);
                            while (resp.IsOK)
                            {
                                agg.Add(resp.Points.OfType<ICandlePoint>());
                                var time1 = resp.Points.Min(p => p.Time);
                                // The range end is pushed to the boundary after the last point, so
                                // a final partial bucket is included. AddTicks(1) makes a point
                                // lying exactly on a boundary still move forward.
                                var time2 = agg.TimeFrameBase.AlignToNext(resp.Points.Max(p => p.Time).AddTicks(1));
                                var expanded = agg.Retrieve(time1, time2);
                                // A new source is created only when the wrapped response has a
                                // continuation, so the returned chain ends exactly where the
                                // source's chain ends.
                                var nextResp = resp.Next != null ? new TaskCompletionSource<ArchiveDataResponse>() : null;
                                respCurrent.SetResult(new ArchiveDataResponse(request, expanded.OfType<DataPoint>().ToArray(), nextResp?.Task));
                                if (nextResp == null)
                                    break;
                                respCurrent = nextResp;
                                resp = await resp.Next;
                            }

                            // A failure, whether on the first page or on a later Next page,
                            // completes the pending source with the error instead of leaving the
                            // caller waiting.
                            if (!resp.IsOK)
                                respCurrent.SetResult(new ArchiveDataResponse(request, resp.Error, resp.ErrorText));
                        }
                        catch (Exception err)
                        {
                            _logger?.AddError(() => $"{nameof(TransformingDataProvider)}.{nameof(GetDataAsync)}({request}): ", err);
                            // Exceptions also complete the pending source. Otherwise the awaited
                            // task, or a Next task, would never finish.
                            respCurrent.SetResult(new ArchiveDataResponse(request, ArchiveError.RequestError, ""));
                        }
                    });
            return await firstResponse;
        }

        public TransformingDataProvider(IArchiveDataProvider provider, ILogger logger)
        {
            _provider = provider ?? throw new ArgumentNullException(nameof(provider));
            _logger = logger;
        }
    }
}
