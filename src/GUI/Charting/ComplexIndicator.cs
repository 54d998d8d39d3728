using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using ChartEngines;
using ChartEngines.Interfaces;
using GUI.Charting.Controls;
using SELRABEX.Common.DataStructures;
using TA;

namespace GUI.Charting
{
    /// <summary>
    /// An indicator on a chart: TA functions (Functions) computed over a stream of its master
    /// series, each output drawn as a chart series of the same name (AddChartSeries,
    /// AddPoints4Calculation). Subclasses (ciADX, ciATR, ...) add their series and functions in
    /// their constructors and expose their parameters as [EditableProperty] properties.
    /// </summary>
    public abstract class ComplexIndicator : IAcAggregatedSeries
    {
        private readonly Dictionary<string, int> chartSeries = new Dictionary<string, int>();
        private readonly List<string> points4Calculation = new List<string>();
        private readonly Dictionary<string, Pen> pens = new Dictionary<string, Pen>();
        private bool selected;

        /// <summary>
        /// pointByPoint: the chart hands each new point to Recalculate instead of computing the
        /// whole indicator again.
        /// </summary>
        protected ComplexIndicator(AdSeriesBase baseSeries, IChart chart, OhlcStreams stream, bool pointByPoint)
        {
            ParentSeries = baseSeries;
            Chart = chart;
            Stream = stream;
            PointByPoint = pointByPoint;
            Master = new SeriesToSelect(baseSeries as IAcAggregatedSeries, stream);
        }

        public abstract IndicatorsList IndicatorType { get; }

        public IChart Chart { get; private set; }

        public AdSeriesBase ParentSeries { get; private set; }

        /// <summary>
        /// The series and stream the indicator is computed on.
        /// </summary>
        public SeriesToSelect Master { get; set; }

        public OhlcStreams Stream { get; set; }

        public bool PointByPoint { get; private set; }

        public Dictionary<string, IndicatorBase> Functions { get; } = new Dictionary<string, IndicatorBase>();

        public string NameOfIndicator { get; set; }

        /// <summary>
        /// Bars the drawn values are moved to the right (negative: to the left).
        /// </summary>
        public int Shift { get; set; }

        /// <summary>
        /// Drawn on the axis of its master (price indicators) or on an axis of its own.
        /// </summary>
        public bool IsOnParentAxis { get; set; } = true;

        /// <summary>
        /// The master as the caption shows it, e.g. "SBER Close".
        /// </summary>
        public string BasedOn
        {
            get { return Master != null ? Master.ToString() : string.Empty; }
        }

        public int PanelIndex
        {
            get { return FirstSeries != null ? FirstSeries.PanelIndex : 0; }
        }

        public int AxisIndex
        {
            get { return FirstSeries != null && FirstSeries.Axis != null ? FirstSeries.Axis.AxisIndex : 0; }
        }

        private IAcSeries FirstSeries
        {
            get
            {
                IAcSeries series = null;
                if (chartSeries.Count > 0)
                    Chart.Series.TryGetValue(chartSeries.Values.First(), out series);
                return series;
            }
        }

        /// <summary>
        /// Raised when a parameter changes; the chart computes the indicator again.
        /// </summary>
        public event Action<ComplexIndicator> Changed;

        protected void RaiseChanged()
        {
            Changed?.Invoke(this);
        }

        protected void AddChartSeries(string name, int id)
        {
            chartSeries[name] = id;
        }

        /// <summary>
        /// The outputs of the functions that are drawn, by the names of their chart series.
        /// </summary>
        protected void AddPoints4Calculation(string[] names)
        {
            foreach (var name in names)
                if (!points4Calculation.Contains(name))
                    points4Calculation.Add(name);
        }

        public virtual string GetCaption(bool brackets, bool include)
        {
            return string.Format("{0}({1})", NameOfIndicator, BasedOn);
        }

        /// <summary>
        /// Bars before the first drawn value that the computation needs.
        /// </summary>
        public virtual int GetHistoryCount()
        {
            return 0;
        }

        /// <summary>
        /// Takes one new point of the master (PointByPoint indicators); returns the number of
        /// values it changed.
        /// </summary>
        public virtual int Recalculate(long Time, double Value)
        {
            return 0;
        }

