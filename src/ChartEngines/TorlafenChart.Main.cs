using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using ChartEngines.Interfaces;

namespace ChartEngines
{
    /// <summary>
    /// Where a repaint request comes from (RefreshControl's where).
    /// </summary>
    public static class CharingChanges
    {
        public const int Overlay = 100;
        public const int Panels = 101;
        public const int NewData = 102;
    }

    /// <summary>
    /// Drawing-mode tags for moves that are not a primitive's point (AcDrawingMode's where).
    /// </summary>
    public static class DrawingModeAdditionalModes
    {
        public const int Move = 200;
        public const int MoveChart = 201;
        public const int MoveValueAxis = 202;
    }

    /// <summary>
    /// Drawing-mode tags for the drawing tools (AcDrawingMode's where).
    /// </summary>
    public enum MouseDrawingModes
    {
        mmMoveCaption = 300,
        mmTrending,
        mmFibonacci,
        mmShape,
        mmChannel,
        mmAndrewsPitchfork,
        mmSuperLabel,
        mmZooming,
        mmSearchForSelectedObject,
        mmSearchForSelectedObject0
    }

    /// <summary>
    /// Drawing-mode kinds a primitive starts when it is grabbed.
    /// </summary>
    public enum DrawingModes : uint
    {
        NonEmptyPrimitive = 1
    }

    /// <summary>
    /// Time axis text: date and time formats, in one culture.
    /// </summary>
    public class AcTimeLineFormat : ITimeLineFormat
    {
        public string DateFormat { get; set; } = "dd.MM.yy";
        public string TimeFormat { get; set; } = "HH:mm";
        public bool ShowTimes { get; set; } = true;
        public System.Globalization.CultureInfo Culture { get; set; } = System.Globalization.CultureInfo.CurrentCulture;

        public string Format(DateTime dt, bool day = false, bool time = false)
        {
            if (day && time)
            {
                return dt.ToString(DateFormat + " " + TimeFormat, Culture);
            }
            return dt.ToString(day ? DateFormat : TimeFormat, Culture);
        }
    }

    public delegate void CheckoutMouseHandler(TorlafenChart chart, MouseEventArgs e, out bool cancel);

    /// <summary>
    /// The part of the chart that holds its sizes, colours, hooks and the drawing of one frame:
    /// bars are laid out left to right from the newest visible one, each at
    /// Index2Screen(left, i) = left + i * (BarWidth + SpacingWidth) + BarWidth / 2.
    /// </summary>
    public partial class TorlafenChart
    {
        #region sizes

        public int BarWidth
        {
            get { return _barWidth; }
            set { _barWidth = Math.Max(1, value); }
        }

        public int SpacingWidth
        {
            get { return _spacingWidth; }
            set { _spacingWidth = Math.Max(0, value); }
        }

        public int StandardBarWidth
        {
            get { return _standardBarWidth; }
            set { _standardBarWidth = value; }
        }

        public int StandardSpacingWidth
        {
            get { return _standardSpacingWidth; }
            set { _standardSpacingWidth = value; }
        }

        /// <summary>
        /// Width of the plotting area (between the value axes), in pixels.
        /// </summary>
        public int ChartingPlotArea
        {
            get { return _chartingPlotArea; }
            set { _chartingPlotArea = value; }
        }

        public int CorrectedChartingPlotArea
        {
            get { return Math.Max(0, ChartingPlotArea - (int)Math.Round(RightPadding * UseRightPadding)); }
        }

        public int CountOfVisiblePoints
        {
            get { return _countOfVisiblePoints; }
            set { _countOfVisiblePoints = value; }
        }

        /// <summary>
        /// The number of visible bars is fixed (SetVisiblePointsTo) and bar widths follow it.
        /// </summary>
        public bool ConstantCount { get; set; }

        public int RightPadding
        {
            get { return _rightPadding; }
            set { _rightPadding = value; }
        }

        public int LeftPadding { get; set; }

        /// <summary>
        /// Bars that fit into the right padding.
        /// </summary>
        public int BarsInRightPadding
        {
            get { return RightPadding / Math.Max(1, BarWidth + SpacingWidth); }
        }

        public int LeftArea { get; set; }
        public int RightArea { get; set; }

        private void SetUseRightPadding(double value)
        {
            _useRightPadding = value;
        }

        public int GetTenthY()
        {
            return (int)Math.Ceiling(_timeTextSize.Height) * 2 + _deltaTenthTy;
        }

        public int Index2Screen(int tenthX, int index)
        {
            return tenthX + index * (BarWidth + SpacingWidth) + BarWidth / 2;
        }

        /// <summary>
        /// The visible count for the bar and spacing widths; with ConstantCount the count stays.
        /// </summary>
        public void CalculateCount4BarAndSpaceWidth(int barWidth, int spacingWidth, ref int count)
        {
            if (!ConstantCount || count <= 0)
            {
                count = Math.Max(1, (ChartingPlotArea - (int)Math.Round(RightPadding * UseRightPadding)) / Math.Max(1, barWidth + spacingWidth));
            }
        }

        /// <summary>
        /// Bar and spacing widths that fit count bars into the plot; false when even one pixel
        /// per bar is too wide.
        /// </summary>
        private bool CalculateBarAndSpaceWidth4Count(int count, ref int barWidth, ref int spacingWidth)
        {
            if (count <= 0)
            {
                return false;
            }
            int slot = CorrectedChartingPlotArea / count;
            if (slot < 1)
            {
                return false;
            }
            spacingWidth = slot > 3 ? Math.Max(1, slot / 4) : 0;
            barWidth = Math.Max(1, slot - spacingWidth);
            return true;
        }

        /// <summary>
        /// Widens the bars by factor; false when they cannot grow (a bar slot already wider than
        /// the plot). candleStep is the new bar slot width.
        /// </summary>
        public bool ZoomIn(double factor, out int candleStep)
        {
            return Zoom(factor, out candleStep);
        }

        /// <summary>
        /// Narrows the bars by factor; false when they are one pixel already.
        /// </summary>
        public bool ZoomOut(double factor, out int candleStep)
        {
            return Zoom(1 / factor, out candleStep);
        }

