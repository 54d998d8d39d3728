/*
 * Handles mouse-button presses on the chart control. A PreMouseDown subscriber may consume the
 * press first. Caption and system-button hits are served next, and when AllowMouseOnTheBoards is
 * set, presses in the margins go to the base control. A left press inside the plot then acts by
 * the current MouseMode. Drawing tools start an AcDrawingMode through SetDrawingMode and ask the
 * panel's right axis to add the matching primitive, which becomes SelectedObject. With no tool
 * active, the press either starts panel resizing over a divider or selects what lies under the
 * cursor. The nested DrawingModesControl lets _modes[mode] = false switch a tool off. Failures
 * reset MouseMode and are logged.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Linq;
using System.Windows.Forms;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;

using ChartEngines.Interfaces;

namespace ChartEngines
{
    /// <summary>
    /// Компонент для вывода графиков
    /// </summary>
    public partial class TorlafenChart : UserControl, IChartEngine
    {
        #region Свойства
        #region Границы графика
        /// <summary>
        /// These static bounds are shared by every TorlafenChart instance, and the ones not marked
        /// readonly can be changed at run time for all charts at once.
        /// </summary>
        public static int LocationLapse = 3;
        private static int bits4CRC = 7;
        public static readonly int MpvStepWhenChangeToOC = 20;
        // Величина стадии затемнения
        public static readonly int DimRate = 10;

        public static int SelectionStep = 50;
        #endregion
        #region Мышь
        /// <summary>
        /// The checks run in a fixed order, and the early returns decide which handlers see a
        /// press. A caption or system-button hit returns before _whereMouseDown is stored and
        /// before OnMouseClick is raised. A margin press goes to base.OnMouseDown and returns as
        /// well.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            bool answer = false;
            // The event is copied to a local, so an unsubscription between the null check and the
            // call cannot leave a null delegate to invoke.
            var handler = PreMouseDown;
            if (handler != null)
                handler(this, e, out answer);

            // A true answer swallows the press completely: no hit tests, no base handling and no
            // OnMouseClick.
            if (answer)
                return;          
                     
            object owner;
            Rectangle area;
            IAcPanel hitPanel;
            // The pressed caption's owner becomes SelectedObject. A mmMoveCaption drawing mode
            // with no axis and zero points is started at the press, and the panel that was hit is
            // carried in its Additional property.
            if (IsMouseOnCaption(e.X, e.Y, out owner, out area, out hitPanel))
            {
                Cursor = Cursors.Hand;
                SelectedObject = owner;
                var mouseOnCaptionHandler = OnMouseOnCaption;
                if (mouseOnCaptionHandler != null)
                    mouseOnCaptionHandler(this, owner);

                SetDrawingMode(new AcDrawingMode(this, null, e.X, e.Y, 0, MouseDrawingModes.mmMoveCaption, 1)
                                    {
                                        Additional = hitPanel
                                    }, "OnMouseDown.4");
                return;
            }

            // A system-button hit only raises OnSystemButtonDown with the panel. It sets no
            // drawing mode and leaves SelectedObject unchanged.
            if (IsMouseOnSystemButton(e.X, e.Y, out hitPanel))
            {
                Cursor = Cursors.Hand;
                var handlerSystem = OnSystemButtonDown;
                if (handlerSystem != null)
                    handlerSystem(this, hitPanel);
                return;
            }



            // The bounds are inclusive: with LeftMargin 40, a press at X = 40 already counts as
            // margin. When AllowMouseOnTheBoards is false, margin presses fall through to the mode
            // handling below.
            if (AllowMouseOnTheBoards)
            {
                if (e.X <= LeftMargin || e.Y <= TopMargin || e.X >= this.Width - RightMargin ||
                    e.Y >= this.Height - BottomMargin)
                {
                    base.OnMouseDown(e);
                    return;
                }
            }

            try
            {
                // The press point is stored for every button, before the button check. The default
                // branch compares against it and may let ResetCursor change it.
                _whereMouseDown.X = e.X;
                _whereMouseDown.Y = e.Y;
                // Only the left button runs mode handling; other buttons go straight on to
                // OnMouseClick.
                if (e.Button == MouseButtons.Left)
                {
                    switch (MouseMode)
                    {
                        // This case reads the current cursor position converted to client
                        // coordinates, not e.X/e.Y. The price comes from the panel's right axis,
                        // already rounded. The time is looked up at Accuracy first, and if that
                        // gives no seconds, it is looked up again with an accuracy argument of
                        // 10000.
                        case MouseModes.mmText:
                            {
                                Point screenPoint = PointToClient(Cursor.Position);
                                var panelToDraw = GetPanelByPoint(screenPoint.X, screenPoint.Y);
                                if (panelToDraw != null)
                                {
                                    double? priceValue = panelToDraw.RightAxis.GetRoundedValue(screenPoint.Y);
                                    if (priceValue != null)
                                    {
                                        // Both out values start at -1. Only timeValueInSeconds is
                                        // tested afterwards; the returned timeValue is not used in
                                        // this case.
                                        int timeScaling = -1;
                                        long timeValueInSeconds = -1;
                                        long timeValue = GetRealTimeExt(screenPoint.X, Accuracy, ref timeValueInSeconds, ref timeScaling);
                                        if (timeValueInSeconds < 0)
                                            timeValue = GetRealTimeExt(screenPoint.X, 10000, ref timeValueInSeconds, ref timeScaling);
                                        if (timeValueInSeconds >= 0)
                                        {
                                            IAcValueAxis axis = panelToDraw.RightAxis;
                                            // The text is placed at the found seconds and price on
                                            // the right axis, using that axis's font.
                                            // CallEditSettigs, when set, receives the new text
                                            // together with the screen cursor position.
                                            IAcPrimitive text = panelToDraw.RightAxis.AddText(axis.Font, _fontColor, timeValueInSeconds, priceValue.Value, "Text", false);
                                            if (CallEditSettigs != null)
                                                CallEditSettigs(text, Cursor.Position);
                                        }
                                    }
                                }
                            }

                            // Text mode is one-shot: it is switched off after every press, even
                            // when no panel, price or time was found.
                            _modes[MouseModes.mmText] = false;
                            break;

                        // Each press adds a horizontal level at the rounded price under the
                        // cursor, and the mode stays on, so later presses keep adding levels. A
                        // miss on panel or price just leaves the switch.
                        case MouseModes.mmLevel:
                            {
                                var screenPoint = PointToClient(Cursor.Position);
                                IAcPanel panel0 = GetPanelByPoint(screenPoint.X,
                                    screenPoint.Y);
                                if (panel0 == null) break;
                                double? priceValue = panel0.RightAxis.GetRoundedValue(screenPoint.Y);
                                if (priceValue == null) break;
                                var line = panel0.RightAxis.AddLevel(priceValue.Value, new Pen(_fontColor), null, _fontColor, true);
                                
                                if (OnPrimitiveAdded != null)
                                    OnPrimitiveAdded(this, line);
                            }
                            break;
                        // Here the test is on the returned timeValue rather than the seconds. A
                        // selected vertical line is moved to the pressed time; otherwise a new
                        // vertical is added. The mode stays on.
                        case MouseModes.mmVerical:
                            {
                                var screenPoint = PointToClient(Cursor.Position);
                                long timeValueInSeconds = -1;
                                int timeScaling = -1;
                                long timeValue = GetRealTimeExt(screenPoint.X, Accuracy, ref timeValueInSeconds, ref timeScaling);
                                if (timeValue <= -1) break;
                                if (SelectedObject is AcVerticalLine)
                                    (SelectedObject as AcVerticalLine).Time = DataPoint.DateTimeFromSeconds(timeValueInSeconds);
                                else AddVertical(DataPoint.DateTimeFromSeconds(timeValueInSeconds), _fontColor, new Pen(_fontColor));
                            }
                            break;
                        // SetDrawingMode returns the mode that is now active. If its stage is
                        // dmsNone, it was not accepted, so it is cleared and the tool is switched
                        // off. Otherwise the trend is added at once from the mode's first two
                        // original points.
                        case MouseModes.mmTrending:
                            {
                                IAcPanel panel = GetPanelByPoint(e.X, e.Y);
                                AcDrawingMode modes = null;

                                if (panel != null)
                                {
                                    modes = SetDrawingMode(new AcDrawingMode(this, panel.RightAxis, e.X, e.Y, 2, MouseDrawingModes.mmTrending, 1), "mmTrending.200");
                                    if (modes.Stage == DrawingModeStages.dmsNone)
                                    {
                                        SetDrawingMode(null, "mmTrending.201");
                                        modes = null;
                                    }
                                    else
                                    {
                                        Cursor = Cursors.Hand;
                                    }
                                }

                                if (modes == null)
                                {
                                    _modes[MouseModes.mmTrending] = false;
                                    break;
                                }

                                SelectedObject = modes.Axis.AddTrend(_fontColor, new Pen(FontColor),
                                                                  modes.OriginalPoints[0],
                                                                  modes.OriginalPoints[1], false, false, MakeTrendRay);

                                // If the axis returns no trend, the tool and the drawing mode are
                                // both cleared.
                                if (SelectedObject == null)
                                {
                                    _modes[MouseModes.mmTrending] = false;
                                    SetDrawingMode(null, "mmTrending.202");
                                    break;
                                }

                                var trindLine = _selectedObject as AcTrendLine;
                                if (trindLine != null)
                                {
                                    var trendPointOne = trindLine.GetPoint(0);
                                    // When the trend is linked to an extremum and PointToExtremum
                                    // moves its first point, both points are set to that snapped
                                    // point, so the line starts collapsed on the extremum.
                                    if (trindLine.LinkToExtremum && PointToExtremum(trindLine.Axis, ref trendPointOne))
                                    {
                                        trindLine.SetPoint(0, trendPointOne);
                                        trindLine.SetPoint(1, trendPointOne);
                                    }
                                }
                            }
                            break;
                        // AdditionalInfo, cast to FibonacciView, picks the level set. fvFull gives
                        // nine percentages from 0 to 423.6; fvBasic gives 0, 38.2, 50 and 61.8.
                        case MouseModes.mmFibonacci:
                            {
                                IAcPanel panel = GetPanelByPoint(e.X, e.Y);
                                AcDrawingMode modes = null;

                                if (panel != null)
                                {
                                    modes = SetDrawingMode(new AcDrawingMode(this, panel.RightAxis, e.X, e.Y, 2, MouseDrawingModes.mmFibonacci, 1), "mmFibonacci.200");
                                    if (modes.Stage == DrawingModeStages.dmsNone)
                                    {
                                        SetDrawingMode(null, "mmFibonacci.201");
                                        modes = null;
                                    }
                                    else
                                    {
                                        Cursor = Cursors.Hand;
                                    }
                                }

                                if (modes == null)
                                {
                                    _modes[MouseModes.mmFibonacci] = false;
                                    break;
                                }
                                if ((FibonacciView)AdditionalInfo == FibonacciView.fvFull)
                                    SelectedObject = modes.Axis.AddFibonacciLine(new List<double> { 0, 23.6, 38.2, 50, 61.8, 100, 161.8, 261.8, 423.6 }, null, modes.OriginalPoints[0],
                                    modes.OriginalPoints[1], new Pen(FontColor), (FibonacciView)AdditionalInfo, _fontColor);
                                if ((FibonacciView)AdditionalInfo == FibonacciView.fvBasic)
                                    SelectedObject = modes.Axis.AddFibonacciLine(new List<double> { 0, 38.2, 50, 61.8 }, null, modes.OriginalPoints[0],
                                    modes.OriginalPoints[1], new Pen(FontColor), (FibonacciView)AdditionalInfo, _fontColor);

                                if (SelectedObject == null)
                                {
                                    _modes[MouseModes.mmFibonacci] = false;
                                    SetDrawingMode(null, "mmFibonacci.202");
                                    break;
                                }

                                // Extremum snapping works as for the trend line: both points move
                                // to the snapped first point.
                                var fibLine = _selectedObject as AcFibonacci;
                                if (fibLine != null)
                                {
                                    var fibLinePointOne = fibLine.GetPoint(0);
                                    if (fibLine.LinkToExtremum && PointToExtremum(fibLine.Axis, ref fibLinePointOne))
                                    {
                                        fibLine.SetPoint(0, fibLinePointOne);
                                        fibLine.SetPoint(1, fibLinePointOne);
                                    }
                                }
                            }
                            break;
                        // Unlike the trend and Fibonacci cases, the active mode is read again with
                        // GetDrawingMode after the attempt. So when the press misses every panel
                        // but a drawing mode is already active, the shape is built from that mode.
                        case MouseModes.mmShape:
                            {
                                IAcPanel panel = GetPanelByPoint(e.X, e.Y);
                                AcDrawingMode modes;
                                if (panel != null)
                                {
                                    modes = SetDrawingMode(new AcDrawingMode(this, panel.RightAxis, e.X, e.Y, 2, MouseDrawingModes.mmShape, 1), "mmShape");
                                    if (modes.Stage == DrawingModeStages.dmsNone)
                                    {
                                        SetDrawingMode(null, "mmShape2");
                                    }
                                    else
                                    {
                                        Cursor = Cursors.Hand;
                                    }
                                }

                                modes = GetDrawingMode();

                                if (modes == null)
                                {
                                    _modes[MouseModes.mmShape] = false;
                                    break;
                                }


                                // The fill is FontColor at alpha 25 out of 255, and the outline
                                // style comes from AdditionalInfo cast to ShapeView.
                                SelectedObject = modes.Axis.AddShape(modes.OriginalPoints[0], modes.OriginalPoints[1], new Pen(FontColor),
                                                                    new AcColorChecked(true, Color.FromArgb(25, FontColor)), (ShapeView)AdditionalInfo, _fontColor);

                                if (SelectedObject == null)
                                {
                                    _modes[MouseModes.mmShape] = false;
                                    SetDrawingMode(null, "mmShape3");
                                    break;
                                }
                            }
                            break;
                        // Like the shape case, this reads the active drawing mode again, so an
                        // existing mode can be used when the press is outside every panel.
                        case MouseModes.mmChannel:
                            {
                                IAcPanel panel = GetPanelByPoint(e.X, e.Y);
                                AcDrawingMode modes;

                                if (panel != null)
                                {
                                    modes = SetDrawingMode(new AcDrawingMode(this, panel.RightAxis, e.X, e.Y, 2,
                                                                             MouseDrawingModes.mmChannel, 1), "mmChannel");
                                    if (modes.Stage == DrawingModeStages.dmsNone)
                                    {
                                        SetDrawingMode(null, "mmChannel2");
                                    }
                                    else
                                    {
                                        Cursor = Cursors.Hand;
                                    }
                                }
                                modes = GetDrawingMode();
                                if (modes == null)
                                {
                                    _modes[MouseModes.mmChannel] = false;
                                    break;
                                }
                                // An equal channel is built from the two original points. A
                                // linear-regression channel gets no points here, only the
                                // standard-deviation method.
                                switch ((ChannelView)AdditionalInfo)
                                {
                                    case ChannelView.channelEqual:
                                        SelectedObject = modes.Axis.AddChannel<AcChannelEqual>(new Pen(FontColor),
                                                                                               _fontColor,
                                                                                               Color.FromArgb(25, _fontColor),
                                                                            modes.OriginalPoints[0],
                                                                            modes.OriginalPoints[1]);
                                        break;
                                    case ChannelView.channelLinearRegression:
                                        SelectedObject =
                                            modes.Axis.AddChannel<AcChannelLinearRegression>(new Pen(FontColor),
                                                                                             _fontColor,
                                                                                             Color.FromArgb(25,
                                                                                                            _fontColor),
                                                                                             ChannelMethod.cmStandardDeviation);
                                        break;
                                }

                                if (SelectedObject == null)
                                {
                                    _modes[MouseModes.mmChannel] = false;
                                    SetDrawingMode(null, "mmChannel3");
                                    break;
                                }

                                (SelectedObject as AcChannel).Additional = 3;

                                // Only the equal channel gets extremum snapping, in the same way
                                // as the trend line.
                                var channelEqual = _selectedObject as AcChannelEqual;
                                if (channelEqual != null)
                                {
                                    var channelPointOne = channelEqual.GetPoint(0);
                                    if (channelEqual.LinkToExtremum && PointToExtremum(channelEqual.Axis, ref channelPointOne))
                                    {
                                        channelEqual.SetPoint(0, channelPointOne);
                                        channelEqual.SetPoint(1, channelPointOne);
                                    }
                                }
                            }
                            break;
                        // The pitchfork takes three points, and its drawing mode is created only
                        // when none is active, so it survives across presses. Each press over a
                        // panel stores its point at index Clicked and then advances Clicked.
                        case MouseModes.mmAndrewsPitchfork:
                            {
                                AcDrawingMode modes = GetDrawingMode();
                                IAcPanel panel = GetPanelByPoint(e.X, e.Y);

                                if (panel != null)
                                {
                                    if (modes == null)
                                    {
                                        modes = SetDrawingMode(new AcDrawingMode(this, panel.RightAxis, e.X, e.Y, 3,
                                                                                 MouseDrawingModes.mmAndrewsPitchfork, 1), "mmAndrewsPitchfork");
                                        if (modes.Stage == DrawingModeStages.dmsNone)
                                        {
                                            SetDrawingMode(null, "mmAndrewsPitchfork2");
                                        }
                                        else
                                        {
                                            Cursor = Cursors.Hand;
                                        }
                                    }

                                    modes.SetPoint(modes.Clicked++, e.X, e.Y);
                                }
                                modes = GetDrawingMode();
                                if (modes == null)
                                {
                                    _modes[MouseModes.mmAndrewsPitchfork] = false;
                                    break;
                                }

                                // The pitchfork is added only while Clicked is below 2. On later
                                // presses, SelectedObject keeps whatever it held before.
                                if (modes.Clicked < 2)
                                {
                                    SelectedObject = modes.Axis.AddAndrewsPitchfork(new Pen(FontColor),
                                                                                modes.OriginalPoints, _fontColor);
                                }

                                if (SelectedObject == null)
                                {
                                    _modes[MouseModes.mmChannel] = false;
                                    SetDrawingMode(null, "mmAndrewsPitchfork3");
                                }
                            }
                            break;
                        // Price and time are found the same way as in text mode. The symbol type
                        // comes from AdditionalInfo cast to ChartingSymbols, at medium size.
                        case MouseModes.mmSymbol:
                            {
                                var screenPoint = PointToClient(Cursor.Position);
                                IAcPanel panel0 = GetPanelByPoint(screenPoint.X,
                                    screenPoint.Y);
                                if (panel0 != null)
                                {
                                    double? priceValue = panel0.RightAxis.GetRoundedValue(screenPoint.Y);
                                    if (priceValue != null)
                                    {
                                        int timeScaling = -1;
                                        long timeValueInSeconds = -1;
                                        long timeValue = GetRealTimeExt(screenPoint.X, Accuracy, ref timeValueInSeconds, ref timeScaling);
                                        if (timeValueInSeconds < 0)
                                            timeValue = GetRealTimeExt(screenPoint.X, 10000, ref timeValueInSeconds, ref timeScaling);
                                        if (timeValueInSeconds >= 0)
                                        {
                                            var axis = panel0.RightAxis;
                                            double? price = axis.GetRoundedValue(screenPoint.Y);

                                            if (price != null)
                                            {
                                                panel0.RightAxis.AddSymbol(_fontColor, timeValueInSeconds, price.Value,
                                                    (ChartingSymbols)AdditionalInfo,
                                                    SymbolsSize.ssMedium, false);
                                            }
                                        }
                                    }
                                }

                                _modes[MouseModes.mmText] = false;
                            }
                            break;
                        // This case builds a super label from the two original points and snaps it
                        // to an extremum like the trend line. As with the shape case, the mode
                        // used is the one active after the attempt.
                        case MouseModes.mmSuperLabel:
                            {
                                IAcPanel panel = GetPanelByPoint(e.X, e.Y);
                                AcDrawingMode modes = GetDrawingMode();
                                if (panel != null)
                                {
                                    modes = SetDrawingMode(new AcDrawingMode(this, panel.RightAxis, e.X, e.Y, 2, MouseDrawingModes.mmSuperLabel, 1), "mmSuperLabel");
                                    if (modes.Stage == DrawingModeStages.dmsNone)
                                    {
                                        SetDrawingMode(null, "mmSuperLabel2");
                                    }
                                    else
                                    {
                                        Cursor = Cursors.Hand;
                                    }
                                }

                                modes = GetDrawingMode();
                                if (modes == null)
                                {
                                    _modes[MouseModes.mmSuperLabel] = false;
                                    break;
                                }


                                SelectedObject = modes.Axis.AddSuperLabel(modes.OriginalPoints[0], modes.OriginalPoints[1], new Pen(FontColor),
                                                                    _fontColor, false);

                                if (SelectedObject == null)
                                {
                                    _modes[MouseModes.mmSuperLabel] = false;
                                    SetDrawingMode(null, "mmSuperLabel3");
                                    break;
                                }

                                var superLabel = _selectedObject as AcSuperLabel;
                                if (superLabel != null)
                                {
                                    var superLabelPointOne = superLabel.GetPoint(0);
                                    if (superLabel.LinkToExtremum && PointToExtremum(superLabel.Axis, ref superLabelPointOne))
                                    {
                                        superLabel.SetPoint(0, superLabelPointOne);
                                        superLabel.SetPoint(1, superLabelPointOne);
                                    }
                                }
                            }
                            break;
                        // Zooming starts a zero-point mode with no axis at the press point. The
                        // cursor is CursorZoom, or Cursors.SizeWE when that is null.
                        case MouseModes.mmZooming:
                            SetDrawingMode(new AcDrawingMode(this, null, e.X, e.Y, 0, MouseDrawingModes.mmZooming, 1), "mmZooming");
                            Cursor = CursorZoom != null ? CursorZoom : Cursors.SizeWE;
                            break;
                        // This branch covers mmNone and every mode without its own case, including
                        // mmHorizontal and mmLabel from DrawingModes.
                        default:
                            var resizingPanel = IsMouseOnDivider(e);
                            // Divider resizing starts only when every panel is visible. It
                            // switches MouseMode to mmResizing and records the panels above and
                            // below the divider.
                            if (resizingPanel != null && VisiblePanelsCount == PanelCounts)
                            {
                                MouseMode = MouseModes.mmResizing;
                                _resizingPanels.TopPanel = resizingPanel.TopPanel;
                                _resizingPanels.BottomPanel = resizingPanel.BottomPanel;
                                Cursor = Cursors.HSplit;
                            }
                            else
                            {
                                // A primitive under the cursor wins. Only when none is found
                                // (osap.IsEmpty) is a series at that position selected instead.
                                var osap = GetObjectAtPosition(e.X, e.Y);
                                SelectedObject = osap.IsEmpty ? GetSeriesAtPosition(e.X, e.Y) : osap.Primitive;

                                AcLinePrimitive acLine = SelectedObject as AcLinePrimitive;
                                Point down = new Point(e.X, e.Y);
                                // ResetCursor receives _whereMouseDown by reference, so it can
                                // move the stored press point for later handling.
                                if (acLine != null && acLine.Created && _whereMouseDown == down)
                                    acLine.ResetCursor(osap.Parameter, ref _whereMouseDown);

                                // A line primitive with a non-negative Parameter goes on to
                                // TryToSetDrawingMide. Among other primitives, only horizontal
                                // lines get their own MouseDown call.
                                if ((SelectedObject is AcLinePrimitive) && (int)osap.Parameter >= 0)
                                {
                                    TryToSetDrawingMide(e, osap);
                                }
                                else if (SelectedObject is AcPrimitive)
                                {
                                    if (SelectedObject is AcHorizontalLine)
                                        (SelectedObject as AcHorizontalLine).MouseDown();
                                }
                                else if (SelectedObject is IAcAggregatedSeries)
                                {
                                    // The series hits under the cursor are narrowed to those
                                    // belonging to the selected aggregate, and the last one of
                                    // these is passed on with the event.
                                    var l1 = IsMouseOnSeries(e.X, e.Y);
                                    var l2 = l1.Where(s => s.Series.Aggregate == SelectedObject).ToList();
                                    if (l2.Count > 0)
                                    {
                                        (SelectedObject as IDrawingForAggregatedSeries).MouseButtonDown(l2.Last(), e);
                                    }
                                }

                                // A selection repaints the control with RefreshControl(5). A miss
                                // starts a mmSearchForSelectedObject0 drawing mode at the press
                                // point instead.
                                if (SelectedObject != null)
                                    RefreshControl(5);
                                else
                                    SetDrawingMode(new AcDrawingMode(this, null, e.X, e.Y, 0, MouseDrawingModes.mmSearchForSelectedObject0, 1),
                                        "search4selected4");
                            }
                            break;
                    }
                }

            }
            catch (Exception err)
            {
                // Any failure during mode handling drops MouseMode to mmNone and is logged under
                // the charting category. OnMouseClick still runs afterwards.
                MouseMode = MouseModes.mmNone;
                LogFileManager.AddError("OnMouseDown exception - ", err, "charting");
            }

            // base.OnMouseDown is not called on this path, so MouseDown subscribers only see
            // margin presses. OnMouseClick is raised here, on the press, for every button that got
            // this far.
            this.OnMouseClick(e);
        }
        #endregion
        #endregion

        #region Члены IChartEngine
        /// <summary>
        /// The indexer reads true only when the chart's MouseMode equals the given mode. Setting it
        /// first clears the current drawing mode, using the mode's name as the tag. Symbol mode
        /// then goes through SetSymbolMode; any other mode sets MouseMode to itself, or to mmNone
        /// when false. Because false always gives mmNone, _modes[mmText] = false while mmLevel is
        /// active also switches mmLevel off.
        /// </summary>
        protected class DrawingModesControl
        {
            private readonly TorlafenChart _chart;
            public DrawingModesControl(TorlafenChart chart)
            {
                _chart = chart;
            }

            public bool this[MouseModes mode]
            {
                get { return _chart.MouseMode == mode; }
                set { SetMouseMode(mode, value); }
            }

            private void SetMouseMode(MouseModes mode, bool value)
            {
                _chart.SetDrawingMode(null, mode.ToString());
                if (mode == MouseModes.mmSymbol)
                    _chart.SetSymbolMode(value, null);
                else
                    _chart.MouseMode = value ? mode : MouseModes.mmNone;
            }
        }

        /// <summary>
        /// Lists twelve modes. mmHorizontal and mmLabel have no case of their own in OnMouseDown
        /// and fall to its default branch.
        /// </summary>
        public static List<MouseModes> DrawingModes = new List<MouseModes>
            {
                MouseModes.mmLevel,
                MouseModes.mmHorizontal,
                MouseModes.mmTrending,
                MouseModes.mmText,
                MouseModes.mmLabel,
                MouseModes.mmFibonacci,
                MouseModes.mmShape,
                MouseModes.mmChannel,
                MouseModes.mmAndrewsPitchfork,
                MouseModes.mmVerical,
                MouseModes.mmSymbol,
                MouseModes.mmSuperLabel
            };

        /// <summary>
        /// Compares calendar dates only: 23:59 followed by 00:01 of the next day gives true, while
        /// 00:00 and 23:59 of the same day give false. Being a static field, it can be replaced for
        /// all charts.
        /// </summary>
        public static Func<DateTime, DateTime, bool> DateChanged = (prev, now) => prev.Date != now.Date;

        /// <summary>
        /// The explicit IChartEngine members forward to the control's own Width and PointToScreen.
        /// </summary>
        int IChartEngine.Width
        {
            get { return this.Width; }
            set { this.Width = value; }
        }

        Point IChartEngine.PointToScreen(Point p)
        {
            return this.PointToScreen(p);
        }

        // установить курсор мыши по умолчанию
        public static Cursor TorlafenDefaultCursor = Cursors.Default;

        #endregion
        #region Объявления

        /// <summary>
        /// A handler receives a value and reports whether to cancel through the out parameter.
        /// Because T is contravariant, a handler written for a base type fits a delegate for a
        /// derived type.
        /// </summary>
        public delegate void CheckoutForCancelDelegate<in T>(T value, out bool cancel);

        #endregion

        /// <summary>
        /// The components container is disposed only when disposing is true, that is, on an
        /// explicit Dispose and not from a finalizer. The base control is disposed in both cases.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the components container, scales the control by font, and turns on ResizeRedraw
        /// so that any resize repaints the whole control.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.AutoScaleMode = AutoScaleMode.Font;
            this.SetStyle(ControlStyles.ResizeRedraw, true);
        }
    }
}
