/*
 * Handles pointer movement over the chart and dispatches it according to the current MouseMode.
 * Subscribers get the move first and may cancel it. Several special cases can then end handling
 * early: the horizontal-cursor hook, caption hover, system buttons and the margins. The remaining
 * moves drive a switch that edits the selected primitive, moves drawing points, scrolls, drags a
 * value axis, resizes panels or, in normal mode, picks the cursor and starts a scroll, axis drag
 * or panel move. The switch state lives in MouseMode together with the drawing mode kept by
 * GetDrawingMode and SetDrawingMode, so one move's mode change shapes how the next move is
 * handled.
 */
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using ChartEngines.Interfaces;
using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;

namespace ChartEngines
{
    public partial class TorlafenChart : UserControl, IChartEngine
    {
        /// <summary>
        /// Every early return except the margin branch skips base.OnMouseMove, so in those cases
        /// the control's MouseMove event is not raised for that move.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            var cancel = false;
            // ProcessMouseMove is always notified, even when PreMouseMove then cancels the move.
            ProcessMouseMove?.Invoke(e);
            PreMouseMove?.Invoke(this, e, out cancel);
            // On cancel during a scroll or move, the mode goes back to normal and the drawing mode
            // is cleared, so the interrupted gesture does not resume from its stale anchor point
            // on the next move.
            if (cancel)
            {
                if (MouseMode == MouseModes.mmScrolling || MouseMode == MouseModes.mmMoveIt)
                {
                    MouseMode = MouseModes.mmNormal;
                    SetDrawingMode(null, "OnMouseMove");
                }
                return;
            }

            // Horizontal-cursor mode takes over the whole move: the value is tracked only on the
            // first panel, from its right axis's rounded value, and the overlay is repainted only
            // when the setter reports a change.
            if (IsHorizontalCursor != null && IsHorizontalCursor.Invoke())
            {
                ResetDrawingMode("OnMouseMove.1");
                if (SetHorizontalCursorValue != null)
                {
                    var pnl = GetActivePanel(e, true, out bool isOnDivider);
                    if (pnl != null && pnl == ChartPanels[0])
                    {
                        var value = pnl.RightAxis.GetRoundedValue(e.Y);
                        if (value != null)
                        {
                            var change = SetHorizontalCursorValue(value.Value);
                            if (change) RefreshControl(CharingChanges.Overlay);
                        }
                    }
                }

                return;
            }

            // Hovering a caption with the left button up and no drawing in progress just resets
            // the drawing mode, so captions never start drags or change the drawn object.
            if (IsMouseOnCaption(e.X, e.Y, out var _, out Rectangle buttonRect, out var pnl2) && (e.Button & MouseButtons.Left) != MouseButtons.Left && !IsDrawingDrawing())
            {
                ResetDrawingMode("OnMouseMove.2");
                return;
            }

            // A system button only switches to the hand cursor; no mode logic runs beneath it.
            if (IsMouseOnSystemButton(e.X, e.Y, out var _))
            {
                Cursor = Cursors.Hand;
                return;
            }

            // A primitive under the pointer takes precedence, and series are searched only when no
            // primitive is found there.
            var foundObj = GetObjectAtPosition(e.X, e.Y);
            object selectedObject;
            if (foundObj.IsEmpty)
                selectedObject = GetSeriesAtPosition(e.X, e.Y);
            else
                selectedObject = foundObj.Primitive;

            // For an aggregated series, the last hit entry whose series belongs to this aggregate
            // receives the hover call; the cast assumes the aggregate also implements
            // IDrawingForAggregatedSeries.
            if (selectedObject is IAcAggregatedSeries)
            {
                var series = IsMouseOnSeries(e.X, e.Y);
                var forAggregated = series.Where(s => s.Series.Aggregate == selectedObject).ToList();
                if (forAggregated.Count > 0)
                    ((IDrawingForAggregatedSeries)selectedObject).MouseOver(forAggregated.Last(), e);
            }