        private bool Zoom(double factor, out int candleStep)
        {
            int slot = BarWidth + SpacingWidth;
            int newSlot = (int)Math.Round(slot * factor);
            if (newSlot == slot)
            {
                newSlot = factor > 1 ? slot + 1 : slot - 1;
            }
            newSlot = Math.Max(1, Math.Min(newSlot, Math.Max(1, CorrectedChartingPlotArea)));
            candleStep = newSlot;
            if (newSlot == slot)
            {
                return false;
            }
            ConstantCount = false;
            SpacingWidth = newSlot > 3 ? Math.Max(1, newSlot / 4) : 0;
            BarWidth = Math.Max(1, newSlot - SpacingWidth);
            CalculateCount4BarAndSpaceWidth(BarWidth, SpacingWidth, ref _countOfVisiblePoints);
            return true;
        }

        #endregion

        #region colours and fonts

        public Color FontColor
        {
            get { return _fontColor; }
            set
            {
                _fontColor = value;
                BrushFont = new SolidBrush(value);
                FontPen = new Pen(value);
                _smallBrushFont = new SolidBrush(Color.FromArgb(200, value));
            }
        }

        public Brush BrushFont { get; set; }

        public Pen FontPen { get; set; } = new Pen(Color.Black);

        /// <summary>
        /// Line between panels and under the chart.
        /// </summary>
        public Pen PenDivider { get; set; } = new Pen(Color.DarkGray);

        public Color LineColor { get; set; } = Color.DarkGray;

        public AcFont ChartFont
        {
            get
            {
                if (_textFont == null)
                {
                    _textFont = new AcFont(Font, FontColor);
                }
                return _textFont;
            }
            set
            {
                _textFont = value;
                OnChartFontChanged?.Invoke(value);
            }
        }

        /// <summary>
        /// Font of the values on the value axes.
        /// </summary>
        public Font ValueFont
        {
            get { return _valueFont ?? ChartFont.Font; }
            set { _valueFont = value; }
        }

        public AcGridPen PenGridX
        {
            get { return _penGridX; }
            set
            {
                _penGridX = value;
                penGridX = value.Pen.ParseToPen();
                foreach (IAcPanel panel in ChartPanels?.Values ?? Enumerable.Empty<IAcPanel>())
                {
                    panel.SetPenGrid(penGridX);
                    panel.ShowGrid = value.Visible;
                }
            }
        }
        private AcGridPen _penGridX;

        public AcGridPen PenTimeGrid
        {
            get { return _penTimeGrid; }
            set
            {
                _penTimeGrid = value;
                penTimeGrid = value.Pen.ParseToPen();
            }
        }
        private AcGridPen _penTimeGrid;

        public AcGridPen PenDateGrid
        {
            get
            {
                if (_penDateGridX == null)
                {
                    _penDateGridX = new AcGridPen(new AcPen(_penDateGrid), false);
                }
                return _penDateGridX;
            }
            set
            {
                _penDateGridX = value;
                _penDateGrid = value.Pen.ParseToPen();
            }
        }
        private AcGridPen _penDateGridX;

        public Color GradientColorTop
        {
            get { return _gradientColor[0]; }
            set { _gradientColor[0] = value; _backgroundBrushGradient = null; }
        }

        public Color GradientColorBottom
        {
            get { return _gradientColor[1]; }
            set { _gradientColor[1] = value; _backgroundBrushGradient = null; }
        }

        public Brush BackgroundBrush
        {
            get { return _activeBackgroundBrush ?? GetSolidBrush(BackColor); }
        }

        public Brush OfflineBrush
        {
            get { return _offlineBrush; }
            set { _offlineBrush = value; }
        }

        public Brush ProfileBrush { get; set; } = new SolidBrush(Color.FromArgb(60, Color.SteelBlue));

        private readonly Dictionary<Color, SolidBrush> _solidBrushes = new Dictionary<Color, SolidBrush>();

        /// <summary>
        /// One shared brush per colour.
        /// </summary>
        public SolidBrush GetSolidBrush(Color color)
        {
            lock (_solidBrushes)
            {
                SolidBrush brush;
                if (!_solidBrushes.TryGetValue(color, out brush))
                {
                    brush = new SolidBrush(color);
                    _solidBrushes.Add(color, brush);
                }
                return brush;
            }
        }

        /// <summary>
        /// The background: a vertical gradient when its two colours differ, else the back colour.
        /// </summary>
        private void InitBackgroundBrushes(Rectangle area)
        {
            if (GradientColorTop != GradientColorBottom && area.Height > 0)
            {
                if (_backgroundBrushGradient == null || _backgroundBrushGradient.Rectangle != (RectangleF)area)
                {
                    _backgroundBrushGradient = new LinearGradientBrush(area, GradientColorTop, GradientColorBottom, LinearGradientMode.Vertical);
                }
                _activeBackgroundBrush = _backgroundBrushGradient;
            }
            else
            {
                _backgroundBrush = GetSolidBrush(BackColor);
                _activeBackgroundBrush = _backgroundBrush;
            }
        }

        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
            OnChartBackColorChanged?.Invoke(BackColor);
        }

        public Color GetColorByIndexOrDefault(int index)
        {
            return GetColorByIndex != null ? GetColorByIndex(index) : FontColor;
        }

        #endregion

        #region info window

        public Brush iwBackground
        {
            get { return GetIwBackground != null ? GetIwBackground() : GetSolidBrush(Color.FromArgb(220, BackColor)); }
        }

        public Pen IwBorder
        {
            get { return GetIwBorder != null ? GetIwBorder() : FontPen; }
        }

        public IAcFont iwNamesFont
        {
            get { return GetIwNamesFont != null ? GetIwNamesFont() : ChartFont; }
        }

        public IAcFont iwValuesFont
        {
            get { return GetIwValuesFont != null ? GetIwValuesFont() : ChartFont; }
        }

        public IAcFont iwSmallValuesFont
        {
            get { return GetIwSmallValuesFont != null ? GetIwSmallValuesFont() : ChartFont; }
        }

        private void DrawInfoPanels(IGraphics canvas)
        {
            if (!ShowInfoOnPanels)
            {
                return;
            }
            foreach (IAcPanel panel in ChartPanels.Values.Where(p => MaximizedPanel == null || p == MaximizedPanel))
            {
                if (panel.ShowInfo)
                {
                    panel.DrawInfoPanel(canvas);
                }
            }
        }

        #endregion

        #region images

        public Image IdeaImage { get; set; }
        public Image MinimizeBitmap { get; set; }
        public Image MaximizeBitmap { get; set; }

