/*
 * Models one horizontal pane of a chart. It owns a dictionary of value axes keyed by index, a
 * Z-ordered buffer of series and the layout rectangles that it draws into. Top and Height come
 * from the parent engine rather than from the stored fields. Draw stores Area, AreaLeft and
 * AreaRight, which DrawCaption, DrawAxes, DrawDivider, Contains and mouse hit-testing read
 * afterwards. CaptionBounds, set in DrawCaption, becomes MinHeight, and Draw uses MinHeight to
 * reserve a caption strip at the top of the pane. Axis settings round-trip through a ';'-joined
 * string, matched to axes by enumeration position.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using ChartEngines.Interfaces;
using Math = System.Math;
using System.Collections.Concurrent;
using SELRABEX.Common.Helpers;

namespace ChartEngines
{
    public class AcPanel : IAcPanel
    {
        /// <summary>
        /// Extra pixels added to the caption strip's height. For panel 0 they are also added to the
        /// top panel's reserved height.
        /// </summary>
        private static readonly int DeltaCaption = 5;

        /// <summary>
        /// Holds the last value assigned through Height. The Height getter asks Parent instead, so
        /// this raw value is read back only through GetOriginalHeight.
        /// </summary>
        public int _height;
        private double _Scale;
        /// <summary>
        /// Holds the last value assigned through Top. It is read back only through GetOriginalTop,
        /// because the Top getter asks Parent.
        /// </summary>
        public int _top;
        public int _bottom;
        /// <summary>
        /// Set from the constructor arguments and summed with deltaBottom in DeltaSummary.
        /// </summary>
        public int deltaTop;
        public int deltaBottom = 10;
        private Rectangle _AreaRight;
        public bool FillBackground;
        public double ShareInChart;
        public Color backgroundColor;
        public TorlafenBorderStyle BorderStyle;
        /// <summary>
        /// Visible is true only while this list has entries. The constructor creates it empty.
        /// </summary>
        public SortedList<int, object> ControlsByZ;
        private Rectangle _captionBounds;
        private Pen GridPen;
        private bool _showInfo;
        /// <summary>
        /// Stays at -1 until the constructor assigns the index passed in.
        /// </summary>
        private int _panelIndex = -1;
        /// <summary>
        /// Highest axis index handed out so far. GetFreeIndex pre-increments it, so the
        /// constructor's two AddAxis calls get 0 (left) and 1 (right).
        /// </summary>
        private int _maxUsedIndex = -1;

		// Нумерация осей начинается с 0: ось слева - с номером 0, справа - с номером 1
		// Все остальные оси - вне видимой области графика

		public int GetOriginalHeight() { return _height; }

        /// <summary>
        /// The getter delegates to Parent.GetPanelHeight, so a value passed to the setter does not
        /// change what this property returns here.
        /// </summary>
        public int Height
        {
            get { return GetHeight(); }
            set { SetHeight(value); }
        }

        private void SetHeight(int value)
        {
            if (_height != value)
            {
                _height = value;
            }
        }

        private int GetHeight()
        {
            return Parent.GetPanelHeight(this);
        }

        /// <summary>
        /// Stored only. Nothing in this class reads it back for layout.
        /// </summary>
        public double Scale
        {
            get { return _Scale; }
            set { SetScale(value); }
        }

        private void SetScale(double value)
        {
            if (_Scale != value)
            {
                _Scale = value;
            }
        }

        public int GetOriginalTop() { return _top; }
        /// <summary>
        /// As with Height, the getter returns the parent's computed top, not _top.
        /// </summary>
        public int Top
        {
            get { return GetTop(); }
            set { SetTop(value); }
        }

        private void SetTop(int value)
        {
            _top = value;
        }

        private int GetTop()
        {
            return Parent.GetPanelTop(this);
        }

        /// <summary>
        /// The getter is derived as Top + Height, both supplied by the parent. The setter only
        /// stores _bottom.
        /// </summary>
        public int Bottom
        {
            get { return GetBottom(); }
            set { SetBottom(value); }
        }

        private void SetBottom(int value)
        {
            _bottom = value;
        }

        private int GetBottom() { return Top + Height; }

        /// <summary>
        /// Assigned in Draw, shifted down by MinHeight when the pane is tall enough to hold a
        /// caption strip.
        /// </summary>
        public Rectangle Area { get; set; }
        public Rectangle AreaLeft { get; set; }

        public Rectangle AreaRight
        {
            get { return _AreaRight; }
            set { SetAreaRight(value); }
        }

        private void SetAreaRight(Rectangle value)
        {
            if (value != _AreaRight)
            {
                _AreaRight = value;
            }
        }

        public int PanelIndex
        {
            get { return _panelIndex; }
            set { _panelIndex = value; }
        }

        public Color BackgroundColor
        {
            get { return backgroundColor; }
            set { SetBackgroundColor(value); }
        }

        /// <summary>
        /// Builds a brush from BackgroundColor through the parent on every read. Assigning to this
        /// property has no effect.
        /// </summary>
        public Brush Brush
        {
            get { return Parent.GetSolidBrush(BackgroundColor); }
            set { }
        }

        private void SetBackgroundColor(Color value)
        {
            backgroundColor = value;
        }

        /// <summary>
        /// The parent's value font. New axes are created with it, and caption texts are measured
        /// with it.
        /// </summary>
        public Font Font { get { return Parent.ValueFont; } }

        public bool Visible
        {
            get
            {
                return ControlsByZ.Count > 0;
            }
        }

        /// <summary>
        /// Recomputed by DrawCaption whenever there is caption text. Its Height is MinHeight, so
        /// before the first caption is drawn MinHeight is 0.
        /// </summary>
        public Rectangle CaptionBounds
        {
            get { return _captionBounds; }
            protected set { _captionBounds = value; }
        }

        /// <summary>
        /// Adds only to this panel's Series list. Caption drawing, IsEmpty and GetTotalSeries read
        /// the axes' SeriesList instead.
        /// </summary>
        public void AddSeries(IAcSeries series)
        {
            Series.Add(series);
        }

        /// <summary>
        /// When parent2 is true, the series is also taken out of the parent's series collection by
        /// SeriesId. The TryRemove result is discarded, so a missing id is ignored.
        /// </summary>
        public void RemoveSeries(IAcSeries series, bool parent2)
        {
            Series.Remove(series);
            if (parent2)
            {
                IAcSeries seriesRemoved;
                Parent.Series.TryRemove(series.SeriesId, out seriesRemoved);
            }
        }

        /// <summary>
        /// _maxUsedIndex is taken as the larger of its current value and the highest remaining key,
        /// so it never decreases and freed indexes are not handed out again. If the last axis is
        /// removed, Max on the empty dictionary throws InvalidOperationException.
        /// </summary>
        public void RemoveAxis(IAcValueAxis axis)
        {
            Axes.Remove(axis.AxisIndex);
            _maxUsedIndex = Math.Max(_maxUsedIndex, Axes.Max(ax => ax.Key));
        }

        public List<IAcSeries> Series { get; set; }
        /// <summary>
        /// The key is the axis index: 0 is the left axis, 1 is the right axis, and higher keys come
        /// from AddAxis or GetAxis.
        /// </summary>
        private Dictionary<int, IAcValueAxis> Axes { get; set; }

        [EditableProperty("Ось значений", "Ось значений", null, 1, 150, 23, false, "")]
        public ValueAxesProperties ValueAxis
        {
            // Each read wraps LeftAxis in a new ValueAxesProperties object. The static setter only
            // calls ApplyToAxis on the object it is given.
            get { return GetValueAxis(); }
            set { SetValueAxis(value); }
        }

        private ValueAxesProperties GetValueAxis()
        {
            return new ValueAxesProperties(LeftAxis);
        }

        private static void SetValueAxis(ValueAxesProperties value)
        {
            value.ApplyToAxis();
        }

        public IChartEngine Parent { get; set; }

        public SortedList<int, IAcSeries> ZBuffer { get; set; }
        /// <summary>
        /// Indexes the dictionary directly, so this throws KeyNotFoundException if axis 0 has been
        /// removed. RightAxis behaves the same way for key 1.
        /// </summary>
        public IAcValueAxis LeftAxis { get { return Axes[0]; } }
        public IAcValueAxis RightAxis { get { return Axes[1]; } }

        /// <summary>
        /// Order matters here. Parent must be set before AddAxis reads Font, GridPen must be set
        /// before it is handed to the axes, and Axes must exist before the two AddAxis calls, which
        /// must run first so that they receive keys 0 and 1.
        /// </summary>
        public AcPanel(TorlafenChart parent, Color backColor, Pen penLine, int DeltaTop, int DeltaBottom, int index, Pen penGrid)
        {
            PanelIndex = index;
            Parent = parent;
            ControlsByZ = new SortedList<int, object>();
            GridPen = penGrid;
            deltaTop = DeltaTop;
            deltaBottom = DeltaBottom;
            Series = new List<IAcSeries>();
            Axes = new Dictionary<int, IAcValueAxis>();

            // Создать ось слева и справа по умолчанию
            AddAxis(true, true, true);
            AddAxis(false, true, true);
            // Only the two default axes forward their primitive-drawn events to the parent. Axes
            // added later are not subscribed here.
            LeftAxis.OnPrimitiveWasDrawn += AcPanel_OnPrimitiveWasDrawn;
            RightAxis.OnPrimitiveWasDrawn += AcPanel_OnPrimitiveWasDrawn;

            BackgroundColor = backColor;

            ZBuffer = new SortedList<int, IAcSeries>();
		}

        private void AcPanel_OnPrimitiveWasDrawn(IAcPrimitive primitive)
        {
            Parent.OnPrimitiveWasDrawn(primitive);
        }

        /// <summary>
        /// Finds the series by value with a linear search and removes its slot. Any exception is
        /// logged and swallowed.
        /// </summary>
        public void RemoveFromZBuffer(IAcSeries series)
        {
            try
            {
                if (ZBuffer.ContainsValue(series))
                {
                    ZBuffer.RemoveAt(ZBuffer.IndexOfValue(series));
                }
            }
            catch (Exception E)
            {
                LogFileManager.AddError("AcPanel.RemoveFromZBuffer exception - ", E, "charting");
            }
        }

        /// <summary>
        /// Moves a series to Z key zIndex. A negative zIndex places it after the highest key. If
        /// the target key is occupied, the series swaps with the occupant. Example: with keys {1:A,
        /// 2:B}, the call (A, 2) gives zOld = 1, finds key 2 held by B, and ends as {1:B, 2:A}.
        /// </summary>
        public void ChangeZBuffer(IAcSeries series, int zIndex)
		{
            // -1 - поверх всех
            int zNewIndex = zIndex;

            try
            {
                if (zNewIndex < 0)
                {
                    // For a negative zIndex the new key is the larger of Count + 1 and the last
                    // key + 1. Example: with keys {0, 3}, Count + 1 = 3 and last + 1 = 4, so the
                    // new key is 4.
                    zNewIndex = ZBuffer.Count + 1;

                    // чтобы не перетирало существующие
                    if (ZBuffer.Count > 0)
                    {
                        zNewIndex = Math.Max(zNewIndex, ZBuffer.Keys[(ZBuffer.Count - 1)] + 1); // чтобы не перетирало существующие
                    }
                }

                int zOldIndex;
                if (ZBuffer.ContainsValue(series))
                {
                    zOldIndex = ZBuffer.Keys[ZBuffer.IndexOfValue(series)];
                }
                else
                {
                    // A series not yet in the buffer gets a spare key past both zNewIndex and the
                    // last key. If a swap happens, the displaced series goes there. Example: with
                    // keys {1:A, 2:B}, the call (C, 1) gives zOld = max(2, 3) = 3 and ends as
                    // {1:C, 2:B, 3:A}.
                    zOldIndex = zNewIndex + 1; // если отсутствует, то новый замещает старый

                    // чтобы не перетирало существующие
                    if (ZBuffer.Count > 0)
                    {
                        zOldIndex = Math.Max(zOldIndex, ZBuffer.Keys[(ZBuffer.Count - 1)] + 1);
                    }
                }

                // When zNewIndex equals the series' current key, the swapper is the series itself,
                // and both assignments leave the buffer unchanged.
                if (ZBuffer.ContainsKey(zNewIndex))
                {
                    IAcSeries swapper = ZBuffer[zNewIndex];

                    ZBuffer[zNewIndex] = series;
                    ZBuffer[zOldIndex] = swapper;
                }
                else
                {
                    if (ZBuffer.ContainsValue(series))
                    {
                        // Frees the old slot before Add, so that a series already in the buffer
                        // does not hold two keys.
                        ZBuffer.Remove(zOldIndex); // Удаляем текущее значение
                    }

                    ZBuffer.Add(zNewIndex, series);
                }
            }
            catch (Exception E)
            {
                LogFileManager.AddError("AcPanel.ChangeZBuffer exception - ", E, "charting");
            }
        }

        /// <summary>
        /// Draws the caption strip across the top of the pane. It registers the pane's
        /// maximize/minimize button rectangle in buttons and each drawn caption's rectangle in
        /// captions, so that clicks can be mapped back to this panel and to a series. Text is laid
        /// out only while Height is at least MinHeight.
        /// </summary>
        public void DrawCaption(IGraphics canvas,
            Dictionary<Rectangle, object[]> captions,
            Dictionary<Rectangle, IAcPanel> buttons, // тут кнопки "_" "[]"
            int maxLength)
        {
            if (Height >= MinHeight)
            {
                Dictionary<string, TextDefine> infos = new Dictionary<string, TextDefine>();
                TextDefine addPrefix = null;
                if (Parent.AddPrefixToPanelCaption != null)
                {
                    TextDefine prefix = new TextDefine();
                    // The prefix is used only when the parent's callback returns true and the text
                    // is not empty.
                    if (Parent.AddPrefixToPanelCaption(PanelIndex, out prefix.text, out prefix.brush, out prefix.font) && prefix.text != "")
                    {
                        addPrefix = prefix;
                    }
                }

                // Collects caption entries from the visible series of every axis, including hidden
                // extra axes. AppendCaption fills infos, which is keyed by string.
                foreach (AcSeries series in Axes.Values.Cast<AcValueAxis>().SelectMany(axis => axis.SeriesList.Where(s => s.Visible).Cast<AcSeries>()))
                {
                    series.AppendCaption(infos, Font);
                }

                int left = Area.Left;
                if (Parent.CheckIfNeedPadding != null)
                {
                    int deltaPadding;
                    if (Parent.CheckIfNeedPadding(this, out deltaPadding))
                    {
                        left += deltaPadding;
                    }
                }

                // The button rectangle is registered at the right edge even when there is no
                // caption text. If this rectangle is already a key, it is repointed to this panel.
                Rectangle rctWarn = new Rectangle(Parent.Width - Parent.RightArea - 16, Top + 2, 19, 19);
                if (!buttons.ContainsKey(rctWarn))
                {
                    buttons.Add(rctWarn, this);
                }
                else
                {
                    buttons[rctWarn] = this;
                }

                if (infos.Count > 0)
                {
                    int xPosition = left;
                    int sum = 0;
                    int maxHeight = 0;

                    if (addPrefix != null)
                    {
                        Point ptPrefix = new Point(xPosition, Top + 2);
                        SizeF size = canvas.MeasureString(addPrefix.text, addPrefix.font);
                        // The prefix counts toward the same maxLength budget as the series
                        // captions.
                        if (sum + size.Width < maxLength)
                        {
                            sum += (int)size.Width;
                            xPosition += (int)size.Width;
                            canvas.DrawString(addPrefix.text, addPrefix.font, addPrefix.brush, ptPrefix);
                            captions.Add(new Rectangle(ptPrefix.X, ptPrefix.Y, (int)size.Width, (int)size.Height), null);
                        }
                    }

                    foreach (var info in infos)
                    {
                        Point start = new Point(xPosition, Top + 2);
                        SizeF size = canvas.MeasureString(info.Value.text, info.Value.font);
                        // The height is taken before the width check, so the caption that stops
                        // the loop still contributes to maxHeight.
                        maxHeight = Math.Max(maxHeight, (int)size.Height);
                        // Captions are placed left to right while the running width stays under
                        // maxLength. Example: with maxLength 300 and widths 120, 150 and 60, sum
                        // goes 120 then 270, and 270 + 60 = 330 stops the loop, so the third
                        // caption is not drawn.
                        if (sum + size.Width < maxLength)
                        {
                            sum += (int)size.Width;
                            xPosition += (int)size.Width;
                            info.Value.start = start;
                            info.Value.visible = true;

                            Rectangle rc = new Rectangle(start.X, start.Y, (int)size.Width, (int)size.Height);
                            if (!captions.ContainsKey(rc))
                            {
                                captions.Add(rc, new object[] { this, info.Value.series });
                            }
                            else
                            {
                                captions[rc] = new object[] { this, info.Value.series };
                            }
                            // Fonts under 10 points get a 4-pixel gap after each caption. The gap
                            // is not added to sum, so it counts neither toward maxLength nor
                            // toward the CaptionBounds width.
                            if (info.Value.font.Size < 10)
                            {
                                xPosition += 4;
                            }
                        }
                        else
                        {
                            break;
                        }
                    }

                    if (PanelIndex == 0)
                    {
                        // Panel 0 reserves at least the parent's top-panel height plus
                        // DeltaCaption. DeltaCaption is then added once more in CaptionBounds.
                        maxHeight = Math.Max(maxHeight, Parent.TopPanelBounds.Height + DeltaCaption);
                    }
                    CaptionBounds = new Rectangle(left, Top, sum, maxHeight + DeltaCaption);

                    // The strip background is filled before any text is drawn. The second loop
                    // then draws only the entries that the layout pass marked visible and
                    // positioned.
                    canvas.FillRectangle(Parent.BackgroundBrush, _captionBounds.Left, _captionBounds.Top + 2, _captionBounds.Width, _captionBounds.Height - 2);
                    foreach (var info in infos)
                    {
                        if (info.Value.visible)
                        {
                            canvas.DrawString(info.Value.text, info.Value.font, info.Value.brush, info.Value.start);
                        }
                    }

                    DrawMaximizeMinimize(canvas, Parent.Width - Parent.RightArea - 16, Top + 2);
                }
            }

            // While a panel is maximized, every other panel draws its divider. The maximized panel
            // draws one too, unless it is the last panel.
            if (Parent.MaximizedPanel != null)
            {
                if (Parent.MaximizedPanel != this)
                {
                    DrawDivider(canvas, Area.Bottom);
                }
                else if (PanelIndex < Parent.ChartPanels.Count - 1)
                {
                    DrawDivider(canvas, Area.Bottom);
                }
            }
        }

        public void DrawDivider(IGraphics canvas, int y)
        {
            // The line ends at the maximized panel's right axis area when there is one, otherwise
            // at this panel's.
            canvas.DrawLine(Parent.PenDivider, AreaLeft.Right, y,
                Parent.MaximizedPanel == null ? AreaRight.Left : Parent.MaximizedPanel.AreaRight.Left, y);
        }

        private void DrawMaximizeMinimize(IGraphics canvas, int x, int y)
        {
            // The icon is chosen by whether this panel is the maximized one.
            if (Parent.MaximizedPanel == this)
            {
                if (Parent.MinimizeBitmap != null)
                {
                    canvas.DrawImage(Parent.MaximizeBitmap, x, y);
                }
            }
            else
            {
                if (Parent.MaximizeBitmap != null)
                {
                    canvas.DrawImage(Parent.MinimizeBitmap, x, y);
                }
            }
        }

        /// <summary>
        /// Draws a boxed list of name/value rows under the caption, and only when Height exceeds
        /// 100. The parent fills names and values keyed by the y coordinate of each row, and those
        /// keys are used directly as draw positions.
        /// </summary>
        public void DrawInfoPanel(IGraphics canvas)
        {
            if (Height > 100)
            {
                SortedList<int, string> names = new SortedList<int, string>();
                SortedList<int, string> values = new SortedList<int, string>();
                int infoTop = CaptionBounds.Bottom + Parent.iwPadding + Parent.iwPadding;
                int captionHeight = CaptionBounds.Bottom - Top + Parent.iwPadding * 2;
                Parent.GetInfo4Panel(this, names, values, infoTop, Parent.iwValuesFont.Font, Parent.iwSmallValuesFont.Font, Parent.iwNamesFont.Font, Parent.iwPadding);

                if (names.Count > 0)
                {
                    int maxNameWidth = int.MinValue;
                    // The box spans from the first to the last row key, plus padding and one
                    // name-font line. It is then clipped so that it fits within Height minus the
                    // caption height minus 10.
                    int infoHeight = names.Keys[names.Count - 1] - names.Keys[0] + Parent.iwPadding + Parent.iwNamesFont.Font.Height;
                    int namesWidth = int.MinValue;
                    if (infoHeight > Height - captionHeight - 10)
                    {
                        infoHeight = Height - captionHeight - 10;
                    }

                    foreach (var name in names)
                    {
                        SizeF size = canvas.MeasureString(name.Value, Parent.iwNamesFont.Font);
                        string value;
                        if (values.TryGetValue(name.Key, out value) && value != "")
                        {
                            // namesWidth counts only names that have a non-empty value.
                            // maxNameWidth counts every name, including header-like rows without a
                            // value.
                            namesWidth = Math.Max((int)size.Width + Parent.iwPadding, namesWidth);
                        }
                        maxNameWidth = Math.Max(maxNameWidth, (int)size.Width);
                    }

                    int valuesWidth = int.MinValue;
                    foreach (var value in values)
                    {
                        valuesWidth = Math.Max((int)canvas.MeasureString(value.Value, Parent.iwValuesFont.Font).Width + Parent.iwPadding, valuesWidth);
                    }

                    // If the widest name alone would not fit, valuesWidth grows until the total
                    // equals maxNameWidth + 2 * padding. Example: maxNameWidth 200, padding 4,
                    // namesWidth 80 and valuesWidth 60 give 204 > 140, so valuesWidth becomes 128
                    // and the total 208.
                    if (maxNameWidth + Parent.iwPadding > namesWidth + valuesWidth)
                    {
                        valuesWidth += maxNameWidth + Parent.iwPadding - namesWidth - valuesWidth + Parent.iwPadding;
                    }

                    canvas.FillRectangle(Parent.iwBackground, new Rectangle(CaptionBounds.Left, infoTop - Parent.iwPadding, namesWidth + valuesWidth, infoHeight));
                    canvas.DrawRectangle(Parent.IwBorder, new Rectangle(CaptionBounds.Left, infoTop - Parent.iwPadding, namesWidth + valuesWidth, infoHeight));

                    foreach (var name in names)
                    {
                        // Names stop at the first row whose text would cross the clipped box
                        // bottom. Values stop the same way but return, which ends the method.
                        if (name.Key + Parent.iwNamesFont.Font.Height + Parent.iwPadding > infoTop + infoHeight)
                        {
                            break;
                        }
                        canvas.DrawString(name.Value, Parent.iwNamesFont.Font, Parent.iwNamesFont.Brush, CaptionBounds.Left + Parent.iwPadding, name.Key);
                    }

                    foreach (var value in values)
                    {
                        if (value.Key + Parent.iwValuesFont.Font.Height + Parent.iwPadding > infoTop + infoHeight)
                        {
                            return;
                        }
                        // A value whose row has a non-empty name uses the values font. Otherwise
                        // the small values font is used, at the same x position.
                        if (names.ContainsKey(value.Key) && names[value.Key] != "")
                        {
                            canvas.DrawString(value.Value, Parent.iwValuesFont.Font, Parent.iwValuesFont.Brush, CaptionBounds.Left + Parent.iwPadding + namesWidth + Parent.iwPadding, value.Key);
                        }
                        else
                        {
                            canvas.DrawString(value.Value, Parent.iwSmallValuesFont.Font, Parent.iwSmallValuesFont.Brush, CaptionBounds.Left + Parent.iwPadding + namesWidth + Parent.iwPadding, value.Key);
                        }
                    }
                }
            }
        }

        public bool ShowInfo
        {
            get
            {
                return false;
            }
            set
            {
                SetShowInfo(value);
            }
        }

        private void SetShowInfo(bool value)
        {
            _showInfo = value;
        }

        /// <summary>
        /// Equals the last drawn caption height. Draw and DrawCaption use it to reserve and gate
        /// the caption strip.
        /// </summary>
        public int MinHeight
        {
            get
            {
                return GetMinHeight();
            }
        }

        private int GetMinHeight()
        {
            return CaptionBounds.Height;
        }

        public int MaxWidth
        {
            // Area width minus 160 pixels. It is negative when Area is narrower than that.
            get { return Area.Width - 160; }
        }

        /// <summary>
        /// With no maximized panel, this uses Rectangle.Contains, which includes the left and top
        /// edges and excludes the right and bottom. The maximized panel tests strictly against Area
        /// horizontally and Top to Top + Height vertically, so its caption strip counts. Any other
        /// panel is hidden and returns false.
        /// </summary>
        public bool Contains(Point pt)
        {
            if (Parent.MaximizedPanel == null)
            {
                return Area.Contains(pt);
            }

            if (Parent.MaximizedPanel == this)
            {
                return pt.X > Area.Left && pt.X < Area.Right && pt.Y > Top && pt.Y < Top + Height;
            }

            return false;
        }

        public int DeltaSummary
        {
            get
            {
                return deltaBottom + deltaTop;
            }
        }

        public int DeltaBottom
        {
            get
            {
                return deltaBottom;
            }
        }

        public bool ContainsY(int y)
        {
            if (Parent.MaximizedPanel == null || IsMaximized)
            {
                // Both edges are excluded, so a y on Area.Top or Area.Bottom is not inside.
                return Area.Top < y && Area.Bottom > y;
            }

            return false;
        }

        public bool IsMaximized
        {
            get { return GetIsMaximized(); }
        }

        private bool GetIsMaximized() { return Parent.MaximizedPanel == this; }

        public bool IsMinimized
        {
            get { return GetIsMinimized(); }
        }

        private bool GetIsMinimized()
        {
            // A panel counts as minimized when it is no taller than its caption, or when another
            // panel is maximized.
            return Height <= CaptionBounds.Height || (Parent.MaximizedPanel != null && Parent.MaximizedPanel != this);
        }

        /// <summary>
        /// True only when both endpoints lie in Area, with every edge included, unlike
        /// Rectangle.Contains.
        /// </summary>
        public bool IsLineOnPanel(int x1, int y1, int x2, int y2)
        {
            bool res = false;

            res = x1 >= Area.Left && x1 <= Area.Left + Area.Width;
            res = res && x2 >= Area.Left && x2 <= Area.Left + Area.Width;

            res = res && y1 >= Area.Top && y1 <= Area.Top + Area.Height;
            res = res && y2 >= Area.Top && y2 <= Area.Top + Area.Height;


            return res;
        }

        /// <summary>
        /// Only the left and right axes are counted. Series on extra axes are ignored here and in
        /// GetTotalSeries.
        /// </summary>
        public bool IsEmpty()
        {
            return LeftAxis.SeriesList.Count == 0 && RightAxis.SeriesList.Count == 0;
        }

        public int GetTotalSeries()
        {
            return LeftAxis.SeriesList.Count + RightAxis.SeriesList.Count;
        }

        // Нумерация осей начинается с 0:
        // ось слева - с номером 0, справа - с номером 1
        // Все остальные оси - вне видимой области графика
        private int GetFreeIndex()
        {
            // Pre-increments from -1, so the first call returns 0.
            return ++_maxUsedIndex;
        }

        /// <summary>
        /// The new axis takes the next free index. isLeft decides whether DrawAxes gives it
        /// AreaLeft or AreaRight.
        /// </summary>
        public IAcValueAxis AddAxis(bool isLeft, bool visible, bool grid)
        {
            int index = GetFreeIndex();

            AcValueAxis newAxis = new AcValueAxis(this, isLeft, Font, GridPen, index)
                {
                    Visible = visible,
                    ShowGrid = grid
                };
            Axes.Add(index, newAxis);

            return newAxis;
        }

        /// <summary>
        /// An unknown index creates a hidden, gridless right-side axis under the next free index,
        /// which may differ from the index requested. Example: asking for 5 while _maxUsedIndex is
        /// 1 creates axis 2. That axis is not subscribed to primitive-drawn events.
        /// </summary>
        public IAcValueAxis GetAxis(int index)
        {
            if (index == 0)
            {
                return LeftAxis;
            }

            if (index == 1)
            {
                return RightAxis;
            }

            IAcValueAxis res;
            if (!Axes.TryGetValue(index, out res))
            {
                return AddAxis(false, false, false);
            }

            return res;
        }

        /// <summary>
        /// Draws each axis into its side's area, with a 20-pixel header band above it, and returns
        /// the sum of the positive widths reported. If an exception occurs, it is logged and the
        /// partial sum is returned.
        /// </summary>
        public int DrawAxes(IGraphics g, SortedList<int, IAcValue> last)
        {
            int res = 0;

            try
            {
                foreach (IAcValueAxis axis in Axes.Values)
                {
                    Rectangle area = axis.IsLeft ? AreaLeft : AreaRight;
                    int width = axis.Draw(g, area, last, new Rectangle(area.Left, area.Top - 20, area.Width, 20));
                    if (width > 0)
                    {
                        res += width;
                    }
                }
            }
            catch (Exception E)
            {
                LogFileManager.AddError("DrawAxes exception - ", E, "charting");
            }


            // Only the last panel draws the bottom border line.
            if (PanelIndex == Parent.ChartPanels.Count - 1)
            {
                g.DrawLine(Parent.PenDivider, Area.Left, Area.Bottom, Area.Right, Area.Bottom);
            }

            return res;
        }

        public void Draw(IGraphics canvas, Rectangle area, Rectangle areaLeft, Rectangle areaRight, Pen pen)
        {
            // If the given area is more than twice MinHeight tall, the stored areas start
            // MinHeight lower. Example: a height of 200 with MinHeight 25 gives Area.Y + 25 and a
            // height of 175. Otherwise the rectangles are stored unchanged.
            if (area.Height > 2 * MinHeight)
            {
                Area = new Rectangle(area.X, area.Y + MinHeight, area.Width, area.Height - MinHeight);
                AreaLeft = new Rectangle(areaLeft.X, areaLeft.Y + MinHeight, areaLeft.Width, areaLeft.Height - MinHeight);
                AreaRight = new Rectangle(areaRight.X, areaRight.Y + MinHeight, areaRight.Width, areaRight.Height - MinHeight);
            }
            else
            {
                Area = area;
                AreaLeft = areaLeft;
                AreaRight = areaRight;
            }
            if (FillBackground)
            {
                // The fill starts one pixel below the top edge and ends at the bottom of the area.
                canvas.FillRectangle(Brush, area.Left, area.Top + 1, area.Width, area.Height - 1);
            }

            // No separator is drawn while any panel is maximized.
            if (Parent.MaximizedPanel == null && PanelIndex < Parent.ChartPanels.Count - 1)
            {
                // Линия на стыке панелей.
                // последняя линия не рисуется тк это просто общая нижняя граница графика.
                canvas.DrawLine(pen, area.Left, area.Top + area.Height,
                    area.Left + area.Width, area.Top + area.Height);
            }
            if (Parent.HasLeftAxes)
            {
                // Линия границы слева
                canvas.DrawLine(pen, area.Left, area.Top, area.Left, area.Bottom);
		    }
            if (Parent.HasRightAxes)
            {
                // Линия границы справа
                canvas.DrawLine(pen, area.Right, area.Top, area.Right, area.Bottom);
            }

            // Each axis's point cache is cleared after the pane is laid out.
            foreach (AcValueAxis axis in Axes.Values)
            {
                axis.ClearPoints("Draw");
            }
        }

        public override string ToString()
        {
            // The displayed number is one-based, so panel 0 appears as 1.
            return "Область № " + (PanelIndex + 1);
        }

        /// <summary>
        /// Axes are written in Dictionary enumeration order, separated by ';'.
        /// SetParametersFromString reads them back in the same order.
        /// </summary>
        public string ToConfigString()
        {
            string res = "";
            foreach (AcValueAxis axis in Axes.Values)
            {
                if (res != "") res += ";";
                res += axis.ToConfigString();
            }
            return res;
        }

        /// <summary>
        /// Parts are matched to axes by position in Dictionary enumeration order, the same order
        /// ToConfigString writes. A count mismatch ignores the whole string without
        /// reporting anything.
        /// </summary>
        public void SetParametersFromString(string parameters)
        {
            // An empty string splits into one part, so it is applied only when exactly one axis
            // exists.
            string[] parts = parameters.Split(';');
            if (parts.Length == Axes.Count)
            {
                int i = 0;
                foreach (IAcValueAxis axis in Axes.Values)
                {
                    axis.SetParameresFromString(parts[i++]);
                }
            }
        }

        public PrimitiveAtMousePosition GetPrimitiveAtPosition(int x, int y)
        {
            // Searches the primitives of every axis in enumeration order and returns the first
            // non-empty hit. The ?? gives Empty when nothing matches.
            return Axes.Values.SelectMany(ax => ax.PrimitivesStorage.Values).SelectMany(l => l).Select(p => p.AtPosition(x, y)).FirstOrDefault(pap => !pap.IsEmpty) ?? PrimitiveAtMousePosition.Empty;
        }

        public void DrawPrimitives(IGraphics canvas, PrimitiveTypes primitives)
        {
            foreach (AcPrimitive primitive in Axes.Values.SelectMany(axis => axis.GetPrimitives<AcPrimitive>(primitives, true)))
            {
                primitive.Draw(canvas);
            }
        }

        public void GetPrimitives<T>(PrimitiveTypes primitives, List<IAcPrimitive> result) where T : IAcPrimitive
        {
            foreach (IAcValueAxis axis in Axes.Values)
            {
                List<IAcPrimitive> primitivesByZIndex = axis.GetPrimitives<IAcPrimitive>(primitives, false);
                // Null or empty per-axis results are skipped. Matching results are appended to the
                // caller's list in axis order.
                if (primitivesByZIndex != null && primitivesByZIndex.Count > 0)
                {
                    result.AddRange(primitivesByZIndex);
                }
            }
        }

        public void ResetAxesToDefault()
        {
            foreach (IAcValueAxis axis in Axes.Values)
            {
                // Every axis, including extra ones, returns to the AutoAll mode.
                axis.Mode = ValueAxisModes.AutoAll;
            }
        }

        public void SetPenGrid(Pen pen)
        {
            // The stored pen is used for axes created later, and PenLine is replaced on the
            // existing ones.
            GridPen = pen;
            foreach (IAcValueAxis axis in Axes.Values)
            {
                axis.PenLine = pen;
            }
        }

        public void SetAxisPen(Pen pen)
        {
            foreach (IAcValueAxis axis in Axes.Values)
            {
                axis.Pen = pen;
            }
        }

        public bool ShowGrid
        {
            get
            {
                // The getter reads only the left axis. The setter changes only the left and right
                // axes, not extra ones.
                return LeftAxis.ShowGrid;
            }
            set
            {
                LeftAxis.ShowGrid = value;
                RightAxis.ShowGrid = value;
            }
        }

        public int CountSeries(AxisAlignment alignment)
        {
            // Any alignment other than Left counts the right axis.
            return alignment == AxisAlignment.Left ? LeftAxis.SeriesList.Count : RightAxis.SeriesList.Count;
        }

        public bool HasAxes(bool left)
        {
            // Any visible axis on that side counts, including extra ones.
            return Axes.Any(ax => ax.Value.IsLeft == left && ax.Value.Visible);
        }

        public IEnumerable<IAcValueAxis> GetAxes()
        {
            return Axes.Values;
        }

        public int MaxAxisIndex
        {
            get { return _maxUsedIndex; }
        }

        private static bool AreaContains(Rectangle area, int x, int y, bool onlyX)
        {
            if (area.Contains(x, y))
            {
                return true;
            }
            // With onlyX, a point anywhere in the area's horizontal span matches, with both edges
            // included.
            return onlyX && area.Left <= x && area.Right >= x;
        }

        public IAcValueAxis GetAxisAtMousePosition(int x, int y, bool onlyX)
        {
            // The left side is checked first, so a point in both areas resolves to the left axis.
            // Only the two default axes can be returned.
            if (AreaContains(AreaLeft, x, y, onlyX) || LeftAxis.ServiceArea.Contains(x, y))
            {
                return LeftAxis;
            }

            if (AreaContains(AreaRight, x, y, onlyX) || RightAxis.ServiceArea.Contains(x, y))
            {
                return RightAxis;
            }

            return null;
        }

        public int TotalAxes
        {
            get { return Axes.Count; }
        }

        public void RecalculateChannels()
        {
            // Recalculates every channel primitive on every axis.
            foreach (AcChannel channel in Axes.Values.SelectMany(axis => axis.GetPrimitives<AcChannel>(PrimitiveTypes.Channel, true)))
            {
                channel.Recalculate();
            }
        }

        public void AppendPrimitives(PrimitiveTypes type, StringBuilder sb)
        {
            IEnumerable<IAcPrimitive> primitives = Axes.Values.SelectMany(axis => axis.GetPrimitives<IAcPrimitive>(type, true));
            // Only primitives with no Owner are written. An '@' goes before each one whenever sb
            // is not empty, including text left there by an earlier call.
            foreach (IAcPrimitive primitive in primitives.Where(p => p.Owner == null))
            {
                if (sb.Length != 0)
                {
                    sb.Append('@');
                }
                sb.Append(primitive.ToConfigString(false));
            }
        }

        public void ExtendAxisWithTrends()
        {
            foreach (IAcValueAxis axis in Axes.Values)
            {
                // For each trend line marked RayRight, the computed value is added as a point on
                // its axis. Lines whose calculation fails or gives NaN are skipped.
                foreach (AcTrendLine line in axis.GetPrimitives<AcTrendLine>(PrimitiveTypes.TrendLine, true).Where(l => l.RayRight))
                {
                    Point[] points;
                    AcPoint[] acPoints;
                    LineEquasion eq;
                    int left, right;
                    double value;
                    if (line.CalculateLine(out points, out acPoints, out eq, out left, out right, line.Extrapolation, out value) && !double.IsNaN(value))
                    {
                        axis.AddPoint(value, false, null, 1.0);
                    }
                }
            }
        }
    }
}
