/*
 * Models chart series tied to one instrument. The base holds the identity, style, parent series
 * and the chart-series ids of derived series; AdSeries adds colours, drawing options and the
 * members the chart engine calls. Each appearance setter stores its value in a field and pushes it
 * to the engine series, which is found through SystemId in Owner.Series, when that series exists.
 * Changes of instrument and factor are only reported through events, while a style change is also
 * set on the engine series. ToConfigString joins the instrument, kind and style into one delimited
 * string.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ChartEngines;
using ChartEngines.Interfaces;
using Core;
using GUI.Charting.Controls;
using SELRABEX.Common.DataStructures;

namespace GUI.Charting
{
    /// <summary>
    /// A data series of a chart that belongs to an instrument (IdFI): the chart series it is
    /// drawn in (SystemId) and the chart series of what is computed from it (slaves).
    /// </summary>
    public abstract class AdSeriesBase
    {
        /// <summary>
        /// Chart-series ids of the derived series, in the order they were added and without
        /// duplicates.
        /// </summary>
        private readonly LinkedList<int> slaves = new LinkedList<int>();

        protected AdSeriesBase(IChart owner, string id, PointTypes kind, SeriesStyle style, AdSeriesBase parent, int idFI)
        {
            Owner = owner;
            Id = id;
            Kind = kind;
            Style = style;
            parent_ = parent;
            IdFI = idFI;
            // -1 marks a series not yet added to the chart; ChartSeries and GetAllSeries both
            // check for it.
            SystemId = -1;
        }

        private AdSeriesBase parent_;

        public IChart Owner { get; private set; }

        public string Id { get; private set; }

        public PointTypes Kind { get; protected set; }

        public int IdFI { get; protected set; }

        /// <summary>
        /// Id of the chart series this series is drawn in (-1: not added yet).
        /// </summary>
        public int SystemId { get; set; }

        public AdSeriesBase parent
        {
            get { return parent_; }
        }

        public SeriesStyle Style { get; set; }

        public event FactorChangedHandler OnFactorChanged;
        public event SeriesChangesHandler SeriesStyleChanged;
        public event SeriesChangesHandler SecurityChanged;

        public void AddSlave(int id)
        {
            // An id already in the list is ignored; Contains walks the list, so each add is linear
            // in the number of derived series.
            if (!slaves.Contains(id))
                slaves.AddLast(id);
        }

        public void RemoveSlave(int id)
        {
            // Removes the first occurrence; an id not in the list is ignored.
            slaves.Remove(id);
        }

        public LinkedList<int> Slaves
        {
            get { return slaves; }
        }

        protected void RaiseFactorChanged()
        {
            OnFactorChanged?.Invoke(this);
        }

        protected void RaiseSeriesStyleChanged()
        {
            SeriesStyleChanged?.Invoke(this);
        }

        protected void RaiseSecurityChanged()
        {
            SecurityChanged?.Invoke(this);
        }

        public virtual string ToConfigString()
        {
            // Joins the three values as integers with '|': IdFI 1234, with Kind and Style of
            // numeric value 2 and 0, gives 1234|2|0.
            return string.Join("|", IdFI, (int)Kind, (int)Style);
        }
    }

    /// <summary>
    /// The master series of a chart: the bars (or ticks) of one instrument, drawn in one chart
    /// series with its up/down/line colours; indicators are computed on its streams.
    /// </summary>
    public class AdSeries : AdSeriesBase, IAcAggregatedSeries, ISeriesDefinition
    {
        private bool selected;
        private Color upColor;
        private Color downColor;
        private IAcPen lineColorPen;
        private AcValueWithCheck factor = new AcValueWithCheck(1, false);

        public AdSeries(IChart owner, string Id, PointTypes Kind, Color Up, Color Down, Color Line,
            SeriesStyle Type, AdSeriesBase Parent, int IdFI)
            : base(owner, Id, Kind, Type, Parent, IdFI)
        {
            upColor = Up;
            downColor = Down;
            lineColorPen = new AcPen(new Pen(Line));
        }

        public IAcSeries ChartSeries
        {
            get
            {
                IAcSeries series = null;
                // Null until the series has been added (SystemId >= 0) and the owner holds a
                // series under that id; while it is null, the setters below change only their
                // fields.
                if (SystemId >= 0 && Owner != null)
                    Owner.Series.TryGetValue(SystemId, out series);
                return series;
            }
        }

        /// <summary>
        /// The instrument's name as the chart shows it.
        /// </summary>
        public string Symbol
        {
            get
            {
                // Gives the same text as GetCaption(false, false).
                return DataStorageShared.GetSecurityCode(IdFI, false, false);
            }
        }

        public void ChangeStyle(SeriesStyle style)
        {
            Style = style;
            var series = ChartSeries;
            // The engine series takes the style only if it exists, and the event is raised either
            // way.
            if (series != null)
                series.Style = style;
            RaiseSeriesStyleChanged();
        }

        public void ChangeSecurity(int idFI)
        {
            // The engine series is not touched here: only IdFI changes and SecurityChanged is
            // raised.
            IdFI = idFI;
            RaiseSecurityChanged();
        }

        public override string ToString()
        {
            return GetCaption(false, false);
        }

        #region ISeriesDefinition

        public bool BuildProfile { get; set; }
        public int MpvGroupSize { get; set; }
        public bool MpvSeventyPercents { get; set; }

        public AcValueWithCheck Factor
        {
            get { return factor; }
            set
            {
                factor = value;
                // Raised on every assignment, even when the new value equals the old one.
                RaiseFactorChanged();
            }
        }

        public string VolumeProfileDescription { get; set; }

        /// <summary>
        /// HasBidAsk depends on this field rather than on Kind; only ptAllTrades counts as a series
        /// with bid/ask streams.
        /// </summary>
        public PointTypes dataKind;

        /// <summary>The series' key as the chart names it (its id: the instrument id, or id.Volume and the like).</summary>
        public string IdSeries { get { return Id; } }

        /// <summary>How the series is drawn.</summary>
        [EditableProperty("Отображение", "Отображение", null, 25, 100, 23)]
        public SeriesStyle ShowType { get { return Style; } set { ChangeStyle(value); } }

        /// <summary>Time of the last point applied to the series (reset to 1900 to reload it all).</summary>
        public DateTime lastTime;

        /// <summary>The chart window the series is drawn in.</summary>
        public object OwnerControl { get { return Owner; } }

        /// <summary>The series holds bid/ask streams too (a tick series of the instrument).</summary>
        public bool HasBidAsk { get { return dataKind == PointTypes.ptAllTrades; } }

        /// <summary>The volume profile the series builds (BuildProfile) and how it is drawn.</summary>
        public VolumeProfileDefinition VolumeProfile { get; set; } = new VolumeProfileDefinition();

        /// <summary>The indicators computed from this series.</summary>
        public List<ComplexIndicator> ListOfSlaveSeries
        {
            get
            {
                var chart = Owner as ChartingControl;
                // Indicators are matched by reference to this series among all of the owner's
                // indicators. An owner that is not a ChartingControl yields an empty list, and
                // every call builds a new list.
                return chart == null ? new List<ComplexIndicator>() : chart.AllIndicators.Where(i => i.ParentSeries == this).ToList();
            }
        }

        [EditableProperty("Линия", "Линия", null, 22, 100, 23)]
        public Color LineColor
        {
            // Color.Empty when no pen is set.
            get { return lineColorPen != null ? lineColorPen.PenColor : Color.Empty; }
            // Goes through LineColorPen, which sets the engine series' line brush, and then also
            // sets its line colour.
            set { LineColorPen = new AcPen(new Pen(value)); var s = ChartSeries; if (s != null) s.LineColor = value; }
        }

        public IAcPen LineColorPen
        {
            get { return lineColorPen; }
            set
            {
                lineColorPen = value;
                var series = ChartSeries;
                if (series != null && value != null)
                    series.LineBrush = new SolidBrush(value.PenColor);
            }
        }

        [EditableProperty("Бычья свеча", "Бычья свеча", null, 23, 100, 23)]
        public Color UpColor
        {
            get { return upColor; }
            set { upColor = value; var s = ChartSeries; if (s != null) s.UpColor = value; }
        }

        [EditableProperty("Медвежья свеча", "Медвежья свеча", null, 24, 100, 23)]
        public Color DownColor
        {
            get { return downColor; }
            set { downColor = value; var s = ChartSeries; if (s != null) s.DownColor = value; }
        }

        [EditableProperty("Последнее знач.", "Последнее значение", null, 30, 100, 23)]
        public bool ShowLastValue
        {
            // Reads the engine series' flag when that series exists; the field is read back only
            // while there is none.
            get { var s = ChartSeries; return s != null ? s.ShowLastValue : showLastValue; }
            set { showLastValue = value; var s = ChartSeries; if (s != null) s.ShowLastValue = value; }
        }
        private bool showLastValue;

        [EditableProperty("Контур", "Контур", null, 27, 100, 23)]
        public bool DrawOutline
        {
            get { return drawOutline; }
            // Applied only when the engine series is an AcSeries; otherwise only the field
            // changes.
            set { drawOutline = value; var s = ChartSeries as AcSeries; if (s != null) s.DrawOutline = value; }
        }
        private bool drawOutline;

        #endregion

        #region IAcAggregatedSeries

        public bool GetSelected()
        {
            return selected;
        }

        public void SetSelected(bool Value)
        {
            selected = Value;
        }

        public virtual string GetCaption(bool brackets, bool include)
        {
            return DataStorageShared.GetSecurityCode(IdFI, brackets, include);
        }

        public string GetLabel(int id)
        {
            return Symbol;
        }

        public LinkedList<int> GetAllSeries()
        {
            var all = new LinkedList<int>();
            // Builds a fresh list on each call, with the series' own engine series first (once
            // added) and then the derived ones in order.
            if (SystemId >= 0)
                all.AddLast(SystemId);
            foreach (var id in Slaves)
                all.AddLast(id);
            return all;
        }

        public object GetParent()
        {
            return parent;
        }

        public void ParametersChanged()
        {
            // A parameter change is reported to listeners as a style change.
            RaiseSeriesStyleChanged();
        }

        public bool Is2Draw(bool scrolling)
        {
            // The series is always drawn, whether or not the chart is scrolling.
            return true;
        }

        public string[] GetPropertiesToExclude()
        {
            return new string[0];
        }

        public double GetPriceStep()
        {
            double step = DataStorageShared.GetPriceStep(IdFI);
            // Falls back to 0.01 when the instrument reports a step of zero or less: a step of 0
            // gives 0.01, and a step of 0.05 is returned as is.
            return step > 0 ? step : 0.01;
        }

        public int GetProfileGrouping()
        {
            return MpvGroupSize;
        }

        public int GetSignOfChange(IAcValue value)
        {
            if (value == null || value.Previous == null)
                return 0;
            // Gives 1, -1 or 0 from the difference to the previous value: 10.5 after 10.25 gives
            // 1, and a value with no previous one gives 0.
            return Math.Sign(value.ValueAsDouble - value.Previous.ValueAsDouble);
        }

        public PointTypes GetPointType()
        {
            return Kind;
        }

        public Pen GetPen(object sender)
        {
            // Falls back to the owner's PenLine when no line pen is set.
            return lineColorPen != null ? lineColorPen.ParseToPen() : Owner.PenLine;
        }

        public IAcPen GetVirtualPen()
        {
            return lineColorPen;
        }

        #endregion
    }
}