        private void InitAlertPicture()
        {
            _alertPicture = new PictureBox { Visible = false, Size = new Size(16, 16), BackColor = Color.Transparent };
            Controls.Add(_alertPicture);
        }

        /// <summary>
        /// Shows the alert mark at the top right while IsAlertEnabled.
        /// </summary>
        private void ToggleAlertPicture()
        {
            if (_alertPicture == null)
            {
                return;
            }
            _alertPicture.Location = new Point(Math.Max(0, Width - RightArea - _alertPicture.Width - 2), 2);
            _alertPicture.Visible = _isAlertEnabled;
        }

        #endregion

        #region hooks (set by the window that hosts the chart)

        public IndexOfTime GetIndexOfTime { get; set; }
        public TimeByIndex GetTimeByIndex { get; set; }
        public RoundTime GetRoundTime { get; set; }
        public PointsList GetPointsList { get; set; }
        public CheckIfNeedPaddingHandler CheckIfNeedPadding { get; set; }
        public AddPrefixToPanelCaptionHandler AddPrefixToPanelCaption { get; set; }
        public PanelHeightHandler PanelHeightCalculation { get; set; }
        public DrawingTradingAreaHandler OnDrawingTrading { get; set; }
        public BeforeDrawChartHandler BeforeDrawChart { get; set; }
        public AfterDrawChartHandler AfterDrawChart { get; set; }
        public OneOfColorsChangedHandler OneOfColorsChanged { get; set; }
        public MouseOnSystemButtonHandler OnSystemButtonDown { get; set; }
        public MouseOnCaptionHandler OnMouseOnCaption { get; set; }
        public OnSetFlagHandler OnSetShowInfo { get; set; }
        public OnSetMouseModeHandler OnSetMouseMode { get; set; }
        public OnMouseModeChangedHandler OnMouseModeChanged { get; set; }
        public OnBackColorChangedHandler OnChartBackColorChanged { get; set; }
        public OnChartFontChangedHandler OnChartFontChanged { get; set; }
        public OnChartScrolledHandler OnChartScrolled { get; set; }
        public OnChartZoomRectHandler OnChartZoomRect { get; set; }
        public OnChartPreparedHandler OnChartPreparedBegin { get; set; }
        public OnChartPreparedHandler OnChartPreparedEnd { get; set; }
        public OnChartPreparedHandler OnAxesPrepared { get; set; }
        public OnDrawingChartHandler OnDrawingChart { get; set; }
        public OnPanelResizedEventHandler OnPanelResized { get; set; }
        public OnAggregateRemovingHandler OnAggregateRemoving { get; set; }
        public Action<object> OnSomePropertyRemoving { get; set; }
        public OnPrimitiveAddedHandler OnPrimitiveAdded { get; set; }
        public OnPrimitiveRemovedHandler OnPrimitiveRemoving { get; set; }
        public OnPrimitiveRemovedHandler OnPrimitiveRemoved { get; set; }
        public PrimitiveWasDrawnHandler PrimitiveWasDrawn { get; set; }
        public PointsHadler OnPointsChanged { get; set; }
        public CheckoutMouseHandler PreMouseMove { get; set; }
        public CheckoutMouseHandler PreMouseDown { get; set; }
        public CheckoutMouseHandler PreMouseUp { get; set; }
        public CheckoutMouseHandler PreMouseDoubleClick { get; set; }

        #endregion

        #region mouse mode and selection

        public object SelectedObject
        {
            get { return _selectedObject; }
            set
            {
                if (_selectedObject is AcPrimitive)
                {
                    ((AcPrimitive)_selectedObject).IsSelected = false;
                }
                _selectedObject = value;
                if (_selectedObject is AcPrimitive)
                {
                    ((AcPrimitive)_selectedObject).IsSelected = true;
                }
            }
        }

        public MouseModes MouseMode
        {
            get { return _mouseMode; }
            set
            {
                MouseModes toSet = value;
                OnSetMouseMode?.Invoke(value, ref toSet, null);
                if (_mouseMode != toSet)
                {
                    _mouseMode = toSet;
                    OnMouseModeChanged?.Invoke(toSet);
                }
            }
        }

        public bool IsInMode(MouseModes mode)
        {
            return MouseMode == mode;
        }

        /// <summary>
        /// A tool button pressed: its drawing mode on, or off when it was on.
        /// </summary>
        public void ToggleMode(MouseModes mode)
        {
            _modes[mode] = !_modes[mode];
        }

        public void SetMode(MouseModes mode, bool value)
        {
            _modes[mode] = value;
        }

        public void SetMouseMode(MouseModes mode, object parameter)
        {
            MouseModes toSet = mode;
            OnSetMouseMode?.Invoke(mode, ref toSet, parameter);
            _mouseMode = toSet;
            OnMouseModeChanged?.Invoke(toSet);
        }

        /// <summary>
        /// The symbol tool: on with the symbol to put (parameter) or off.
        /// </summary>
        public void SetSymbolMode(bool value, object parameter)
        {
            if (parameter != null)
            {
                AdditionalInfo = parameter;
            }
            MouseMode = value ? MouseModes.mmSymbol : MouseModes.mmNone;
        }

        public AcDrawingMode GetDrawingMode()
        {
            return _drawingMode;
        }

        /// <summary>
        /// Starts (or with null ends) a drawing or moving gesture; returns the mode set.
        /// </summary>
        public AcDrawingMode SetDrawingMode(AcDrawingMode mode, string where)
        {
            _drawingMode = mode;
            return _drawingMode;
        }

        public bool IsDrawingDrawing()
        {
            return _drawingMode != null && _drawingMode.Normal;
        }

        public void SetCursor(Cursor cursor, int where)
        {
            if (Cursor != cursor)
            {
                Cursor = cursor;
            }
        }

        /// <summary>
        /// A grabbed primitive: start moving the part under the mouse.
        /// </summary>
        private void TryToSetDrawingMide(MouseEventArgs e, PrimitiveAtMousePosition osap)
        {
            var line = osap.Primitive as AcLinePrimitive;
            if (line == null)
            {
                return;
            }
            AcDrawingMode mode = line.GetDrawingMode(e.X, e.Y, osap);
            line.SavePoints(mode, GetRoundTime != null ? new Func<long, long>(t => GetRoundTime(t)) : null, p => new AcPoint(p));
            line.UpdateDrawingMode(osap.Parameter, mode);
            SetDrawingMode(mode, "TryToSetDrawingMode");
        }

