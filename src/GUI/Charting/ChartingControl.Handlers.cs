/*
 * Handles the chart engine's events, mouse input, caption buttons, hotkeys, and the live feeds of
 * bars, orders and positions for the chart window. It also holds the pieces that its loading,
 * zoom, timeframe and indicator code is built from. Feed callbacks can arrive on other threads, so
 * each one checks for a live handle and re-posts itself with BeginInvoke before touching the
 * engine. Orders and positions flow into ActiveOrders and ActivePosition, which the trading draw
 * callback paints and the mouse pre-handlers hit-test and drag through ObjectToDrag. History
 * requests store their zoom in zoomRequests so that ApplyHistory can redo it, and indicators are
 * built by reflection over a fixed set of indicator classes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ChartEngines;
using ChartEngines.Interfaces;
using Core;
using Core.Enums.MetricaEnums;
using Core.Model.TorlafenMetrica;
using DevExpress.XtraBars;
using GUI.Controls;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using TA;

namespace GUI.Charting
{
    /// <summary>
    /// The chart window's handlers of its engine, form, strips and order module (the constructor
    /// wires them), and the building blocks its loading, zoom, timeframe and indicator code call.
    /// </summary>
    public partial class ChartingControl
    {
        #region engine and form handlers

        protected CustomBarAndDockingController customBarAndDockingController = new CustomBarAndDockingController();
        /// <summary>
        /// Starts as NaN until the engine sets a value through SetHorizontalCursorValue.
        /// </summary>
        private double horizontalCursorValue = double.NaN;
        private readonly Pen horizontalCursorPen = new Pen(Color.Gray) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dot };

        /// <summary>
        /// A fixed list of the series display styles, in the order they are listed.
        /// </summary>
        private static readonly ToolBarAction[] _DrawAsActions =
        {
            ToolBarAction.DrawAsCandle, ToolBarAction.DrawAsBar, ToolBarAction.DrawAsHLC, ToolBarAction.DrawAsLine, ToolBarAction.DrawAsLineOpen,
            ToolBarAction.DrawAsLineHigh, ToolBarAction.DrawAsLineLow, ToolBarAction.DrawAsLineClose, ToolBarAction.DrawAsCluster
        };
        private static readonly ToolBarAction[] _CursorActions =
        {
            ToolBarAction.CursorDefault, ToolBarAction.CursorTarget, ToolBarAction.CursorTargetWithInfo
        };
        /// <summary>The timeframes of the timeframe menu: minutes, hours, days.</summary>
        private static readonly ToolBarAction[] _PeriodActions = Enum.GetValues(typeof(ToolBarAction)).Cast<ToolBarAction>().Distinct().Where(a =>
            new[] { AdSubMenus.asmMinutes, AdSubMenus.asmHours, AdSubMenus.asmDays }.Contains(GUIObjectPropertiesControl.GetDescriptionAttribute<ToolbarActionAttribute>(a)?.SubMenu ?? AdSubMenus.asmUnused)).ToArray();
        /// <summary>The tools of the drawing panel: the drawing group.</summary>
        private static readonly ToolBarAction[] _DrawingActions = Enum.GetValues(typeof(ToolBarAction)).Cast<ToolBarAction>().Distinct().Where(a =>
            GUIObjectPropertiesControl.GetDescriptionAttribute<ToolbarActionAttribute>(a)?.SubMenu == AdSubMenus.asmDrawing).ToArray();

        private Dictionary<Type, string> CreateLoadedPrimitives()
        {
            // The primitive classes the chart saves and loads, each with its saved primitives
            // (none yet: a layout fills them in, BuildAllPrimitives draws them).
            return new[]
            {
                typeof(AcHorizontalLine), typeof(AcVerticalLine), typeof(AcText), typeof(AcSymbol), typeof(AcSuperLabel),
                typeof(AcAndrewsPitchfork), typeof(AcTrendSimple), typeof(AcTrendRay), typeof(AcTrendRange),
                typeof(AcFibonacciLevels), typeof(AcFibonacciFan), typeof(AcShapeRectangle), typeof(AcShapeEllipse),
                typeof(AcChannelEqual), typeof(AcChannelLinearRegression)
            }.ToDictionary(t => t, t => "");
        }

        /// <summary>
        /// A change to any part of the info window's look only needs a repaint.
        /// </summary>
        private void ChartInformator_BackColorChanged(object sender, EventArgs e) { ChartInvalidate(); }
        private void ChartInformator_BorderChanged(object sender, EventArgs e) { ChartInvalidate(); }
        private void ChartInformator_ValuesFontChanged(object sender, EventArgs e) { ChartInvalidate(); }
        private void ChartInformator_NamesFontChanged(object sender, EventArgs e) { ChartInvalidate(); }

        private DateTime GetMaxDateTimeAvailable()
        {
            // Returns LastDate when it lies in the future, otherwise the current time, so the
            // result is never earlier than now.
            return LastDate > DateTime.Now ? LastDate : DateTime.Now;
        }

        private void PrepareToDrawInfoCursor(Point value, out bool cancel)
        {
            // No info cursor while an order label is dragged or the window is hidden.
            cancel = ObjectToDrag != null || !VisibleEx;
            // The position is stored even when drawing is cancelled, so the next allowed draw
            // starts from the current point.
            LastInfoWindowPosition = value;
        }

        private void _chartEngine_MouseEnter(object sender, EventArgs e)
        {
            // Focus is taken only when the hosting form already holds focus, so merely hovering
            // does not pull focus into an unfocused form.
            if (ParentForm != null && ParentForm.ContainsFocus)
                _chartEngine.Focus();
        }

        private void control_MouseLeave(object sender, EventArgs e)
        {
            _chartEngine.Cursor = Cursors.Default;
            ChartInvalidate(false);
        }

        private void control_MouseMove(object sender, MouseEventArgs e)
        {
            LastInfoWindowPosition = e.Location;
        }

        private IElementOfChart MouseOnTradingObject(int x, int y)
        {
            return null;
        }

        private void OrderModule_MouseMove(object sender, MouseEventArgs e)
        {
            _chartEngine.Cursor = Cursors.Default;
        }

        private void MouseMoved(MouseEventArgs e)
        {
            LastInfoWindowPosition = e.Location;
        }

        /// <summary>
        /// Hover menus close as soon as the pointer leaves them.
        /// </summary>
        private void Strip_MouseLeave(object sender, EventArgs e)
        {
            (sender as ToolStripDropDown)?.Close();
        }

        private void PrepareMenuItems(AdContextMenuStrip strip, ToolBarAction[] actions, MouseEventHandler click)
        {
            foreach (var action in actions)
            {
                var attribute = GUIObjectPropertiesControl.GetDescriptionAttribute<ToolbarActionAttribute>(action);
                // The image is looked up in the project resources under the attribute's image
                // name. A missing attribute, name or resource leaves the item without an image,
                // and the last AddItem argument is then false.
                var image = attribute == null || attribute.ButtonImageName == null ? null : ProjectResources.ResourceManager.GetObject(attribute.ButtonImageName) as Image;
                // Without the attribute, the enum member name becomes the caption. The tag carries
                // the action so that the click handlers can read it back from ToolStripItem.Tag.
                strip.AddItem(click, attribute == null ? action.ToString() : attribute.FullName, image,
                    new ToolBarActionAndData(action, null, AdSubMenus.asmUnused), image != null);
            }
        }

        private void item_ImageStripClick(object sender, MouseEventArgs e)
        {
            // A display style or a cursor mode, done as its toolbar button does.
            var action = (sender as ToolStripItem)?.Tag as ToolBarActionAndData;
            if (action != null)
                ToolBarItemChecked(action, true, true);
        }

        private void item_IndicatorClick(object sender, MouseEventArgs e)
        {
            // The indicator is added to the first master, as its toolbar button does.
            var action = (sender as ToolStripItem)?.Tag as ToolBarActionAndData;
            if (action != null)
                ToolBarItemChecked(action, true, true);
        }

        private void item_PrimitiveClick(object sender, MouseEventArgs e)
        {
            var action = (sender as ToolStripItem)?.Tag as ToolBarActionAndData;
            // A primitive item starts drawing that primitive instead of toggling a toolbar state.
            if (action != null)
                DoSomeDrawing(action.Action);
        }

        private void popupMenuBase_Popup(object sender, EventArgs e)
        {
            // Opening the context menu clears the engine's current selection.
            _chartEngine.SelectedObject = null;
        }

        /// <summary>
        /// The chart's picture (Копировать в буфер, Экспорт, Печатать): the engine, a child of the
        /// window, paints the chart.
        /// </summary>
        protected override Bitmap Picture()
        {
            // Math.Max keeps the bitmap at least 1×1, because the Bitmap constructor throws on a
            // zero width or height when the engine is collapsed.
            var bitmap = new Bitmap(Math.Max(1, _chartEngine.Width), Math.Max(1, _chartEngine.Height));
            _chartEngine.DrawToBitmap(bitmap, new Rectangle(Point.Empty, bitmap.Size));
            return bitmap;
        }

        private void printDocument_PrintPage(object sender, PrintPageEventArgs e)
        {
            // The picture is stretched into the page margins without keeping its aspect ratio, and
            // is disposed after drawing. Only one page is ever printed.
            using (var bitmap = Picture())
                e.Graphics.DrawImage(bitmap, e.MarginBounds);
            e.HasMorePages = false;
        }

        private void ChartEngineOnChartBackColorChanged(Color color)
        {
            // Setting this also raises BackColorChanged on the informator, which repaints the
            // chart.
            ChartInformator.Background = color;
            Changed = true;
        }

        private void ChartEngine_OnChartFontChanged(IAcFont font)
        {
            // A null font or inner Font leaves TextFont as it is, but the chart is still marked
            // changed.
            if (font != null && font.Font != null)
                TextFont = font.Font;
            Changed = true;
        }

        private void ChartEngine_OnSetMouseMode(MouseModes toChange, ref MouseModes toSet, object additional)
        {
            // Accepts whatever mouse mode the engine proposes, unchanged.
            toSet = toChange;
        }

        private void _chartEngine_OnMouseModeChanged(MouseModes mode)
        {
            BaseForm?.RedrawButtonsPublic();
        }

        private void ChartEngine_OnSetShowInfo(bool toChange, ref bool toSet)
        {
            // Accepts the engine's proposed show-info state, unchanged.
            toSet = toChange;
        }

        private void ChartEngine_PreMouseDown(TorlafenChart chart, MouseEventArgs e, out bool cancel)
        {
            // Any press makes this chart the active one before the buttons and labels are checked.
            Active = true;
            // A press on a navigation or zoom button is the button's (back and forward act on the press).
            AdImageButton button = null;
            // When a navigation or zoom button lies under a left press, its action runs at once
            // with the last argument false, and the engine ignores the press. Otherwise, when
            // trading objects are shown and no drag is under way, PressOnTradingObject may consume
            // the press.
            cancel = e.Button == MouseButtons.Left && MouseOnAnyToolbar(out button);
            if (cancel)
                ToolBarItemChecked(button.Action, true, false);
            else if (e.Button == MouseButtons.Left && ObjectToDrag == null && _chartEngine.ShowTradingObjects != ShowTradingModes.No)
                cancel = PressOnTradingObject(e.Location);
        }

        /// <summary>
        /// A press on a trading label: an order's × cancels it, a movable order's label starts its
        /// drag, the position's × closes it.
        /// </summary>
        private bool PressOnTradingObject(Point pt)
        {
            bool done;
            // Takes the first order in ActiveOrders whose delete box holds the point, or whose
            // drag area does if the order is movable. The drag area of a non-movable order never
            // matches, and list order decides between overlapping labels.
            var order = ActiveOrders.Values.FirstOrDefault(o => o.DelArea.Contains(pt) || (o.DragArea.Contains(pt) && o.Movable));
            // The delete box is tested before the drag area, so a press inside both cancels the
            // order. The position's × is checked only when no order matched.
            if (order != null && order.DelArea.Contains(pt))
                OrderDropped?.Invoke(order.Order, out done);
            else if (order != null)
                ObjectToDrag = new ChartTradingDragObject(this, order, pt);
            else if (ActivePosition != null && ActivePosition.DelArea.Contains(pt))
                PositionClosed?.Invoke(ActivePosition.ClientPosition, ActivePosition.IdFI, DataStorageShared.GetLotSize(ActivePosition.IdFI), out done);
            else
                return false;
            // True tells the engine that the press was used here.
            return true;
        }

        private void ChartEngine_PreMouseUp(TorlafenChart chart, MouseEventArgs e, out bool cancel)
        {
            // A dragged order label is dropped: at another price its move is confirmed (the drag
            // stays until the confirmation ends), at its own price the drag is over; the engine
            // itself has nothing to do.
            cancel = ObjectToDrag != null;
            var drag = ObjectToDrag;
            var order = drag?.Object as ChartTradingOrder;
            bool moved;
            // The drag ends when there is no new price (ShadowPrice null or equal to Price), or
            // when OrderMoved has no handler or returns anything but true. Only a true result
            // keeps ObjectToDrag for confirmation. For example, dropping a 100.0 order at 101.5
            // with a handler returning true keeps the drag, while dropping it back at 100.0 clears
            // it.
            if (order != null && drag.MovementEnabled && (order.ShadowPrice == null || order.ShadowPrice == order.Price
                || OrderMoved?.Invoke(drag, order.IdFI, order, order.ShadowPrice.Value, out moved) != true))
            {
                order.ShadowPrice = null;
                ObjectToDrag = null;
                chart.Invalidate();
            }
            AdImageButton button;
            // Toolbar releases are handled only when no drag was in progress. Here the last
            // argument is true, unlike on the press.
            if (!cancel && e.Button == MouseButtons.Left && MouseOnAnyToolbar(out button))
            {
                cancel = true;
                ToolBarItemChecked(button.Action, true, true);
            }
        }

        private void ChartEngine_PreMouseDoubleClick(TorlafenChart chart, MouseEventArgs e, out bool cancel)
        {
            cancel = false;
        }

        private void ChartEngine_PreMouseMove(TorlafenChart chart, MouseEventArgs e, out bool cancel)
        {
            // While a drag is active, each move goes to the dragged object's MovePrice and the
            // engine's own move handling is skipped. The repaint happens even when movement is
            // disabled.
            cancel = ObjectToDrag != null;
            if (cancel && ObjectToDrag.MovementEnabled)
                ObjectToDrag.Object.MovePrice(e.Location);
            if (cancel)
                chart.Invalidate();
        }

        private void ProcessMouseMove(MouseEventArgs e)
        {
            LastInfoWindowPosition = e.Location;
        }

        private void OnTimeBoundClicked(HorizontalAlignment alignment)
        {
            // A click on the right end of the time axis returns to the last bar, and a click on
            // the left end scrolls back. Any other alignment does nothing.
            if (alignment == HorizontalAlignment.Right)
                ScrollToLast();
            else if (alignment == HorizontalAlignment.Left)
                ScrollChart(-1, 403);
        }

        /// <summary>The labels of the chart's active orders and of its position, in the trading colours.</summary>
        private void ChartEngine_OnDrawingTrading(IGraphics canvas, Rectangle area, int tenthY)
        {
            // Orders are always listed, but the position is added only when the Position flag of
            // ShowTradingObjects is set.
            var labels = ActiveOrders.Values.Cast<ChartTradingObject>().ToList();
            if (ActivePosition != null && (_chartEngine.ShowTradingObjects & ShowTradingModes.Position) != 0)
                labels.Add(ActivePosition);
            var font = MainChartFont;
            if (labels.Count == 0 || font == null || font.Font == null)
                return;
            // All labels share the width of the widest text so that their boxes line up. For
            // example, texts measuring 41.2 and 57.6 pixels give every label a width of 58.
            int textWidth = (int)Math.Ceiling(labels.Max(o => canvas.MeasureString(o.Text ?? "", font.Font).Width));
            // The brushes and pen are made for each draw and disposed at its end. The text-colour
            // pen also serves as the line pen and both trailing pens.
            using (var buy = new SolidBrush(TradingAreaColors.BuyColor))
            using (var sell = new SolidBrush(TradingAreaColors.SellColor))
            using (var back = new SolidBrush(TradingAreaColors.BackColor))
            using (var text = new SolidBrush(TextFontColor))
            using (var line = new Pen(TextFontColor))
            {
                foreach (var label in labels)
                    label.Draw(canvas, area, buy, sell, back, line, text, font, textWidth, line, line);
            }
        }

        private Color GetColorByIndex(int index)
        {
            // Indicator colours cycle through the table: with five colours, index 7 takes the
            // third one (7 % 5 = 2). An empty table or a negative index falls back to LineColor.
            return IndicatorColorsTable.Count == 0 || index < 0 ? LineColor : IndicatorColorsTable[index % IndicatorColorsTable.Count];
        }

        private Color GetColorByType(Type type)
        {
            PrimitiveColors colors;
            if (type != null && PrimitiveColorsTable.TryGetValue(type.Name, out colors))
                return colors.Line;
            // A type without its own colours gets the text colour, or black when the text colour
            // is unset.
            return TextFontColor.IsEmpty ? Color.Black : TextFontColor;
        }

        private int GetIndexOfColor(Color color)
        {
            // Colours are compared by ARGB value, so a named colour matches an unnamed one with
            // the same value. The result is -1 when the colour is absent.
            return IndicatorColorsTable.FindIndex(c => c.ToArgb() == color.ToArgb());
        }

        private bool ChartEngine_AddPrefixToPanelCaption(int index, out string text, out Brush brush, out Font font)
        {
            // The first panel's caption starts with the instrument of the chart.
            var master = index == 0 ? GetMaster() : null;
            text = master?.Symbol;
            brush = text == null ? null : new SolidBrush(TextFontColor);
            font = text == null ? null : TextFont;
            return text != null;
        }

        private void ChartEngine_AfterDrawChart(IChartEngine chart)
        {
            // Records the time of the last finished draw.
            Updated = DateTime.Now;
            // The navigation and zoom buttons lie over the drawn chart.
            if (TopPanels != null && _chartEngine.IsHandleCreated)
                using (var g = _chartEngine.CreateGraphics())
                    foreach (var panel in TopPanels)
                        panel.Draw(g);
        }

        /// <summary>
        /// Live bars: a trade changed candles of an instrument the chart shows; its last candles
        /// at the chart's period are read again (the last one updated, a new one added).
        /// </summary>
        private void Aggregator_OnDataAggregated(IList<PointWithPeriod> changed)
        {
            // Calls that arrive after disposal or before the handle exists are dropped, since
            // BeginInvoke needs a handle.
            if (IsDisposed || !IsHandleCreated)
                return;
            if (InvokeRequired)
            {
                // Re-posts the same call to the UI thread and returns, so the code below always
                // runs on the UI thread.
                BeginInvoke(new Action(() => Aggregator_OnDataAggregated(changed)));
                return;
            }
            // Only masters whose instrument id (as text) and data kind match a changed point are
            // refreshed. ToList fixes that set before any points are added.
            foreach (var master in GetMasters().Where(m => changed.Any(p => p.Id == m.IdFI.ToString() && p.PointType == (DataPointsEnum)(sbyte)m.dataKind)).ToList())
            {
                // The count grows with visibleOffset, so the read reaches back past the bars
                // hidden beyond the right edge.
                var points = Aggregator.GetNLastPoints(this, master.IdFI, Period, (DataPointsEnum)(sbyte)master.dataKind, visibleOffset + 2, DaysCount, null, Aggregator.Round2Day);
                if (points == null)
                    continue;
                // Scrolled back, the chart keeps its bars: a new one only lies further beyond its right edge (В конец shows it).
                if (visibleOffset > 0)
                {
                    // Here visibleOffset is recounted as the number of fetched points newer than
                    // the engine's last point; one new candle after the last drawn one gives 1.
                    // The chart's bars are left untouched.
                    visibleOffset = points.Count(p => DataPoint.SecondsFromDateTime(p.DateTime) > _chartEngine.GetLastPointTime());
                    continue;
                }
                foreach (var point in points)
                    AddDataPoint(master, point, _chartEngine.PointsCount > 0 && DataPoint.SecondsFromDateTime(point.DateTime) <= _chartEngine.GetLastPointTime());
                // Indicators are recalculated once per master, after all of its points are in.
                RecalculateIndicatorsForSeries(master, false);
                ChartInvalidate();
            }
        }

        /// <summary>
        /// The chart's orders: an active order of an instrument the chart shows is labelled on it
        /// (and cancelled by Снять заявки); a done one leaves.
        /// </summary>
        private void OrdersManager_OrderUpdatedByIdFI(int idFI, string codeSubAccount, OrderEntityEx order)
        {
            if (IsDisposed || !IsHandleCreated)
                return;
            if (InvokeRequired)
            {
                BeginInvoke(new Action(() => OrdersManager_OrderUpdatedByIdFI(idFI, codeSubAccount, order)));
                return;
            }
            var master = GetMasters().FirstOrDefault(m => m.IdFI == idFI);
            // Any label with the same document number is removed first, so an update replaces the
            // old label instead of adding a second one.
            var shown = ActiveOrders.Values.FirstOrDefault(o => o.Order.NumEDocument == order.NumEDocument);
            if (shown != null)
                ActiveOrders.Remove(shown);
            // Only an active order for an instrument the chart shows gets a label. Inactive orders
            // and orders for other instruments end with none.
            if (master != null && order.IsActive())
                ActiveOrders.Add(new ChartTradingOrder(idFI, order, _chartEngine.Series[master.SystemId], order.Price, false, _chartEngine.DeltaLabels, codeSubAccount));
            ChartInvalidate();
        }

        /// <summary>
        /// The order panel's position: the chart's instrument's position (in lots) in the panel's
        /// sub-account, or the position's own when none is chosen; Закрыть позицию and Перевернуть
        /// send against it.
        /// </summary>
        private void PositionManager_PositionChanged(ClientTradePosition position)
        {
            if (IsDisposed || !IsHandleCreated)
                return;
            if (InvokeRequired)
            {
                BeginInvoke(new Action(() => PositionManager_PositionChanged(position)));
                return;
            }
            // Positions in other instruments are ignored, and so are other sub-accounts once
            // ActiveSubAccount is set. An empty ActiveSubAccount accepts any sub-account and
            // adopts the position's.
            if (position.IdObject != DataStorageShared.GetIdObject(GetIdFI()) || (ActiveSubAccount != string.Empty && ActiveSubAccount != position.CodeSubAccount))
                return;
            OrderModule.SelectedSubAccount = BaseForm.SelectedAccountOrigin = position.CodeSubAccount;
            // The panel shows the position in lots: TorgPos divided by the instrument's lot size.
            OrderModule.Position = position.TorgPos / DataStorageShared.GetLotSize(GetIdFI());
            var master = GetMaster();
            // Without a master, no position label is drawn.
            ActivePosition = master == null ? null : ChartTradingPosition.BuildPosition(GetIdFI(), position, _chartEngine.Series[master.SystemId], _chartEngine);
            ChartInvalidate();
        }

        private void ChartEngine_OneOfColorsChanged(object sender, TorlafenColorsCategory category, Color oldColor, Color newColor)
        {
            Changed = true;
        }

        private void ChartEngine_OnColorsChanged(object sender, Color[] newColors)
        {
            // The engine's new palette replaces the table that GetColorByIndex cycles through.
            IndicatorColorsTable = newColors.ToList();
            Changed = true;
        }

        private void _chartEngine_OnSystemButtonDown(IChartEngine chart, IAcPanel panel)
        {
            Changed = true;
        }

        private void _chartEngine_PrimitiveWasDrawn(IAcPrimitive primitive)
        {
            Changed = true;
            TrackChartDrawingEvent(primitive.GetType().Name);
            BaseForm?.RedrawButtonsPublic();
        }

        private int _chartEngine_PanelHeightCalculation(IAcPanel panel)
        {
            // Returns -1 when no proportions apply or when the panel's index has no computed
            // height.
            var heights = CalcPanelsHeights();
            int height;
            return heights != null && heights.TryGetValue(panel.PanelIndex, out height) ? height : -1;
        }

        private SortedList<int, int> CalcPanelsHeights()
        {
            // The panels share the chart's height in the kept proportions (panelsDivision).
            if (panelsDivision.Count == 0 || panelsDivision.Count != _chartEngine.ChartPanels.Count)
                return null;
            var result = new SortedList<int, int>();
            double total = panelsDivision.Sum();
            int i = 0;
            foreach (var key in _chartEngine.ChartPanels.Keys)
                result[key] = (int)(_chartEngine.Height * panelsDivision[i++] / (total > 0 ? total : 1));
            return result;
        }

        private int CalculateMaxLengthCaption(IAcPanel panel)
        {
            // The room kept for the caption prefix is the width of the master's symbol in
            // TextFont, or 0 without a master.
            return TextRenderer.MeasureText(GetMaster()?.Symbol ?? "", TextFont).Width;
        }

        private void ChartEngine_MouseUp(object sender, MouseEventArgs e)
        {
            // The hosting form shows the menu (built on first use).
            if (e.Button == MouseButtons.Right)
                OnShowPopup(_chartEngine.PointToScreen(e.Location));
        }

        private void ChartEngine_MouseWheel(object sender, MouseEventArgs e)
        {
            // Each wheel step scrolls by the fraction of one visible point. With 200 visible
            // points, wheel up passes -1/200 and wheel down +1/200, and Math.Max prevents dividing
            // by zero.
            if (e.Delta == 0)
                return;
            ScrollChart(e.Delta > 0 ? -1.0 / Math.Max(1, _chartEngine.CountOfVisiblePoints) : 1.0 / Math.Max(1, _chartEngine.CountOfVisiblePoints), 601, false);
        }

        private void parent_OnDrawOnButton(ADCaptionButton button, Graphics canvas, out bool draw)
        {
            draw = true;
        }

        private void parent_VisibleExChanged(object sender, EventArgs e)
        {
            // Without a hosting form, the chart counts as visible.
            VisibleEx = BaseForm == null || BaseForm.Visible;
        }

        /// <summary>
        /// A caption button: the instrument picker, the timeframe, indicator and drawing menus and
        /// the object list under the button, the order panel; the others as their toolbar action.
        /// </summary>
        private void parent_FormCaptionButtonPressed(ADCaptionButton button)
        {
            // Buttons without an action do nothing.
            if (button?.Action == null)
                return;
            // Menus open at the button's bottom-left corner, in screen coordinates.
            var under = BaseForm.PointToScreen(new Point(button.ButtonRectangle.Left, button.ButtonRectangle.Bottom));
            switch (button.Action.Action)
            {
                case ToolBarAction.SymbolForChart:
                case ToolBarAction.SymbolObjectForChart:
                case ToolBarAction.SymbolMarketForChart:
                    // Only a picked instrument with a positive id changes the window's instrument,
                    // so cancelling leaves it unchanged.
                    var picked = InstrumentsControl.SelectSingleSymbol(BaseForm, BaseForm.Filter);
                    if (picked != null && picked.SecurityID > 0)
                    {
                        BaseForm.Filter = picked;
                        BaseForm.InstrumentSelected(picked.SecurityID, BaseForm);
                    }
                    break;
                case ToolBarAction.ChartMenuTimeframes:
                    PeriodsStrip.Show(under);
                    break;
                case ToolBarAction.Indicators:
                    // The user's script indicators follow the standard ones, as the library has them now.
                    foreach (var item in StandardIndicatorsStrip.Items.Cast<ToolStripItem>().Where(i => (i.Tag as ToolBarActionAndData)?.Action == ToolBarAction.IndFromUserScript).ToList())
                        StandardIndicatorsStrip.Items.Remove(item);
                    // Old script items are removed first so that reopening the menu never lists a
                    // script twice. Each new item carries its script in the tag data.
                    foreach (var script in ScriptLibrary.GetIndicatorsList())
                        StandardIndicatorsStrip.AddItem(item_IndicatorClick, script.Name, null, new ToolBarActionAndData(ToolBarAction.IndFromUserScript, script, AdSubMenus.asmUnused), false);
                    StandardIndicatorsStrip.Show(under);
                    break;
                case ToolBarAction.Drawing:
                    StandardPrimitivesStrip.Show(under);
                    break;
                case ToolBarAction.ListOfObjects:
                    (objectsList ?? (objectsList = new ObjectPropertiesPopup())).ShowPopup(this, under);
                    break;
                case ToolBarAction.EnableTrade:
                    TradingStateChanged();
                    break;
                // Back and forward pass false as the last argument, as a press on them inside the
                // chart does. All other actions pass true.
                case ToolBarAction.NavigationBack:
                case ToolBarAction.NavigationForward:
                    ToolBarItemChecked(button.Action, button.Checked, false);
                    break;
                default:
                    ToolBarItemChecked(button.Action, button.Checked, true);
                    break;
            }
        }

        private void parent_OnButtonChecked(ADCaptionButton button, bool from, bool to)
        {
            ChartInvalidate();
        }

        private void parent_OnSelectedChanged(ToolBarActionAndData action, object newValue)
        {
            // A timeframe picked in the caption's drop-down (its value is the period code).
            if (newValue is int)
                ChangeTimeframe((int)newValue, true, true);
        }

        private void parent_OnFormCaptionSystemButton(ADCaptionButtonSystem button)
        {
            ChartInvalidate();
        }

        private void TradingPriceConfirmed() { ChartInvalidate(); }
        private void AllowOrdersChanged() { ChartInvalidate(); }
        private void AllowTradesChanged() { ChartInvalidate(); }
        private void AllowPositionChanged() { ChartInvalidate(); }
        private void AllowIdeaChanged() { ChartInvalidate(); }
        private void TradingStateChanged()
        {
            // Trading on, the order panel is shown and the chart's orders and position are drawn in its trading area.
            _chartEngine.ShowTradingObjects = _chartEngine.ShowTradingObjects == ShowTradingModes.No ? ShowTradingModes.Orders | ShowTradingModes.Position : ShowTradingModes.No;
            OrderModule.Visible = _chartEngine.ShowTradingObjects != ShowTradingModes.No;
            // TakeWorkingOrders returns at once when trading has just been switched off.
            TakeWorkingOrders();
            ChartInvalidate();
        }

        /// <summary>
        /// Trading on, the working orders of the chart's instruments and its position are taken at
        /// once; later ones come as they change.
        /// </summary>
        private void TakeWorkingOrders()
        {
            if (_chartEngine.ShowTradingObjects == ShowTradingModes.No)
                return;
            List<OrderEntityEx> working;
            // The active orders are copied under the collection's lock and handled after it is
            // released, so the per-order handler never runs while holding that lock.
            lock (OrdersManager.Instance.AllOrders.Locker)
                working = OrdersManager.Instance.AllOrders.Values.Where(o => o.IsActive()).ToList();
            foreach (var order in working)
                OrdersManager_OrderUpdatedByIdFI(OrdersManager.GetIdFI(order), DataStorageShared.SubAccountRazdels.Primary[order.IdRazdel]?.CodeSubAccount, order);
            List<ClientTradePosition> positions;
            lock (Core.Managers.PositionManager.Instance.Positions.Locker)
                positions = Core.Managers.PositionManager.Instance.Positions.Values.ToList();
            foreach (var position in positions)
                PositionManager_PositionChanged(position);
        }
        /// <summary>
        /// The chart's hotkeys: В конец графика, the Торговля button, the next cursor kind, the list
        /// of indicators to add under the mouse.
        /// </summary>
        public override void OnHotkey(GUI.Services.HotkeyAction hotkeyAction)
        {
            switch (hotkeyAction)
            {
                case GUI.Services.HotkeyAction.ScrollToEnd:
                    ScrollToLast();
                    break;
                case GUI.Services.HotkeyAction.ShowHideTradeArea:
                    TradingStateChanged();
                    // Keeps the caption button's checked state in step with the new trading mode.
                    BaseForm?.SetButtonChecked(ToolBarAction.EnableTrade, _chartEngine.ShowTradingObjects != ShowTradingModes.No);
                    break;
                case GUI.Services.HotkeyAction.ChangeChartMode:
                    // Cycles through three cursor types: 0→1→2→0.
                    CursorType = (ChartCursorType)(((int)CursorType + 1) % 3);
                    break;
                case GUI.Services.HotkeyAction.AddIndicator:
                    AddNewIndicator(Cursor.Position);
                    break;
                default:
                    base.OnHotkey(hotkeyAction);
                    break;
            }
        }

        private void PriceChanged() { ChartInvalidate(); }
        private void SellStateChanged() { ChartInvalidate(); }
        private void SlippageChanged() { ChartInvalidate(); }
        private void StopPriceChanged() { ChartInvalidate(); }
        private void SetSelectedOrderTypeChanged() { ChartInvalidate(); }

        /// <summary>Cancels the chart's active orders.</summary>
        private void DoCancel()
        {
            // Works on a copy of the labels, so ActiveOrders may change during the loop.
            foreach (var order in ActiveOrders.Values.Cast<ChartTradingOrder>().ToList())
                OrderSendManager.CancelOrder(order.Order.NumEDocument, true, "ChartingControl.DoCancel");
        }

        /// <summary>Opens the order ticket for the chart's instrument.</summary>
        private void DoSend()
        {
            BaseForm.BuildForm(FormType.NewOrder, new Filter(GetIdFI()))?.Show();
        }

        private void DoClose() { SendPositionOrder(1); }
        private void DoReverse() { SendPositionOrder(2); }

        /// <summary>Cancels the orders and closes the position.</summary>
        private void DoKill()
        {
            DoCancel();
            DoClose();
        }

        /// <summary>A market order against the chart's position, times the given factor (close 1, reverse 2).</summary>
        private void SendPositionOrder(int factor)
        {
            // Nothing is sent for a flat position.
            if (OrderModule.Position == 0)
                return;
            // The order goes against the position. For example, a long position of 5 lots sends a
            // sell of 5 to close it, or 10 to reverse it.
            var direction = OrderModule.Position > 0 ? OrderDirection.Sell : OrderDirection.Buy;
            var order = OrderSendManager.TryCreateOrder(OrderType.Market, direction, GetIdFI(), ActiveSubAccountOrigin,
                (long)Math.Abs(OrderModule.Position) * factor, null, true, LifeTime.Day);
            if (order != null)
                OrderSendManager.SendOrder(order, true, OrderSendFrom.OrderCreateGraphPositionsClose);
        }

        private void ChartEngine_OnPanelResized(IChartEngine sender, bool IsLoading)
        {
            // Resizes that happen while loading do not mark the layout as changed.
            if (!IsLoading)
                Changed = true;
        }

        private void ChartEngine_OnDrawingChart(IGraphics Canvas, IChartEngine Chart, out int Points)
        {
            Points = _chartEngine.PointsCount;
        }

        private void ChartEngine_OnAggregateRemoving(IAcAggregatedSeries aggregate, out bool done)
        {
            var indicator = aggregate as ComplexIndicator;
            // Only a ComplexIndicator held in AllIndicators is removed, and it is then also
            // removed from every master's list. done reports whether it was found.
            done = indicator != null && AllIndicators.Remove(indicator);
            if (done)
                foreach (var list in ListOfIndicators.Values)
                    list.Remove(indicator);
        }

        private void ChartEngine_OnSomePropertyRemoving(object property)
        {
            Changed = true;
        }

        private void ChartingControl_Resize(object sender, EventArgs e)
        {
            ChartInvalidate(false);
        }

        /// <summary>Opens the chart's settings on the element clicked.</summary>
        public bool CallEditSettigs(object element, Point location)
        {
            // Each call opens a new settings window at the given point for the given element, and
            // it always returns true.
            var preferences = new ChartFormPreferences();
            preferences.Show(this, location, element);
            return true;
        }

        private bool CheckIfOnline(out Bitmap image)
        {
            image = null;
            return IsOnline;
        }

        private bool CheckIfNeedPadding(IAcPanel panel, out int left)
        {
            left = 0;
            return false;
        }

        private List<AcPoint> GetPointsList(IAcValueAxis axis, IAcSeries series, object flag, long from, long to)
        {
            return null;
        }

        private void DataStorageShared_OnTableLoadedDelayed(EntityType type)
        {
            // The caption refresh is marshalled to the UI thread when a table finishes loading on
            // another thread.
            if (InvokeRequired)
                BeginInvoke(new Action(UpdateFormCaption));
            else
                UpdateFormCaption();
        }

        private void CorrectRightBorder(ref int value)
        {
            // The order module docks on the right of the chart, so the plot keeps its own width.
        }

        private void _chartEngine_OnPrimitiveAdded(IChartEngine Chart, IAcPrimitive primitive) { Changed = true; }
        private void _chartEngine_OnPrimitiveRemoving(IChartEngine Chart, IAcPrimitive primitive) { }
        private void _chartEngine_OnPrimitiveRemoved(IChartEngine Chart, IAcPrimitive primitive) { Changed = true; }

        private bool SetHorizontalCursorValue(double value)
        {
            horizontalCursorValue = value;
            // Always accepts the value.
            return true;
        }

        private double GetHorizontalCursorValue()
        {
            return horizontalCursorValue;
        }

        private Pen GetHorizontalCursorPen()
        {
            return horizontalCursorPen;
        }

        private void customBarAndDockingController_CustomDraw(object sender, BarCustomDrawEventArgs e)
        {
            // The bars are painted with the chart's background colour.
            using (var brush = new SolidBrush(_chartEngine.BackColor))
                e.Graphics.FillRectangle(brush, e.Bounds);
        }

        /// <summary>
        /// The strips take the chart's colours (its text colour, or white or black where that would not
        /// show on the chart's background), their renderers too.
        /// </summary>
        public void ApplySkin(bool invalidate)
        {
            var back = _chartEngine.BackColor;
            // The text colour is kept unless its brightness is within 0.4 of the background's;
            // then white is used on a dark background (below 0.5) and black on a light one. For
            // example, gray text (about 0.5) on white (1.0) stays, while dark text at 0.2 on black
            // becomes white.
            var fore = Math.Abs(TextFontColor.GetBrightness() - back.GetBrightness()) < 0.4 ? (back.GetBrightness() < 0.5 ? Color.White : Color.Black) : TextFontColor;
            foreach (var strip in new[] { IndicatorsStrip, SeriesStylesStrip, CursorModesStrip, StandardIndicatorsStrip, UserIndicatorsStrip,
                                          ObjectsStrip, PrimitivesStrip, StandardPrimitivesStrip, PeriodsStrip })
            {
                strip.BackColor = back;
                strip.ForeColor = fore;
                (strip.Renderer as AdContextMenuStripRenderer)?.SetBrush(back, back, fore);
            }
            if (invalidate)
                ChartInvalidate();
        }

        private void Instance_OnQuotesUpdated(FinInfoEntity fi)
        {
            // Quotes for instruments not on the chart cause no repaint.
            if (fi != null && MasterSeries.ContainsKey(fi.IdFI))
                ChartInvalidate(false);
        }

        private void InitDatePickers()
        {
        }

        private ChartEventParameters GetChartEventParameters()
        {
            // The instrument field is empty without a master, and the market and category fields
            // are always empty.
            var master = GetMaster();
            return new ChartEventParameters
            {
                Timeframe = Period.ToString(),
                Instrument = master?.Symbol ?? "",
                MarketBoard = "",
                InstrumentCategory = "",
                InstrumentSubcategory = ""
            };
        }

        #endregion

        #region building, loading and zoom

        /// <summary>
        /// Stores the zoom state for each pending history request id. Every access takes a lock on
        /// the dictionary itself.
        /// </summary>
        private readonly Dictionary<int, ZoomRequest> zoomRequests = new Dictionary<int, ZoomRequest>();

        /// <summary>The zoom an archive request was made for, redone when its history arrives.</summary>
        protected class ZoomRequest
        {
            public DateTime? From;
            public DateTime To;
            public int Days;
            public bool Adapt;
            public int Period;
            public DataPointsEnum Type;
            public int DDays, DMonths, DYear;
        }

        /// <summary>
        /// History asked for (requestId) has come for the instrument: a zoom that waited for it is
        /// done again, else the instrument's masters take their last points from the aggregator.
        /// </summary>
        public void ApplyHistory(int requestId, int idFi, bool withPoints)
        {
            // Everything below runs on the UI thread.
            if (InvokeRequired)
            {
                BeginInvoke(new Action(() => ApplyHistory(requestId, idFi, withPoints)));
                return;
            }
            ZoomRequest zoom;
            // A request's zoom is taken out once, so a second answer with the same id finds
            // nothing.
            lock (zoomRequests)
            {
                if (zoomRequests.TryGetValue(requestId, out zoom))
                    zoomRequests.Remove(requestId);
            }
            // Without points, only the request bookkeeping at the end runs.
            if (withPoints)
            {
                LinkedList<AdSeries> masters;
                // A zoom that waited for this answer is redone from its stored end, day count and
                // offsets. Only when there is no such zoom are the last points read directly.
                if (zoom != null)
                    ZoomRect(zoom.To, zoom.Days, false, 0, 1, zoom.Adapt, zoom.DDays, zoom.DMonths, zoom.DYear);
                else if (MasterSeries.TryGetValue(idFi, out masters))
                {
                    foreach (var master in masters.ToList())
                    {
                        // Reads at least 300 points, or one per pixel of engine width when the
                        // engine is wider.
                        var points = Aggregator.GetNLastPoints(this, idFi, Period, (DataPointsEnum)(sbyte)master.dataKind,
                            Math.Max(_chartEngine.Width, 300), DaysCount, null, Aggregator.Round2Day);
                        if (points != null && points.Count > 0)
                            ApplyPointsForSeries(master, points);
                    }
                }
            }
            // Runs whether or not any points came.
            CheckActiveRequests();
        }

        /// <summary>
        /// Monitor.Exit throws SynchronizationLockException if the calling thread does not hold the
        /// lock, so UnlockMasterSeries must follow LockMasterSeries on the same thread.
        /// </summary>
        protected void LockMasterSeries(string where) { Monitor.Enter(MasterSeries); }
        protected void UnlockMasterSeries(string where) { Monitor.Exit(MasterSeries); }

        protected void AddRequest4Zoom(int requestId, DateTime? from, DateTime to, int days, bool adapt, int period, DataPointsEnum type, int ddays, int dmonths, int dyear)
        {
            lock (zoomRequests)
                zoomRequests[requestId] = new ZoomRequest { From = from, To = to, Days = days, Adapt = adapt, Period = period, Type = type, DDays = ddays, DMonths = dmonths, DYear = dyear };
        }

        protected void ClearRequests()
        {
            lock (zoomRequests)
                zoomRequests.Clear();
            // Pending zooms are forgotten, and the chart's history requests are ended with the
            // manager.
            ChartManager.Instance.KillHistoryRequests4Chart(this);
        }

        /// <summary>Puts the points of each instrument's masters into the chart, those inside from..to.</summary>
        protected void ApplyPoints(Dictionary<int, Dictionary<DataPointsEnum, LinkedList<DataPoint>>> points, DateTime from, DateTime to)
        {
            // Clears each master (clear set, append not set) and adds only the points between from
            // and to.
            ApplyPoints(points, false, true, false, -1, "ApplyPoints", CandleStep, from, to);
        }

        protected void ApplyPoints(Dictionary<int, Dictionary<DataPointsEnum, LinkedList<DataPoint>>> points, bool safe, bool clear, bool append, int from, string where, int candleStep)
        {
            // DateTime.MinValue to MaxValue keeps every point.
            ApplyPoints(points, safe, clear, append, from, where, candleStep, DateTime.MinValue, DateTime.MaxValue);
        }

        private void ApplyPoints(Dictionary<int, Dictionary<DataPointsEnum, LinkedList<DataPoint>>> points, bool safe, bool clear, bool append, int from,
            string where, int candleStep, DateTime min, DateTime max)
        {
            // Instruments without masters are skipped, and so are masters whose data kind has no
            // list in the instrument's points.
            foreach (var instrument in points)
            {
                LinkedList<AdSeries> masters;
                if (!MasterSeries.TryGetValue(instrument.Key, out masters))
                    continue;
                foreach (var master in masters)
                {
                    LinkedList<DataPoint> list;
                    if (!instrument.Value.TryGetValue((DataPointsEnum)(sbyte)master.dataKind, out list) || list == null)
                        continue;
                    // A master is cleared only when clear is set and append is not.
                    if (clear && !append)
                        ClearOneSeries(master.SystemId, where);
                    foreach (var point in list.Where(p => p.DateTime >= min && p.DateTime <= max))
                        AddDataPoint(master, point, safe);
                    // lastTime is set from the list's last point even when the date filter dropped
                    // that point.
                    if (list.Count > 0)
                        master.lastTime = list.Last.Value.DateTime;
                    // Indicators are recalculated once per master, and the chart repaints once
                    // after all instruments.
                    RecalculateIndicatorsForSeries(master, safe);
                }
            }
            ChartInvalidate();
        }

        protected void BuildPanels()
        {
            // Makes sure there is at least one panel.
            if (_chartEngine.ChartPanels.Count == 0)
                AddChartPanel(-1, 0);
        }

        protected void BuildMasters(int masterIDFI)
        {
            // A master is built only for a positive id that is not already on the chart.
            if (masterIDFI > 0 && !MasterSeries.ContainsKey(masterIDFI))
                Build4FirstTime4OneSecurity(masterIDFI, SeriesType, PointsType, Period, null);
        }

        public void BuildIndicators()
        {
            foreach (var indicator in AllIndicators.ToList())
                RecalculateIndicator(indicator, true, "BuildIndicators");
        }

        protected void AdjustAll()
        {
            _chartEngine.TimeStep = GetTimeStep(periodType, PointsType);
        }

        protected void AllowAction()
        {
            BaseForm?.RedrawButtonsPublic();
        }

        protected void BuildTemplateMenu()
        {
        }

        protected void ApplyLoadedLocalSecurityTemplates()
        {
            if (string.IsNullOrEmpty(_LocalSecurityTemplates))
                return;
            foreach (var master in GetMasters())
                DoLoadSecurityTemplate(master.IdFI, this, master, false);
        }

        public void InvalidateTimeframeButton()
        {
            BaseForm?.RedrawButtonsPublic();
        }

        /// <summary>The window may not be made smaller than its panels need (a caption line each).</summary>
        public void CalcMinimumSize()
        {
            if (BaseForm != null)
                BaseForm.MinimumSize = new Size(100, 75 + 20 * Math.Max(0, _chartEngine.ChartPanels.Count - 1));
        }

        /// <summary>The engine's time step: seconds of one candle of the period (minutes), 1 for trades.</summary>
        public int GetTimeStep(int periodType, DataPointsEnum pointsType)
        {
            // A 15-minute period gives 900 seconds, while trades or a period of zero or less give
            // 1.
            if (pointsType == DataPointsEnum.Trades || Period <= 0)
                return 1;
            return Period * 60;
        }

        public void LockChart(LockingMode mode, string where) { _chartEngine.LockChart(mode, where); }
        public void UnlockChart(LockingMode mode, string where) { _chartEngine.UnlockChart(mode, where); }

        /// <summary>
        /// The chart is built anew: the engine drops its points and, with clear, its series and
        /// panels too (ApplyAll then puts each master back in a panel of its own).
        /// </summary>
        protected void ReCreateChartEngine(bool clear)
        {
            // Points are always dropped; series, panels and AllSeries are cleared only when clear
            // is set.
            _chartEngine.ClearAllSeries();
            if (!clear)
                return;
            _chartEngine.Series.Clear();
            foreach (var panel in _chartEngine.ChartPanels.Values.ToList())
                _chartEngine.RemovePanel(panel, true);
            AllSeries.Clear();
        }

        /// <summary>Zooms by factor (above 1 in, below 1 out) and, online, keeps the last bar in view.</summary>
        public void Zoom(double factor, int delta, bool online, bool request, int candleStep, bool toEnd)
        {
            int step;
            // A factor of exactly 1 zooms neither way. Zooming out passes the reciprocal, so 0.5
            // becomes ZoomOut(2).
            if (factor > 1)
                _chartEngine.ZoomIn(factor, out step);
            else if (factor < 1)
                _chartEngine.ZoomOut(1 / factor, out step);
            // CandleStep is set even when no zoom happened.
            CandleStep = candleStep;
            if (online || toEnd)
                ScrollToLast();
            ChartInvalidate();
        }

        public void SetCandlesCount(int count, bool request, bool redraw, bool toEnd)
        {
            // With request set, data is loaded again from StartDate up to now.
            _chartEngine.SetVisiblePointsTo(count, true);
            if (request)
                RefreshData(StartDate, DateTime.Now);
            if (toEnd)
                ScrollToLast();
            if (redraw)
                ChartInvalidate();
        }

        public void ChangeTimeframe(int period, bool reload = true, bool redraw = true)
        {
            bool needtoreload;
            // Each master is replaced by itself (the same id) to reload it at the new period. This
            // happens only when the period was set and either it changed or a reload was asked
            // for.
            if (ChangeTimeFrameAndNoMore(period, out needtoreload, reload, _standardStep) && (needtoreload || reload))
            {
                foreach (var master in GetMasters())
                    ReplaceMaster(master.IdFI, master.IdFI, master, true);
            }
            if (redraw)
            {
                UpdateFormCaption();
                ChartInvalidate();
            }
        }

        /// <summary>Sets the period (and what follows from it) without loading data.</summary>
        protected bool ChangeTimeFrameAndNoMore(int period, out bool needtoreload, bool force, int step)
        {
            // For example, with Period 5, a period of 5 and force false, nothing changes and the
            // method returns false. With force set, the period is applied again and a reload is
            // reported.
            needtoreload = period != Period || force;
            if (period == Period && !force)
                return false;
            Period = period;
            // DaysCount follows the new period through the aggregator.
            DaysCount = Aggregator.DaysFromBase4Period(PointsType, Period);
            _chartEngine.TimeStep = GetTimeStep(periodType, PointsType);
            return true;
        }

        protected bool DrawingButtonIsChecked(ToolBarActionAndData action)
        {
            return action != null && CheckMode(action.Action);
        }

        protected void DoCallSettings()
        {
            CallEditSettigs(null, Cursor.Position);
        }

        /// <summary>The window's settings button and its menu item open the chart's settings.</summary>
        public override void OnPrefenrecesButtonClick()
        {
            DoCallSettings();
        }

        /// <summary>The list of indicators to add opens at the given screen point.</summary>
        protected void AddNewIndicator(Point location)
        {
            StandardIndicatorsStrip.Show(location);
        }

        #endregion

        #region indicators

        private static Dictionary<IndicatorsList, Type> indicatorTypes;

        /// <summary>The indicator classes of the chart by the indicator each computes.</summary>
        private static Dictionary<IndicatorsList, Type> IndicatorTypes
        {
            get
            {
                // The map is built on first use and shared by all charts.
                if (indicatorTypes == null)
                {
                    var types = new Dictionary<IndicatorsList, Type>();
                    foreach (var t in new[] { typeof(ciADX), typeof(ciATR), typeof(ciCommodityChannelIndex), typeof(ciRSI), typeof(ciSMA), typeof(ciEMA), typeof(ciMACD), typeof(ciBollinger), typeof(ciMFI), typeof(ciEnvelopes), typeof(ciParabolicSAR), typeof(ciWMA), typeof(ciMomentum), typeof(ciROC), typeof(ciAwesomeOscillator), typeof(ciVolume), typeof(ciOpenInterest), typeof(ciComposite), typeof(ciScriptIndicator), typeof(ciStochastic), typeof(ciBidAskVolume) })
                    {
                        // Each class names its indicator in a static _IndicatorType field. Classes
                        // without that field, or whose value is not an IndicatorsList, are left
                        // out, and a later class with the same value replaces an earlier one.
                        var typeField = t.GetField("_IndicatorType", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
                        if (typeField != null && typeField.GetValue(null) is IndicatorsList)
                            types[(IndicatorsList)typeField.GetValue(null)] = t;
                    }
                    indicatorTypes = types;
                }
                return indicatorTypes;
            }
        }

        /// <summary>
        /// A new indicator of the type on the master, made by the indicator class's constructor
        /// (master, chart, axis, then the arguments), added to the chart. Null when no class of
        /// that type takes these arguments.
        /// </summary>
        public static ComplexIndicator AddIndicator(ChartingControl chart, AdSeries master, IndicatorsList type, AcValueAxis axis, object[] args)
        {
            Type t;
            // A null chart or master, or a type with no class, gives null without logging
            // anything.
            if (chart == null || master == null || !IndicatorTypes.TryGetValue(type, out t))
                return null;
            args = args ?? new object[0];
            // An indicator class may turn the default arguments into its constructor's (PrepareParameters).
            var prepare = t.GetMethod("PrepareParameters", BindingFlags.Static | BindingFlags.Public);
            if (prepare != null)
            {
                try { args = (object[])prepare.Invoke(null, new object[] { chart, master, type, axis, args }); }
                catch (Exception ex) { LogFileManager.AddError("AddIndicator.PrepareParameters " + type, ex, "charting"); return null; }
            }
            // Tries constructors taking the three leading parameters plus one per argument, so two
            // arguments select five-parameter constructors. The first that builds without throwing
            // is added to the chart and returned, and failures are logged before the next is
            // tried.
            foreach (var ctor in t.GetConstructors().Where(c => c.GetParameters().Length == args.Length + 3))
            {
                try
                {
                    var parameters = ctor.GetParameters();
                    // Each argument is converted to the type of its matching parameter, shifted
                    // past the three leading ones.
                    var values = new object[] { master, chart, axis }.Concat(args.Select((a, i) => ConvertArgument(a, parameters[i + 3].ParameterType))).ToArray();
                    var indicator = (ComplexIndicator)ctor.Invoke(values);
                    chart.DoAddIndicator(master.IdFI, indicator);
                    return indicator;
                }
                catch (Exception ex)
                {
                    LogFileManager.AddError("AddIndicator " + type, ex, "charting");
                }
            }
            return null;
        }

        private static object ConvertArgument(object value, Type type)
        {
            // Nulls and values already of the target type pass through unchanged. Enums go through
            // Convert.ToInt32, so 2.0 becomes the member with value 2, and everything else goes
            // through Convert.ChangeType, which throws on values it cannot convert.
            if (value == null || type.IsInstanceOfType(value))
                return value;
            if (type.IsEnum)
                return Enum.ToObject(type, Convert.ToInt32(value));
            return Convert.ChangeType(value, type);
        }

        /// <summary>As AddIndicator, with the parameters the user set (by name) applied on top.</summary>
        public static ComplexIndicator AddIndicatorWithParams(ChartingControl chart, AdSeries master, Dictionary<string, double> parameters, IndicatorsList type, AcValueAxis axis, object[] args)
        {
            var indicator = AddIndicator(chart, master, type, axis, args);
            if (indicator != null && parameters != null)
            {
                foreach (var p in parameters)
                {
                    // User parameters map by name to writable public properties, and unknown names
                    // are skipped. For example, 14.0 for an int property becomes 14.
                    var property = indicator.GetType().GetProperty(p.Key);
                    if (property != null && property.CanWrite)
                        property.SetValue(indicator, ConvertArgument(p.Value, property.PropertyType));
                }
            }
            return indicator;
        }

        public static ComplexIndicator BuildIndicator(ChartingControl chart, AdSeries master, IndicatorDefinition definition)
        {
            // The indicator is built without an axis, using the arguments the definition produces
            // for this master.
            return AddIndicator(chart, master, definition.Type, null, definition.GetParameters(master));
        }

        public void ApplyIndicatorsToMaster(AdSeries master, IndicatorDefinition definition)
        {
            var indicator = BuildIndicator(this, master, definition);
            // The new indicator is calculated at once.
            if (indicator != null)
                RecalculateIndicator(indicator, true, "ApplyIndicatorsToMaster");
        }

        /// <summary>The name of a stream as the chart's captions show it.</summary>
        public static string StreamNames(OhlcStreams stream)
        {
            // Returns the stream's ToString in parentheses, with a leading space.
            return " (" + stream + ")";
        }

        #endregion

        #region settings window

        /// <summary>After settings were edited: the chart is marked changed and drawn again.</summary>
        public void CorrectChangedFields(List<AcPropertyDefinition> changed)
        {
            Changed = true;
            ChartInvalidate();
        }

        public List<IAcValueAxis> GetAxis(bool all)
        {
            // Collects the left and right axes of every panel and leaves out the missing ones.
            return _chartEngine.ChartPanels.Values.SelectMany(p => new[] { p.LeftAxis, p.RightAxis }).Where(a => a != null).ToList();
        }

        public List<AcPrimitive> GetAllPrimitives(object filter)
        {
            // The vertical lines the engine keeps and the figures the panels' axes keep.
            var primitives = new List<IAcPrimitive>(_chartEngine.AllPrimitives);
            foreach (var panel in _chartEngine.ChartPanels.Values)
                panel.GetPrimitives<IAcPrimitive>(PrimitiveTypes.All, primitives);
            // Distinct drops primitives found both in the engine's list and in a panel's, and only
            // AcPrimitive instances are returned.
            return primitives.OfType<AcPrimitive>().Distinct().ToList();
        }

        public List<AdSeries> GetMasters(bool all, bool unique)
        {
            var masters = GetMasters();
            // With unique set, repeated masters appear only once.
            return unique ? masters.Distinct().ToList() : masters;
        }

        /// <summary>Adds an instrument to the chart: picked in the instrument form, drawn as a master.</summary>
        public bool AddNewSecurity()
        {
            var filter = InstrumentsControl.SelectSingleSymbol(this);
            if (filter == null || filter.SecurityID <= 0)
                return false;
            // The new instrument is built with the chart's current series type, points type and
            // period.
            Build4FirstTime4OneSecurity(filter.SecurityID, SeriesType, PointsType, Period, null, true);
            return true;
        }

        #endregion
    }
}