            // Bounds are inclusive: with LeftMargin 40, e.X of 40 already counts as margin, so the
            // move goes to the base handler and skips the mode switch.
            if (AllowMouseOnTheBoards)
            {
                var pos = PointToClient(Cursor.Position);
                if (e.X <= LeftMargin || e.Y <= TopMargin || e.X >= Width - RightMargin || e.Y >= Height - BottomMargin)
                {
                    base.OnMouseMove(e);
                    return;
                }
            }

            // This point comes from the live cursor position converted to client coordinates, not
            // from e; the text, axis and line cases use it, while the drawing, scroll and
            // axis-drag cases use e.X and e.Y.
            var point = PointToClient(Cursor.Position);

            try
            {
                switch (MouseMode)
                {
                    // The selected text's upper-left anchor follows the pointer's time and value.
                    // The time is searched first within Accuracy and then within 10000; if both
                    // fail, realTime stays negative and the anchor is left unchanged.
                    case MouseModes.mmText:

                        if (SelectedObject != null && SelectedObject is AcText)
                        {
                            var text = (AcText)SelectedObject;
                            var cPanel = GetPanelByPoint(point.X, point.Y);
                            if (cPanel != null)
                            {
                                var val = cPanel.RightAxis.GetRoundedValue(point.Y);
                                if (val != null)
                                {
                                    var index = -1;
                                    long realTime = -1;
                                    var barX = GetRealTimeExt(point.X, Accuracy, ref realTime, ref index);
                                    if (realTime < 0) barX = GetRealTimeExt(point.X, 10000, ref realTime, ref index);
                                    if (realTime >= 0) text.UpperLeft = CreatePoint(realTime, val.Value, false);
                                }
                            }
                        }

                        Invalidate();
                        break;
                    // A horizontal line follows the pointer only while the pointer is inside the
                    // panel owning the line's axis; its new value is that panel's right-axis
                    // rounded value at point.Y.
                    case MouseModes.mmAxis:
                        if (SelectedObject != null)
                        {
                            var panel = GetPanelByPoint(point.X, point.Y);
                            var h = SelectedObject as AcHorizontalLine;
                            if (panel != null)
                                if (h != null && panel == h.Axis.Panel)
                                {
                                    var val = panel.RightAxis.GetRoundedValue(point.Y);
                                    if (val != null)
                                        h.Value = val.Value;
                                }
                        }
                        // When ShowInfo is on, the info refresh repaints the chart instead of a
                        // plain invalidate.
                        if (!ShowInfo)
                            Invalidate();
                        else
                            RefreshControl(CharingChanges.NewData);
                        break;
                    // GetRealTimeExt returns the time in seconds through rt, which is converted to
                    // a DateTime for the vertical line.
                    case MouseModes.mmLine:
                        {
                            if (SelectedObject is AcVerticalLine)
                            {
                                long rt = -1;
                                var indx = -1;
                                var barX = GetRealTimeExt(point.X, Accuracy, ref rt, ref indx);
                                // The time is left unchanged when the pointer is not near any bar
                                // (barX is -1).
                                if (barX > -1)
                                {
                                    var line = (AcVerticalLine)SelectedObject;
                                    line.Time = DataPoint.DateTimeFromSeconds(rt);
                                    Invalidate();
                                }
                            }
                            else
                                if (SelectedObject != null)
                                    SELRABEX.Common.Helpers.LogFileManager.AddError("Vertical Line class = " + SelectedObject.GetType().Name, null, "error");

                            // With ShowInfo off, the chart is repainted even when no bar was near
                            // the pointer.
                            if (!ShowInfo)
                                Invalidate();
                        }
                        break;
                    // Link mode only repaints on each move.
                    case MouseModes.mmLink:
                        {
                            var link = SelectedObject;

                            Invalidate();
                        }
                        break;
                    // All these drawing modes share one path, which acts only when both a drawing
                    // mode and a selected primitive exist.
                    case MouseModes.mmDrawing:
                    case MouseModes.mmCreateLine:
                    case MouseModes.mmShape:
                    case MouseModes.mmChannel:
                    case MouseModes.mmChannelEqual:
                    case MouseModes.mmVertical:
                    case MouseModes.mmFibonacci:
                    case MouseModes.mmChannelLinearRegression:
                        var mode = GetDrawingMode();
                        if (mode != null && _selectedObject != null)
                        {
                            switch (mode.Stage)
                            {
                                case DrawingModeStages.Adding:
                                case DrawingModeStages.Move:

                                    // Adding and Move update the point at MovingIndex from pixels.
                                    // The regression channel is rebuilt from the smaller and
                                    // larger X of its two points, so its ends stay ordered: points
                                    // at 300 and 120 give the range 120..300.
                                    mode.SetPoint(mode.MovingIndex, e.X, e.Y);
                                    if (_selectedObject is AcChannelLinearRegression)
                                        ((AcChannelLinearRegression)_selectedObject).SetPoints(this, Math.Min(mode.OriginalPoints[0].X, mode.OriginalPoints[1].X), Math.Max(mode.OriginalPoints[0].X, mode.OriginalPoints[1].X));
                                    else
                                        ((AcLinePrimitive)_selectedObject).SetPoint(mode.MovingIndex, mode.OriginalPoints[mode.MovingIndex]);
                                    break;
                                // Drag moves every point together, and only when MoveIt reports a
                                // move; screen-linked text passes toScr so it moves in screen
                                // terms.
                                case DrawingModeStages.Drag:
                                    var toScr = _selectedObject is AcText && ((AcText)_selectedObject).LinkToScreen;

                                    if (mode.MoveIt(e.X, e.Y, toScr))
                                        ((AcLinePrimitive)_selectedObject).MovePoints(mode.movedPoints);
                                    break;
                                // The equal channel's distance is the stored Additional plus the
                                // value difference between the pointer and the selected point:
                                // Additional 5, pointer value 102 and selected value 100 give a
                                // distance of 7.
                                case DrawingModeStages.DoubleAdditional:
                                    var val2 = mode.Axis.GetRoundedValue(e.Y);
                                    var newV = val2.Value;
                                    val2 = mode.Axis.GetRoundedValue(mode.selectedPoint.Y);
                                    var oldV = newV - val2.Value;
                                    if (_selectedObject is AcChannelEqual)
                                        ((AcChannelEqual)_selectedObject).Distance = (double)mode.Additional + oldV;
                                    break;
                            }

                            // A cleared selection ends the drawing mode. Otherwise the primitive
                            // is recalculated, except while still adding points, which Fibonacci
                            // objects need on every move.
                            if (_selectedObject == null)
                                SetDrawingMode(null, "Fibonacci, Shape, Channel");
                            else
                                if (mode.Stage != DrawingModeStages.Adding || _selectedObject is AcFibonacci)
                                ((AcLinePrimitive)_selectedObject).Recalculate();
                        }
                        Invalidate();
                        break;
                    // Scrolling waits until the pointer has moved at least one bar width from the
                    // anchor: with BarWidth 8 and anchor X 200, e.X 205 does nothing, while e.X
                    // 190 gives -10 and pans west.
                    case MouseModes.mmScrolling:
                        var dr = GetDrawingMode();
                        if (dr != null)
                        {
                            var dragMode = dr;
                            var movement = e.X - dr.selectedPoint.X;
                            if (Math.Abs(movement) >= BarWidth)
                            {
                                // The drawing mode is cleared around the OnChartScrolled callback
                                // and the same object is restored afterwards, held in dragMode.
                                SetDrawingMode(null, "mmScrolling.111");
                                if (OnChartScrolled != null)
                                {
                                    var leftPointBeforeScroll = LeftPoint;
                                    Cursor = movement > 0 ? Cursors.PanEast : Cursors.PanWest;
                                    OnChartScrolled(movement, out var handled);
                                    // Only a handled scroll moves the anchor to e.X; otherwise the
                                    // anchor stays and the movement keeps growing until a handler
                                    // accepts it.
                                    if (handled)
                                        dragMode.selectedPoint.X = e.X;

                                    RefreshControl(3);
                                }

                                SetDrawingMode(dragMode, "mmScrolling.112");
                            }
                        }
                        else
                        {
                            // Scrolling without a drawing mode returns to normal mode with the
                            // default cursor.
                            MouseMode = MouseModes.mmNormal;
                            SetCursor(TorlafenDefaultCursor, 13);
                        }
                        break;
                    case MouseModes.mmValueAxisDrag:
                        var dragX = GetDrawingMode();
                        if (dragX != null)
                        {
                            // Only real movement away from the current point is processed.
                            if (dragX.currentPoint.X != e.X || dragX.currentPoint.Y != e.Y)
                            {
                                dragX.MoveIt(e.X, e.Y);

                                var axis = IsMouseOnAxis(e, out var onDivider);
                                // The drag ends as soon as the pointer leaves the axis that
                                // started it, which is stored in Additional.
                                if (axis == null || dragX == null || dragX.Additional != axis)
                                {
                                    SetDrawingMode(null, "mmValueAxisDrag");
                                    MouseMode = MouseModes.mmNormal;
                                    SetCursor(TorlafenDefaultCursor, 14);
                                }
                                else
                                {
                                    // The axis shifts by the value difference between the pointer
                                    // and the anchor, then the anchor moves to e.Y, so each move
                                    // applies only its own step: anchor 100, e.Y 110 gives delta
                                    // 10, a shift of value(110) minus value(100), and a new anchor
                                    // of 110.
                                    var delta = e.Y - dragX.selectedPoint.Y;
                                    var val2 = dragX.Axis.GetValue(e.Y);
                                    var val1 = dragX.Axis.GetValue(dragX.selectedPoint.Y);
                                    var valDelta = val2 != null && val1 != null ? val2 - val1 : null;
                                    dragX.selectedPoint.Y += delta;
                                    if (valDelta != null)
                                        axis.MoveIt(valDelta.Value);
                                    Invalidate();
                                }
                            }
                        }
                        break;
                    case MouseModes.mmDragCursor:
                        {
                            // Y is pinned to the first panel's top, so only the pointer's X is
                            // tested against that panel's horizontal span.
                            var rr = ChartPanels.Values[0].Area;
                            if (rr.Contains(e.X, ChartPanels.Values[0].Area.Top))
                            {
                                var dragH = GetDrawingMode();
                                if (dragH != null)
                                {
                                    dragH.MoveIt(e.X, e.Y);
                                    Invalidate();
                                }
                                else
                                    if (CursorZoom != null)
                                    Cursor = CursorZoom;
                            }
                        }
                        break;
                    // Resizing the boundary between two panels sets the top panel's scale to its
                    // new pixel height over ChartingHeight and takes exactly that gain from the
                    // bottom panel, so their sum stays constant.
                    case MouseModes.mmSliderMove:
                        {
                            var top = ChartPanels[_resizingPanels.TopPanel];
                            var bot = ChartPanels[_resizingPanels.BottomPanel];
                            var scale = top.Scale;
                            var top2 = e.Y - top.Top;
                            var newScale = (double)top2 / ChartingHeight;
                            // Example: ChartingHeight 500, top.Top 0, e.Y 300 and old scales
                            // 0.5/0.5 give 0.6/0.4, or 300 and 200 pixels. The move is rejected if
                            // either height would fall to its MinHeight or below.
                            if (newScale * ChartingHeight <= top.MinHeight || (bot.Scale - (newScale - scale)) * ChartingHeight <= bot.MinHeight)
                                break;

                            if (top2 > top.MinHeight)
                            {
                                ChartPanels[_resizingPanels.TopPanel].Scale = newScale;
                                ChartPanels[_resizingPanels.BottomPanel].Scale -= ChartPanels[_resizingPanels.TopPanel].Scale - scale;
                                RefreshControl(CharingChanges.Panels);
                            }
                        }
                        break;
                    case MouseModes.mmOnLink:
                        Cursor = Cursors.Hand;
                        break;
                    // In normal mode, a divider shows the split cursor; a series or primitive
                    // under the pointer shows the hand; only empty space can start a gesture.
                    case MouseModes.mmNormal:
                        var res = IsMouseOnDivider(e);
                        if (res != null)
                        {
                            Cursor = Cursors.HSplit;
                        }
                        else
                        {
                            Graphics g = this.CreateGraphics();
                            g.Dispose();
                            var list = IsMouseOnSeries(e.X, e.Y);
                            if (list.Count > 0)
                            {
                                Cursor = Cursors.Hand;
                            }
                            else
                            {
                                var obj = GetObjectAtPosition(e.X, e.Y);
                                if (!obj.IsEmpty)
                                {
                                    Cursor = Cursors.Hand;
                                }
                                else
                                {
                                    // With the left button held off any axis, a divider of any
                                    // panel but the first starts a panel move with that panel
                                    // stored in Additional. Otherwise, an existing drawing mode
                                    // whose anchor X differs from the pointer starts scrolling if
                                    // AllowScroll is set, or is cleared if not.
                                    if (e.Button == MouseButtons.Left)
                                    {
                                        var axis = IsMouseOnAxis(e, out var onDivider);
                                        if (axis == null)
                                        {
                                            var pnl = GetActivePanel(e, false, out bool isOnDivider);
                                            if (pnl != null && isOnDivider && pnl.PanelIndex > 0)
                                            {
                                                dr = SetDrawingMode(new AcDrawingMode(this, null, e.X, e.Y, 0, DrawingModeAdditionalModes.Move, 1), "mmNormal.200");
                                                dr.Additional = pnl;
                                                MouseMode = MouseModes.mmMoveIt;
                                                SetCursor(PanelDraggingCursor != null ? PanelDraggingCursor() : Cursors.Hand, DrawingModeAdditionalModes.Move);
                                            }
                                            else
                                            {
                                                dr = GetDrawingMode();
                                                if (dr != null && dr.selectedPoint.X != e.X)
                                                {
                                                    if (AllowScroll)
                                                    {
                                                        dr = SetDrawingMode(new AcDrawingMode(this, null, e.X, e.Y, 0, DrawingModeAdditionalModes.MoveChart, 1), "mmNormal.201");
                                                        MouseMode = MouseModes.mmScrolling;
                                                        SetCursor(Cursors.NoMoveHoriz, 200);
                                                    }
                                                    else
                                                    {
                                                        dr = SetDrawingMode(null, "mmNormal.202");
                                                        MouseMode = MouseModes.mmNormal;
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Pressing on an axis starts a value-axis drag that
                                            // records the axis and its value at the press point as
                                            // the reference for later moves.
                                            dr = SetDrawingMode(new AcDrawingMode(this, axis, e.X, e.Y, 0, DrawingModeAdditionalModes.MoveValueAxis, 1), "mmNormal.203");
                                            dr.Additional = axis;
                                            dr.firstValue = axis.GetValue(e.Y);
                                            MouseMode = MouseModes.mmValueAxisDrag;
                                            SetCursor(Cursors.NoMoveVert, 300);
                                        }
                                    }
                                    else
                                    {
                                        SetCursor(TorlafenDefaultCursor, 16);
                                    }

                                    // This updates the horizontal cursor as in the early branch,
                                    // but here only over empty space and without leaving normal
                                    // mode.
                                    if (SetHorizontalCursorValue != null)
                                    {
                                        var pnl = GetActivePanel(e, false, out bool isOnDivider);
                                        if (pnl != null && pnl == ChartPanels[0])
                                        {
                                            var value = pnl.RightAxis.GetRoundedValue(e.Y);
                                            if (value != null)
                                            {
                                                var change = SetHorizontalCursorValue(value.Value);
                                                if (change) RefreshControl(CharingChanges.Overlay);
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // With ShowInfo on, every normal-mode move triggers a data refresh so the
                        // info display follows the pointer.
                        if (ShowInfo)
                            RefreshControl(CharingChanges.NewData);

                        break;
                    // Moves in panel-move mode are not handled here.
                    case MouseModes.mmMoveIt:
                        break;
                }
            }
            catch (Exception ex)
            {
                // Errors from any mode are logged with the current MouseMode and suppressed, so
                // the base handler below still runs.
                LogFileManager.AddError("OnMouseMove exception - MouseMode = " + MouseMode.ToString(), ex, "charting");
            }
            // Passing the move to the base class raises the control's MouseMove event for outside
            // subscribers.
            base.OnMouseMove(e);
        }
    }
}
