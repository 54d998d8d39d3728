/*
 * Defines the contract between chart windows and a chart control. Panels and series are added and
 * then addressed by integer keys, and points are pushed into a series by id. Indicators are
 * attached, reassigned and recalculated through it, and mouse events over series are routed back
 * to the control. Shared collections are exposed as concurrent dictionaries keyed by those
 * integers, alongside colour, size and timeframe settings.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Drawing;
using System.Windows.Forms;

using ChartEngines;
using ChartEngines.Interfaces;
using SELRABEX.Common.DataStructures;
using Core;

namespace GUI.Charting.Controls
{
    public interface IChart
    {
        int AddChartPanel(int index, double height);
        SortedList<int, IAcPanel> Panels { get; }
        /// <summary>
        /// Of the three AddSeries overloads, this one and the string-based one return an int, while
        /// the one taking IdFi returns an AdSeriesBase instead.
        /// </summary>
        int AddSeries(ChartEngines.Interfaces.IAcSeries parentSeries, string name, ChartEngines.Interfaces.SeriesStyle style, ChartEngines.Interfaces.PointTypes type, int panel, int axis, int decimals, ChartEngines.Interfaces.IAcAggregatedSeries aggregate, System.Nullable<System.Drawing.Color> color,
													bool showInDataWindow);
        int AddSeries(string name, string parameters, IAcAggregatedSeries aggregate);
        AdSeriesBase AddSeries(int IdFi, PointTypes Kind, SeriesStyle Style, AdSeriesBase Parent);

        ConcurrentDictionary<int, IAcSeries> Series { get; }
        void MoveSeries(IAcSeries series, IAcPanel to, int axisIndex);

        bool ReassignIndicator(ComplexIndicator indicator, SeriesToSelect to);
        void RecalculateIndicator(ComplexIndicator indicator, bool safe, string where);
        /// <summary>
        /// factor defaults to 1 when omitted. AddPointSafe takes the same point data but has no
        /// inLimits or removeExcess arguments.
        /// </summary>
        int AddPoint(DateTime realTime, int seriesId, object value, long iTime, bool inLimits, int removeExcess, double factor = 1);
        int AddPointSafe(DateTime realTime, int seriesId, object value, long iTime, double factor = 1);

        void ClearOneSeries(int seriesId, string where);
        void ClearOneSeriesSafe(int seriesId);

        bool ChangeSlaveInDifference(SeriesToSelect from, SeriesToSelect to);
        object GetRealPointByKey(long Key, int SeriesId);
        Pen PenLine { get; }
        int GetDrawingPoints(int idSeries, SortedList<long, DataPoint> result);
        bool ChangePointsType(DataPointsEnum pointsType);

        /// <summary>
        /// The dictionary is concurrent, but each List&lt;ComplexIndicator&gt; inside it is an
        /// ordinary list. Code that changes a list from several threads still needs its own
        /// locking.
        /// </summary>
        ConcurrentDictionary<int, List<ComplexIndicator>> ListOfIndicators { get; set; }

        /// <summary>
        /// Follows the Try pattern: the bool tells whether points were obtained, and the
        /// implementation must assign points on every path.
        /// </summary>
        bool TryGetDrawPoints4Series(int seriesId, out List<DataPoint> points, bool ask = true);
        IAcValue GetDrawOnePoint4Series(int seriesId, long time);
        DataPointsEnum PointsType { get; set; }
        void NeedBidAsk(AdSeriesBase series, int IdFi, bool value);
        void ReplaceMaster(int oldIdFI, int newIdFI, AdSeries master, bool safe);
        Color ProfileColor { get; set; }

        Color GetNextColor4Indicator(TorlafenColorsCategory category);
        Color[] GetNextColors4Master();

        List<ComplexIndicator> AllIndicators { get; set; }
        int HistoryCount { get; set; }

        Color UpIndicatorColor { get; set; }
        Color DownIndicatorColor { get; set; }
        TorlafenChart ChartEngine { get; }

        /// <summary>
        /// Width, Height and PointToClient match public members of System.Windows.Forms.Control, so
        /// a control subclass satisfies them with its inherited members.
        /// </summary>
        int Width { get; set; }
        int Height { get; set; }

        Point PointToClient(Point p);
        int ActiveTimeframe { get; set; }

        void MouseDownOnSeries(IAcAggregatedSeries series, IAcValue value, MouseEventArgs e);
        void MouseUpOnSeries(IAcAggregatedSeries series, MouseEventArgs e);
        void MouseOverOnSeries(IAcAggregatedSeries series, IAcValue value, MouseEventArgs e);

        void RefreshData(DateTime from, DateTime to, bool recalc = false);

        void DoAddIndicator(int series, ComplexIndicator indicator);

        IDataAggregator Aggregator { get; }
        IDataVisualization DataVisualization { get; set; }

        List<string> GetParameters2Save();
        string ActiveSubAccount { get; }
        string ActiveSubAccountOrigin { get; }
    }
}
