/*
 * Passes one raw candle field through as its own series, chosen by the OhlcStreams value in the
 * first parameter. The Stream setter and the constructor set the names for Volume and
 * OpenInterest, and the constructor sets ParentAxis for every other stream. InitSeries creates a
 * series named after the stream. Evaluate fills that series from the Functions table on the first
 * call; after that it only returns the newest bar's value. SerializeToString writes the choice
 * back out.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using SELRABEX.Common.DataStructures;
using ChartEngines.Interfaces;
using TA.Script;

namespace TA
{
    public class IndAsIs : IndicatorBase
    {
        public OhlcStreams Stream
        {
            get => _Stream;
            set { SetStream(value); }
        }

        private OhlcStreams _Stream;

        /// <summary>
        /// Only Volume and OpenInterest rename Algorithm and DefaultSeries; other streams leave
        /// both unchanged.
        /// </summary>
        private void SetStream(OhlcStreams value)
        {
            _Stream = value;
            switch (Stream)
            {
                case OhlcStreams.Volume:
                    Algorithm = "Volume";
                    DefaultSeries = "Volume";
                    break;
                case OhlcStreams.OpenInterest:
                    Algorithm = "OpenInterest";
                    DefaultSeries = "OpenInterest";
                    break;
            }
        }

        /// <summary>
        /// ChangeParameters calls base.ChangeParameters itself, so both base hooks run before
        /// Stream is assigned.
        /// </summary>
        public override void SetParameters(params object[] parameters)
        {
            base.SetParameters(parameters);
            ChangeParameters(parameters);
        }

        public override void ChangeParameters(params object[] parameters)
        {
            base.ChangeParameters(parameters);
            // An empty list leaves Stream unchanged, which on a fresh instance is the enum's zero
            // value. parameters[0] must unbox to OhlcStreams, or the cast throws.
            if (parameters.Length != 0)
            {
                Stream = (OhlcStreams) parameters[0];
            }
        }

        public IndAsIs(params object[] parameters) : base(parameters)
        {
            InputType = DataPointsEnum.Ohlcv;
            SetParameters(parameters);
            // Description is set only here; the setter touches Algorithm and DefaultSeries but not
            // Description.
            switch (Stream)
            {
                case OhlcStreams.Volume:
                    Algorithm = "Volume";
                    Description = "Volume";
                    break;
                case OhlcStreams.OpenInterest:
                    Algorithm = "OpenInterest";
                    Description = "Open interest";
                    break;
                default:
                    ParentAxis = true;
                    break;
            }
        }

        /// <summary>
        /// Maps each stream to its candle accessor. A stream without an entry makes Evaluate return
        /// 0 without writing anything.
        /// </summary>
        static readonly Dictionary<OhlcStreams, Func<ICandlePoint, double>> Functions =
            new Dictionary<OhlcStreams, Func<ICandlePoint, double>>
            {
                {OhlcStreams.Volume, point => point.GetVolume()},
                {OhlcStreams.Open, point => point.GetOpen()},
                {OhlcStreams.High, point => point.GetHigh()},
                {OhlcStreams.Low, point => point.GetLow()},
                {OhlcStreams.Close, point => point.GetClose()},
                {OhlcStreams.OpenInterest, point => point.GetOpenInterest()},
                {OhlcStreams.BidAskVolume, point => point.GetBidAskVolume()}
            };

        public void Add2Points(SortedList<long, double> points, long id, double value)
        {
            // Keeps the first value for an id and skips later duplicates, where SortedList.Add
            // would throw.
            if (!points.ContainsKey(id)) points.Add(id, value);
        }

        public override double Evaluate(SortedList<string, SortedList<long, double>> values, List<DataPoint> series,
            DataPointsEnum pointsType, bool all, string where)
        {
            if (values.Count == 0) return 0;

            // Reads the first series in values; InitSeries adds at most one, named after the
            // stream.
            var volumeValues = values.Values[0];
            double result = 0;
            if (!Functions.TryGetValue(Stream, out var function)) return 0;

            // On the first call every bar is written and result ends as the last bar's value.
            // Later calls store nothing; they return the newest bar's value, or 0 if the last
            // element is not an ICandlePoint. Cast throws if any element of series is not an
            // ICandlePoint.
            if (volumeValues.Count == 0)
            {
                foreach (ICandlePoint point in series.Cast<ICandlePoint>())
                {
                    result = function(point);
                    Add2Points(volumeValues, point.Identity, result);
                }
            }
            else
            {
                if (series.LastOrDefault() is ICandlePoint ohlc)
                {
                    result = function(ohlc);
                }
            }

            return result;
        }


        public override string SerializeToString()
        {
            // Writes the algorithm name and the stream's integer value, separated by a semicolon.
            return Algorithm + ";" + ((int) Stream);
        }

        public override void InitSeries(SortedList<string, SortedList<long, double>> points,
            SortedList<string, AdsSeriesDrawing> drawing)
        {
            // BidAskVolume and any stream not listed add no series. points then stays empty, so no
            // drawing is registered.
            switch (Stream)
            {
                case OhlcStreams.Open:
                    points.Add("Open", new SortedList<long, double>());
                    break;
                case OhlcStreams.High:
                    points.Add("High", new SortedList<long, double>());
                    break;
                case OhlcStreams.Low:
                    points.Add("Low", new SortedList<long, double>());
                    break;
                case OhlcStreams.Close:
                    points.Add("Close", new SortedList<long, double>());
                    break;
                case OhlcStreams.Volume:
                    points.Add("Volume", new SortedList<long, double>());
                    break;
                case OhlcStreams.OpenInterest:
                    points.Add("OpenInterest", new SortedList<long, double>());
                    break;
            }

            if (points.Count > 0)
                drawing.Add(points.Keys[0],
                    new AdsSeriesDrawing(true, SeriesStyle.Line, new object[] {Color.Yellow}));
        }
    }
}