        /// <summary>
        /// Ctrl+click on a primitive: a copy of it starts moving under the mouse.
        /// </summary>
        public void CopyPrimitive(MouseModes mode, IPrimitiveOfChart primitive)
        {
            var copy = primitive as IAcPrimitive;
            if (copy == null || copy.Axis == null)
            {
                return;
            }
            copy.Axis.AddPrimitive(copy);
            SelectedObject = copy;
            OnPrimitiveAdded?.Invoke(this, copy);
            SetMouseMode(mode, null);
        }

        /// <summary>Deletes a primitive or, when its owner lets it go, an aggregated series (an indicator) with its
        /// series and the panels it leaves empty, asking first when confirm; false when nothing was deleted.</summary>
        public bool DeleteObject(object obj, bool confirm)
        {
            var aggregate = obj as IAcAggregatedSeries;
            if (!(obj is IAcPrimitive) && aggregate == null)
                return false;
            if (confirm && MessageBox.Show("Удалить объект?", "", MessageBoxButtons.YesNo) != DialogResult.Yes)
                return false;
            if (aggregate == null)
            {
                DeleteObject(obj);
                return true;
            }
            bool done = false;
            OnAggregateRemoving?.Invoke(aggregate, out done);
            if (!done)
                return false;
            IAcSeries series;
            foreach (int id in aggregate.GetAllSeries())
            {
                ClearOneSeries(id);
                if (Series.TryGetValue(id, out series))
                    series.Axis.RemoveSeries(series, true);
            }
            RemoveEmptyPanels();
            if (SelectedObject == obj)
                SelectedObject = null;
            Invalidate();
            return true;
        }

        public void DeleteObject(object obj)
        {
            var primitive = obj as IAcPrimitive;
            if (primitive == null)
            {
                return;
            }
            OnPrimitiveRemoving?.Invoke(this, primitive);
            if (primitive is AcVerticalLine)
            {
                VerticalLines.Remove((AcVerticalLine)primitive);
            }
            else if (primitive.Axis != null)
            {
                primitive.Axis.RemovePrimitive(primitive);
            }
            AllPrimitives.Remove(primitive);
            if (SelectedObject == obj)
            {
                SelectedObject = null;
            }
            OnPrimitiveRemoved?.Invoke(this, primitive);
            Invalidate();
        }

        #endregion

        #region primitives

        public ObservableCollection<IAcPrimitive> AllPrimitives { get; set; }

        public IAcPrimitive AddVertical(DateTime time, Color color, Pen pen)
        {
            var line = new AcVerticalLine(this, time, color, (int)pen.Width, AcPen.ExtStyleFromPattern(pen));
            VerticalLines.Add(line);
            return line;
        }

        private void DrawVertical(AcVerticalLine line, IGraphics canvas)
        {
            int x = -1;
            long time = DataPoint.SecondsFromDateTime(line.Time);
            if (GetRoundTime != null)
            {
                time = GetRoundTime(time);
            }
            if (!TimeToScreen(time, ref x))
            {
                return;
            }
            foreach (IAcPanel panel in ChartPanels.Values.Where(p => MaximizedPanel == null || p == MaximizedPanel))
            {
                canvas.DrawLine(line.Pen, x, panel.Area.Top, x, panel.Area.Bottom);
            }
            if (line.IsSelected)
            {
                IAcPanel first = ChartPanels.Values[0];
                canvas.DrawRectangle(line.Pen, x - 2, first.Area.Top + first.Area.Height / 2 - 2, 4, 4);
            }
        }

        private void DrawAllPrimitives(IGraphics canvas)
        {
            foreach (IAcPanel panel in ChartPanels.Values.Where(p => MaximizedPanel == null || p == MaximizedPanel))
            {
                Region old = canvas.Clip;
                canvas.Clip = new Region(panel.Area);
                panel.DrawPrimitives(canvas, PrimitiveTypes.All);
                canvas.Clip = old;
            }
        }

        /// <summary>
        /// The primitive under the mouse (on any panel) or Empty.
        /// </summary>
        public PrimitiveAtMousePosition GetObjectAtPosition(int x, int y)
        {
            foreach (IAcPanel panel in ChartPanels.Values.Where(p => MaximizedPanel == null || p == MaximizedPanel))
            {
                if (panel.Area.Contains(x, y))
                {
                    PrimitiveAtMousePosition found = panel.GetPrimitiveAtPosition(x, y);
                    if (!found.IsEmpty)
                    {
                        return found;
                    }
                }
            }
            foreach (AcVerticalLine line in VerticalLines)
            {
                PrimitiveAtMousePosition found = line.AtPosition(x, y);
                if (!found.IsEmpty)
                {
                    return found;
                }
            }
            return PrimitiveAtMousePosition.Empty;
        }

        /// <summary>
        /// The series drawn under the mouse, or null.
        /// </summary>
        public IAcSeries GetSeriesAtPosition(int x, int y)
        {
            List<IAcValue> values = IsMouseOnSeries(x, y);
            return values.Count > 0 ? values[0].Series : null;
        }

        private void ExtendAxesWithTrends()
        {
            foreach (IAcPanel panel in ChartPanels.Values)
            {
                panel.ExtendAxisWithTrends();
            }
        }

        #endregion

        #region points and time

        public AcPoint CreatePoint(long x, double y, bool artificial)
        {
            return new AcPoint(x, y, GetMaxDateTimeAvailable, artificial);
        }

        public AcPoint CreatePoint(DateTime x, double y, bool artificial)
        {
            return CreatePoint(DataPoint.SecondsFromDateTime(x), y, artificial);
        }

        public long GetPointTimeByIndex(int index)
        {
            if (index < 0 || index >= _points.Count)
            {
                return -1;
            }
            return _points.Keys[index];
        }

        public long GetFirstPointTime()
        {
            return _points.Count > 0 ? _points.Keys[0] : -1;
        }

        public long GetLastPointTime()
        {
            return _points.Count > 0 ? _points.Keys[_points.Count - 1] : -1;
        }

        /// <summary>
        /// Time of the first bar drawn in the last frame.
        /// </summary>
        public long GetVisibleStart()
        {
            return _drawingPoints.Count > 0 ? _drawingPoints.Values[0].PointIndex : GetFirstPointTime();
        }