        /// <summary>
        /// Computes every function over the master's points and draws the outputs in their chart
        /// series (moved by Shift bars). Returns the number of values drawn.
        /// </summary>
        public virtual int Calculate(List<DataPoint> points, DataPointsEnum pointsType)
        {
            var values = new SortedList<string, SortedList<long, double>>();
            foreach (var name in points4Calculation)
                values[name] = new SortedList<long, double>();
            var stream = new SortedList<long, double>();
            // Functions on bars (ATR, ADX, CCI) key their values by the bar's Identity, the others by its time.
            var timeByIdentity = new Dictionary<long, long>();
            foreach (var point in points)
            {
                stream[DataPoint.SecondsFromDateTime(point.DateTime)] = point.GetStream(Stream, 1);
                timeByIdentity[point.Identity] = DataPoint.SecondsFromDateTime(point.DateTime);
            }

            foreach (var function in Functions.Values)
            {
                function.ClearPoints();
                function.Evaluate(values, points, pointsType, true, "ComplexIndicator.Calculate");
                if (values.Values.All(v => v.Count == 0))
                    function.Evaluate(values, stream, pointsType, true, GetHistoryCount(), "ComplexIndicator.Calculate");
            }

            var times = stream.Keys;
            int drawn = 0;
            foreach (var output in values)
            {
                int id;
                if (!chartSeries.TryGetValue(output.Key, out id))
                    continue;
                Chart.ClearOneSeries(id, "ComplexIndicator.Calculate");
                foreach (var value in output.Value)
                {
                    long time;
                    if (stream.ContainsKey(value.Key) || !timeByIdentity.TryGetValue(value.Key, out time))
                        time = value.Key;
                    time = ShiftTime(times, time);
                    if (time == long.MinValue || double.IsNaN(value.Value))
                        continue;
                    Chart.AddPoint(DataPoint.DateTimeFromSeconds(time), id, value.Value, time, true, 0);
                    drawn++;
                }
            }
            return drawn;
        }

        private long ShiftTime(IList<long> times, long time)
        {
            if (Shift == 0)
                return time;
            int index = times.IndexOf(time);
            if (index < 0)
                return long.MinValue;
            index += Shift;
            return index >= 0 && index < times.Count ? times[index] : long.MinValue;
        }

        /// <summary>
        /// The pen of the chart series with that name (its line colour).
        /// </summary>
        protected Pen GetLineColorPenBySeriesName(string name)
        {
            int id;
            IAcSeries series;
            if (!chartSeries.TryGetValue(name, out id) || !Chart.Series.TryGetValue(id, out series) || series.LineBrush == null)
                return Chart.PenLine;
            Pen pen;
            if (!pens.TryGetValue(name, out pen) || pen.Color != series.LineBrush.Color)
                pens[name] = pen = new Pen(series.LineBrush.Color);
            return pen;
        }

        /// <summary>
        /// The [EditableProperty] properties with their values, as a layout saves them.
        /// </summary>
        public List<ParameterDefinition> GetInnerParameters()
        {
            var result = new List<ParameterDefinition>();
            foreach (var property in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.GetCustomAttributes(typeof(EditableProperty), true).Length == 0 || !property.CanRead)
                    continue;
                object value = property.GetValue(this, null);
                if (value != null)
                    result.Add(new ParameterDefinition(property.Name, value));
            }
            return result;
        }

        /// <summary>
        /// The chart series of the indicator with their colours: "name=ARGB;...".
        /// </summary>
        public string GetSeriesAsString()
        {
            var parts = new List<string>();
            foreach (var item in chartSeries)
            {
                IAcSeries series;
                if (Chart.Series.TryGetValue(item.Value, out series) && series.LineBrush != null)
                    parts.Add(string.Format("{0}={1}", item.Key, series.LineBrush.Color.ToArgb()));
            }
            return string.Join(";", parts);
        }

        /// <summary>
        /// Indicators computed on this one, as definitions.
        /// </summary>
        public void CopySlaves(List<IndicatorDefinition> slaves)
        {
            if (Chart.AllIndicators == null)
                return;
            foreach (var indicator in Chart.AllIndicators.Where(i => i != this && i.Master != null && i.Master.aggreagate == this))
                slaves.Add(new IndicatorDefinition(indicator));
        }

        #region IAcAggregatedSeries

        public bool GetSelected()
        {
            return selected;
        }

        public void SetSelected(bool Value)
        {
            selected = Value;
        }

        public string GetLabel(int id)
        {
            var name = chartSeries.FirstOrDefault(s => s.Value == id).Key;
            return name ?? NameOfIndicator;
        }

        public LinkedList<int> GetAllSeries()
        {
            return new LinkedList<int>(chartSeries.Values);
        }

        public object GetParent()
        {
            return ParentSeries;
        }

        /// <summary>
        /// A parameter was changed in the properties: the chart computes the indicator again.
        /// </summary>
        public void ParametersChanged()
        {
            RaiseChanged();
            Chart.RecalculateIndicator(this, true, "ParametersChanged");
        }

        public virtual bool Is2Draw(bool scrolling)
        {
            return true;
        }

        public virtual string[] GetPropertiesToExclude()
        {
            return new string[0];
        }

        public double GetPriceStep()
        {
            var parent = ParentSeries as IAcAggregatedSeries;
            return parent != null ? parent.GetPriceStep() : 0.01;
        }

        public int GetProfileGrouping()
        {
            return 0;
        }

        /// <summary>
        /// Sign of the change from the previous value of the same series.
        /// </summary>
        public virtual int GetSignOfChange(IAcValue value)
        {
            if (value == null || value.Previous == null)
                return 0;
            return Math.Sign(value.ValueAsDouble - value.Previous.ValueAsDouble);
        }

        public virtual PointTypes GetPointType()
        {
            return FirstSeries != null ? FirstSeries.PointType : default(PointTypes);
        }

        public virtual Pen GetPen(object sender)
        {
            return Chart.PenLine;
        }

        public virtual IAcPen GetVirtualPen()
        {
            return null;
        }

        #endregion
    }
}