        public long GetVisibleEnd()
        {
            return _drawingPoints.Count > 0 ? _drawingPoints.Values[_drawingPoints.Count - 1].PointIndex : GetLastPointTime();
        }

        /// <summary>
        /// The visible bars: first and last time, how many and the bar step in seconds; false
        /// (and -1 times) when nothing is drawn.
        /// </summary>
        public bool GetVisibleInterval(ref long from, ref long to, ref int count, ref int step)
        {
            if (_drawingPoints.Count == 0)
            {
                from = -1;
                to = -1;
                count = 0;
                return false;
            }
            from = GetVisibleStart();
            to = GetVisibleEnd();
            count = _drawingPoints.Count;
            step = TimeStep;
            return true;
        }

        /// <summary>
        /// Time of the bar in the middle of the visible ones (-1 when nothing is drawn).
        /// </summary>
        public long GetVisibleCenter()
        {
            return _drawingPoints.Count > 0 ? _drawingPoints.Values[_drawingPoints.Count / 2].PointIndex : -1;
        }

        /// <summary>
        /// Time of the bar index bars from the first one (clamped to the last), -1 when empty.
        /// </summary>
        public long GetTimePointFromStart(int index)
        {
            if (_points.Count == 0)
            {
                return -1;
            }
            return _points.Keys[Math.Max(0, Math.Min(index, _points.Count - 1))];
        }

        /// <summary>
        /// The owner (aggregate) of the index-th series of this point type, in the order added.
        /// </summary>
        public object GetSeries(int index, PointTypes type)
        {
            IAcSeries series = Series.Values.Where(s => s.PointType == type).OrderBy(s => s.SeriesId).Skip(index).FirstOrDefault();
            return series == null ? null : series.Aggregate;
        }

        public string FormatTime(long time)
        {
            return FormatTime(DataPoint.DateTimeFromSeconds(time));
        }

        public string FormatTime(DateTime time)
        {
            if (CalcFormattedTime != null)
            {
                return CalcFormattedTime(time, null, false);
            }
            return TimeLineFormat != null ? TimeLineFormat.Format(time, true, true) : time.ToString();
        }

        public string GetFormattedTime(DateTime value, string format, bool major)
        {
            if (CalcFormattedTime != null)
            {
                return CalcFormattedTime(value, format, major);
            }
            return value.ToString(format);
        }

        /// <summary>
        /// Decimal places of a price step: 0.01 gives 2, 5 gives 0.
        /// </summary>
        public static int GetDecimals(double value)
        {
            int decimals = 0;
            value = Math.Abs(value);
            while (decimals < 10 && Math.Abs(value - Math.Round(value)) > 1e-9)
            {
                value *= 10;
                decimals++;
            }
            return decimals;
        }

        /// <summary>
        /// Screen point of a chart point (time, value); false when its time is not on screen.
        /// </summary>
        public static bool AcPoint2ScreenPoint(IChartEngine chart, IAcValueAxis axis, AcPoint point, ref Point screen)
        {
            int x = 0;
            long time = chart.GetRoundTime != null ? chart.GetRoundTime(point.X) : point.X;
            if (!chart.TimeToScreen(time, ref x))
            {
                return false;
            }
            screen = new Point(x, axis.GetY(point.Y));
            return true;
        }

        public bool TryConvertAcPoint2ScreenPoint(IAcValueAxis axis, AcPoint point, ref Point screen)
        {
            return AcPoint2ScreenPoint(this, axis, point, ref screen);
        }

        /// <summary>
        /// Screen point of a bar index (counted from the first visible bar, as TryGetIndexOfTime
        /// gives it) and a value.
        /// </summary>
        public bool IndexedPoint2ScreenPoint(IAcValueAxis axis, int index, double value, out Point screen)
        {
            screen = new Point(GetXByIndex(index), axis.GetY(value));
            return axis.MinMaxInited();
        }

        /// <summary>
        /// Screen x of a bar index counted from the first visible bar.
        /// </summary>
        public int GetXByIndex(int index)
        {
            return Index2Screen(LeftArea, index);
        }

        /// <summary>
        /// How many bars to draw past the last point; 0 unless the host extends the time axis.
        /// </summary>
        private int GetExtrapolation(ref int imin)
        {
            return 0;
        }

        private void ClearDrawingPoints()
        {
            _drawingPoints.Clear();
            _drawingPointsCoordinates.Clear();
            AreasWithObjects.Clear();
        }

        /// <summary>
        /// Lays the visible bars out on screen: each time of [imin, icnt) gets its x.
        /// </summary>
        private void AddPointsForDrawing(int imin, int icnt, int leftX)
        {
            _leftPointIndex = imin;
            for (int i = imin; i < icnt && i < _points.Count; i++)
            {
                int x = Index2Screen(leftX, i - imin);
                long time = _points.Keys[i];
                _drawingPoints[x] = new DrawingPoint(time, x);
                _drawingPointsCoordinates[time] = x;
            }
        }

        /// <summary>
        /// Fits each value axis (not fixed by hand) to the values of the visible bars.
        /// </summary>
        private void AddPointsToAxes(int imin, int icnt)
        {
            foreach (IAcPanel panel in ChartPanels.Values)
            {
                foreach (IAcValueAxis axis in panel.GetAxes())
                {
                    if (axis.Mode != ValueAxisModes.Manual)
                    {
                        axis.ClearPoints("AddPointsToAxes");
                    }
                }
            }
            for (int i = Math.Max(0, imin); i < icnt && i < _points.Count; i++)
            {
                foreach (IAcValue value in _points.Values[i].Values)
                {
                    IAcSeries series = value.Series;
                    if (series == null || !series.Visible || series.Axis == null || series.Axis.Mode == ValueAxisModes.Manual)
                    {
                        continue;
                    }
                    var candle = value.Value as OhlcvDataPointEntity;
                    if (candle != null)
                    {
                        series.Axis.AddPoint(candle.Low, true, series, value.Factor);
                        series.Axis.AddPoint(candle.High, true, series, value.Factor);
                    }
                    else
                    {
                        double d = value.Value is DataPoint ? ((DataPoint)value.Value).AsValue : value.ValueAsDouble;
                        if (!double.IsNaN(d) && !double.IsInfinity(d))
                        {
                            series.Axis.AddPoint(d, false, series, value.Factor);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Draws the values of the visible bars, series by series in z order.
        /// </summary>
        private void DrawPointsOfSeries(IGraphics canvas, Rectangle area, int imin, int icnt, int leftX, SortedList<DateTime, List<object[]>> deferred)
        {
            var firstDrawn = new HashSet<int>();
            for (int i = Math.Max(0, imin); i < icnt && i < _points.Count; i++)
            {
                int x = Index2Screen(leftX, i - imin);
                foreach (IAcValue value in _points.Values[i].Values.OrderBy(v => v.Series.ZBuffer))
                {
                    IAcSeries series = value.Series;
                    if (!series.Visible || (MaximizedPanel != null && series.Panel != MaximizedPanel))
                    {
                        continue;
                    }
                    bool first = firstDrawn.Add(series.SeriesId);
                    bool visible = DataPoint.SecondsFromDateTime(value.Time) >= LeftBound;
                    Region old = canvas.Clip;
                    canvas.Clip = new Region(series.Panel.Area);
                    series.DrawPoint(canvas, x, value, first, SelectedObject == series, visible, i, imin, icnt);
                    canvas.Clip = old;
                }
            }
        }

        /// <summary>
        /// The value of a series at a time in the visible bars, or null.
        /// </summary>
        public IAcValue GetDrawOnePoint4Series(int seriesId, long time)
        {
            SortedList<int, IAcValue> values;
            IAcValue value;
            if (_points.TryGetValue(time, out values) && values.TryGetValue(seriesId, out value))
            {
                return value;
            }
            return null;
        }

        /// <summary>
        /// The series' values of the visible bars, by time; returns their count.
        /// </summary>
        private int GetDrawPoints4Series(int seriesId, SortedList<DateTime, object> points)
        {
            points.Clear();
            foreach (DrawingPoint dp in _drawingPoints.Values)
            {
                IAcValue value = GetDrawOnePoint4Series(seriesId, dp.PointIndex);
                if (value != null && !points.ContainsKey(value.Time))
                {
                    points.Add(value.Time, value.Value);
                }
            }
            return points.Count;
        }

        /// <summary>
        /// The values at a time (all series, or one when seriesId >= 0).
        /// </summary>
        private List<IAcValue> GetValuesList(long time, int seriesId)
        {
            SortedList<int, IAcValue> values;
            if (!_points.TryGetValue(time, out values))
            {
                return new List<IAcValue>();
            }
            return values.Values.Where(v => seriesId < 0 || v.Series.SeriesId == seriesId).ToList();
        }

        /// <summary>
        /// Puts a value into its time slot and links it after the series' previous value.
        /// </summary>
        private void ActualAddPointToLast(DateTime realTime, object value, SortedList<int, IAcValue> values, int seriesId, IAcSeries series, double factor, int removeExcess, int count)
        {
            IAcValue existing;
            if (values.TryGetValue(seriesId, out existing))
            {
                existing.Value = value;
                return;
            }
            IAcValue before;
            _lastPoints.TryGetValue(seriesId, out before);
            var added = new AcValue(series, value, before, realTime, factor);
            values.Add(seriesId, added);
            if (before == null || before.Time <= realTime)
            {
                _lastPoints[seriesId] = added;
            }
            if (removeExcess > 0)
            {
                while (_points.Count > removeExcess)
                {
                    _points.RemoveAt(0);
                }
            }
        }

        /// <summary>
        /// Lets the chart take new points only once it is ready (MakeReady).
        /// </summary>
        private void DoAllowOrBlock(string where)
        {
            if (!_readyAction.Allowed)
            {
                LogFileManager.AddInfo(string.Format("{0}: chart is not ready yet", where), "charting");
            }
        }

        /// <summary>
        /// Drops what the chart's settings left on it once applied (the object they selected to show
        /// what was edited); the figures drawn stay.
        /// </summary>
        public void ClearSelectedObject()
        {
            SelectedObject = null;
            Invalidate();
        }

        /// <summary>
        /// Drops the values of one series (the times no other series has a value at go with them).
        /// </summary>
        public void ClearOneSeries(int seriesId)
        {
            LockChart(LockingMode.lmWriteLock, "ClearOneSeries");
            try
            {
                foreach (var time in _points.Keys.ToList())
                    if (_points[time].Remove(seriesId) && _points[time].Count == 0)
                        _points.Remove(time);
                _lastPoints.Remove(seriesId);
            }
            finally
            {
                UnlockChart(LockingMode.lmWriteLock, "ClearOneSeries");
            }
        }

        public void ClearAllSeries()
        {
            LockChart(LockingMode.lmWriteLock, "ClearAllSeries");
            try
            {
                _points.Clear();
                _lastPoints.Clear();
                ClearDrawingPoints();
            }
            finally
            {
                UnlockChart(LockingMode.lmWriteLock, "ClearAllSeries");
            }
        }

        /// <summary>
        /// Checksum of the chart layout (sizes and panel count) to tell when a frame changed.
        /// </summary>
        private ulong CRC4Chart()
        {
            unchecked
            {
                ulong crc = (ulong)Width;
                crc = (crc << bits4CRC) ^ (ulong)Height;
                crc = (crc << bits4CRC) ^ (ulong)BarWidth;
                crc = (crc << bits4CRC) ^ (ulong)SpacingWidth;
                crc = (crc << bits4CRC) ^ (ulong)ChartPanels.Count;
                return crc;
            }
        }

        /// <summary>
        /// Checksum of the drawn bars' times.
        /// </summary>
        private ulong CRC4Points()
        {
            unchecked
            {
                ulong crc = 0;
                foreach (DrawingPoint dp in _drawingPoints.Values)
                {
                    crc = (crc << bits4CRC) ^ (crc >> (64 - bits4CRC)) ^ (ulong)dp.PointIndex;
                }
                return crc;
            }
        }

        private void series_OneOfColorsChanged(object sender, TorlafenColorsCategory category, Color oldColor, Color newColor)
        {
            OneOfColorsChanged?.Invoke(sender, category, oldColor, newColor);
        }

        #endregion

        #region panels

        private readonly Dictionary<IAcPanel, Rectangle> _panelBounds = new Dictionary<IAcPanel, Rectangle>();

        public int GetPanelHeight(IAcPanel panel)
        {
            Rectangle bounds;
            return _panelBounds.TryGetValue(panel, out bounds) ? bounds.Height : panel.GetOriginalHeight();
        }

        public int GetPanelTop(IAcPanel panel)
        {
            Rectangle bounds;
            return _panelBounds.TryGetValue(panel, out bounds) ? bounds.Top : panel.GetOriginalTop();
        }

        public IAcPanel GetPanelByPoint(int x, int y)
        {
            return ChartPanels.Values.FirstOrDefault(p => (MaximizedPanel == null || p == MaximizedPanel) && p.ContainsY(y));
        }

        private bool GetHasAxes(bool left)
        {
            return ChartPanels != null && ChartPanels.Values.Any(p => p.HasAxes(left));
        }

        /// <summary>
        /// Splits the height above the time axis between the panels by their Scale (a maximized
        /// panel takes it all) and draws each panel's frame.
        /// </summary>
        private void DrawPanels(IGraphics canvas, out int firstIndexDate, Rectangle area, int leftX, int rightX, int chartingWidth)
        {
            firstIndexDate = 0;
            _panelBounds.Clear();
            int top = area.Top + TopMargin;
            int height = Math.Max(0, area.Height - GetTenthY() - TopMargin - BottomMargin);
            List<IAcPanel> visible = ChartPanels.Values.Where(p => MaximizedPanel == null || p == MaximizedPanel).ToList();
            double total = visible.Sum(p => Math.Max(0, p.Scale));
            int y = top;
            for (int i = 0; i < visible.Count; i++)
            {
                IAcPanel panel = visible[i];
                int h = i == visible.Count - 1 ? top + height - y :
                    (int)Math.Round(height * (total > 0 ? Math.Max(0, panel.Scale) / total : 1.0 / visible.Count));
                if (PanelHeightCalculation != null)
                {
                    int calculated = PanelHeightCalculation(panel);
                    if (calculated > 0)
                    {
                        h = Math.Min(calculated, top + height - y);
                    }
                }
                _panelBounds[panel] = new Rectangle(area.Left, y, area.Width, h);
                panel.Top = y;
                panel.Height = h;
                var plot = new Rectangle(area.Left + leftX, y, Math.Max(0, chartingWidth), h);
                var left = new Rectangle(area.Left, y, leftX, h);
                var right = new Rectangle(plot.Right, y, rightX, h);
                panel.Draw(canvas, plot, left, right, PenDivider);
                y += h;
            }
        }

        private void DrawPanelCaptions(IGraphics canvas)
        {
            int maxLength = CalculateMaxLengthCaption != null && ChartPanels.Count > 0 ? CalculateMaxLengthCaption(ChartPanels.Values[0]) : ChartingPlotArea;
            foreach (IAcPanel panel in ChartPanels.Values.Where(p => MaximizedPanel == null || p == MaximizedPanel))
            {
                panel.DrawCaption(canvas, _captionBounds, _systemButtons, maxLength);
            }
        }

        /// <summary>
        /// The caption under the mouse: its series (or null) and its panel.
        /// </summary>
        public bool IsMouseOnCaption(int x, int y, out object series, out Rectangle area, out IAcPanel panel)
        {
            series = null;
            area = Rectangle.Empty;
            panel = null;
            foreach (KeyValuePair<Rectangle, object[]> caption in _captionBounds)
            {
                if (caption.Key.Contains(x, y) && caption.Value != null)
                {
                    area = caption.Key;
                    panel = caption.Value[0] as IAcPanel;
                    series = caption.Value.Length > 1 ? caption.Value[1] : null;
                    return true;
                }
            }
            return false;
        }

        public bool IsMouseOnSystemButton(int x, int y, out IAcPanel panel)
        {
            foreach (KeyValuePair<Rectangle, IAcPanel> button in _systemButtons)
            {
                if (button.Key.Contains(x, y))
                {
                    panel = button.Value;
                    return true;
                }
            }
            panel = null;
            return false;
        }

        /// <summary>
        /// Takes one part from each panel for a new panel of equal share: with n panels each keeps
        /// n/(n+1) of its scale and the new one gets 1/(n+1).
        /// </summary>
        private double ReArrangeMinorPanelsForOneMore(List<IAcPanel> panels)
        {
            double share = 1.0 / (panels.Count + 1);
            foreach (IAcPanel panel in panels)
            {
                panel.Scale = panel.Scale * (1 - share);
            }
            return share;
        }

        /// <summary>
        /// Ends a maximized view; with all, panels keep their scales as they are.
        /// </summary>
        private void RestorePanels(bool all)
        {
            MaximizedPanel = null;
        }

        public void RemovePanel(IAcPanel panel, bool isLoading)
        {
            int key = ChartPanels.IndexOfValue(panel);
            if (key < 0)
            {
                return;
            }
            if (MaximizedPanel == panel)
            {
                MaximizedPanel = null;
            }
            ChartPanels.RemoveAt(key);
            var panels = ChartPanels.Values.ToList();
            ChartPanels.Clear();
            for (int i = 0; i < panels.Count; i++)
            {
                panels[i].PanelIndex = i;
                ChartPanels.Add(i, panels[i]);
            }
            OnPanelResized?.Invoke(this, isLoading);
        }

        #endregion

        #region time axis bounds

        /// <summary>
        /// The label frames of the left and right time bounds at x on the time axis: a rectangle
        /// with a notch pointing up at the bar (path) and the notch alone (ending).
        /// </summary>
        private void PrepareLabel4TimeAxis(int leftX, int rightX, int top, SizeF labelSize)
        {
            _leftPath = LabelPath(leftX, top, labelSize, false, out _leftPathEnding, out _leftPathBounds);
            _rightPath = LabelPath(rightX, top, labelSize, true, out _rightPathEnding, out _rightPathBounds);
            _leftPathBoundsOnlyRectangle = _leftPathBounds;
        }

        private static GraphicsPath LabelPath(int x, int top, SizeF size, bool right, out GraphicsPath ending, out Rectangle bounds)
        {
            int w = (int)Math.Ceiling(size.Width) + 6;
            int h = (int)Math.Ceiling(size.Height) + 2;
            int left = right ? x - w / 2 : x;
            bounds = new Rectangle(left, top, w, h);
            var path = new GraphicsPath();
            path.AddRectangle(bounds);
            ending = new GraphicsPath();
            ending.AddPolygon(new[] { new Point(x - 3, top), new Point(x, top - 3), new Point(x + 3, top) });
            return path;
        }

        /// <summary>
        /// A bound label: its frame filled with back, the notch, and the time in it.
        /// </summary>
        private void DrawLabledBound(IGraphics canvas, GraphicsPath path, GraphicsPath ending, DateTime time, TimeLabelDrawer timeDrawer, TimeLabelDrawer dateDrawer, int x, Brush fontBrush, Brush back, bool daily)
        {
            if (path == null)
            {
                return;
            }
            canvas.FillPath(back, path);
            canvas.FillPath(back, ending);
            // a daily chart draws its dates with the minor drawer (GetLabelDrawers); the major one is null
            string text = time.ToString(timeDrawer.Format);
            RectangleF bounds = path.GetBounds();
            canvas.DrawString(text, TimeLineFont.Font, back == fontBrush ? GetSolidBrush(BackColor) : fontBrush, bounds.Left + 3, bounds.Top + 1);
        }

        /// <summary>
        /// A time bound label drawn on a host's canvas (at location, or where it was last drawn).
        /// </summary>
        private void DrawTimeBound(Graphics canvas, LabelWithPath label, Point? location, Brush brush, Pen pen)
        {
            if (label == null || label.Path == null)
            {
                return;
            }
            using (var path = (GraphicsPath)label.Path.Clone())
            {
                if (location.HasValue)
                {
                    RectangleF bounds = path.GetBounds();
                    using (var move = new Matrix())
                    {
                        move.Translate(location.Value.X - bounds.Left, location.Value.Y - bounds.Top);
                        path.Transform(move);
                    }
                }
                canvas.FillPath(brush ?? TimeLineFont.Brush, path);
                if (pen != null)
                {
                    canvas.DrawPath(pen, path);
                }
                RectangleF r = path.GetBounds();
                canvas.DrawString(label.Text, TimeLineFont.Font, GetSolidBrush(BackColor), r.Left + 3, r.Top + 1);
            }
        }

        /// <summary>
        /// In a volume profile, a bar never starts above the one before it.
        /// </summary>
        private void correctTop4ProfileVolumeBar(int i, ref int prevTop, int prevY, int offset, ref int prevHalfStep)
        {
            if (i > 0 && prevTop < prevY + offset)
            {
                int delta = prevY + offset - prevTop;
                prevTop += delta;
                prevHalfStep = Math.Max(0, prevHalfStep - delta);
            }
        }

        #endregion

        #region cursors and selection

        /// <summary>
        /// The cross-hair under the mouse in cross mode.
        /// </summary>
        private void DrawCursors(IGraphics canvas, Rectangle area)
        {
            if (MouseMode != MouseModes.Cross && MouseMode != MouseModes.HAir)
            {
                return;
            }
            Point p = PointToClient(Cursor.Position);
            if (!area.Contains(p))
            {
                return;
            }
            using (var pen = new Pen(Color.FromArgb(160, FontColor)) { DashStyle = DashStyle.Dot })
            {
                IAcPanel panel = GetPanelByPoint(p.X, p.Y);
                if (panel != null)
                {
                    canvas.DrawLine(pen, panel.Area.Left, p.Y, panel.Area.Right, p.Y);
                }
                canvas.DrawLine(pen, p.X, ChartPanels.Values[0].Area.Top, p.X, ChartPanels.Values[ChartPanels.Count - 1].Area.Bottom);
            }
        }

        /// <summary>
        /// The rectangle being dragged out in zoom mode.
        /// </summary>
        private void DrawSelectionAreaIfNeeded(IGraphics canvas)
        {
            AcDrawingMode mode = GetDrawingMode();
            if (ZoomRectMode && mode != null && mode.Normal)
            {
                DrawSelectionArea(canvas, mode.selectedPoint.X, mode.currentPoint.X);
            }
        }

        #endregion

        #region painting

        /// <summary>
        /// The off-screen canvas for the area (made again when the area changes).
        /// </summary>
        public void InitializeFastGraphics(Rectangle area)
        {
            if (_memGraphics == null || !_memGraphics.Fits(area))
            {
                if (_memGraphics != null)
                {
                    _memGraphics.Dispose();
                }
                _memGraphics = new FastGraphics(area);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!Active)
            {
                return;
            }
            BeforeDrawChart?.Invoke(this, _drawingMode);
            DrawChart(e.Graphics, ClientRectangle, false);
            AfterDrawChart?.Invoke(this);
        }

        /// <summary>
        /// Ends the gesture the press started: a drawn primitive is created (OnPrimitiveAdded)
        /// and its tool turned off, a zoom rectangle is reported (OnChartZoomRect), a panel
        /// resize is reported (OnPanelResized).
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            bool cancel = false;
            PreMouseUp?.Invoke(this, e, out cancel);
            if (cancel)
            {
                return;
            }
            _whereMouseUp = e.Location;
            try
            {
                AcDrawingMode mode = GetDrawingMode();
                if (MouseMode == MouseModes.mmResizing)
                {
                    MouseMode = MouseModes.mmNormal;
                    OnPanelResized?.Invoke(this, false);
                }
                else if (MouseMode == MouseModes.mmZooming && mode != null)
                {
                    long time1 = -1, time2 = -1;
                    int index = -1;
                    GetRealTimeExt(Math.Min(mode.selectedPoint.X, e.X), 10000, ref time1, ref index);
                    GetRealTimeExt(Math.Max(mode.selectedPoint.X, e.X), 10000, ref time2, ref index);
                    if (time1 >= 0 && time2 > time1)
                    {
                        OnChartZoomRect?.Invoke(DataPoint.DateTimeFromSeconds(time1), DataPoint.DateTimeFromSeconds(time2));
                    }
                }
                else if (mode != null && DrawingModes.Contains(MouseMode) && _selectedObject is IAcPrimitive)
                {
                    OnPrimitiveAdded?.Invoke(this, (IAcPrimitive)_selectedObject);
                    _modes[MouseMode] = false;
                }
                SetDrawingMode(null, "OnMouseUp");
                ScrollIsDragged = false;
                SetCursor(TorlafenDefaultCursor, 20);
            }
            catch (Exception ex)
            {
                LogFileManager.AddError("OnMouseUp exception - ", ex, "charting");
            }
            Invalidate();
            base.OnMouseUp(e);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            // DrawChart paints the whole area once the chart is active and has panels; until then the background is painted here.
            if (Active && ChartPanels.Count > 0)
                return;
            InitBackgroundBrushes(ClientRectangle);
            e.Graphics.FillRectangle(_activeBackgroundBrush, ClientRectangle);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            Invalidate();
        }

        #endregion
    }
}
