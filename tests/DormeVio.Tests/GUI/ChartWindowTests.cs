using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Core.DataAggregation;
using DevExpress.Utils.Drawing;
using DormeVio.Tests.Core;
using SELRABEX.Common.DataStructures;
using Xunit;
using GUI;
using GUI.Charting;
using EntityType = SELRABEX.Common.Helpers.EntityType;

namespace DormeVio.Tests.GUI
{
    /// <summary>
    /// The chart window as the start menu opens it: its caption buttons, its link group, its
    /// right-click menu, its live bars and the toolbar indicators it adds.
    /// </summary>
    public class ChartWindowTests
    {
        private const int IdFi = 991301;

        public ChartWindowTests()
        {
            CoreSetup.Prepare();
        }

        private static AllTradeEntity Trade(int idFi, int minute, double price, long tradeNo, long qty = 1, OrderDirection side = OrderDirection.Buy)
        {
            return new AllTradeEntity { IdFI = idFi, TradeTime = new DateTime(2024, 3, 4, 10, 0, 0).AddMinutes(minute), Price = price, Qty = qty, TradeNo = tradeNo, BuySell = side };
        }

        /// <summary>
        /// A chart of the instrument (5-minute bars from the trades): in a window as Создать окно > График
        /// makes it, or on a bare form as the other chart tests do.
        /// </summary>
        private static ChartingControl OpenChart(int idFi, int bars, bool window = true)
        {
            DataAggregator.Instance.SubscribeToAggregate(idFi, 5, DataPointsEnum.OHLCV);
            for (int i = 0; i < bars; i++)
                DataAggregator.Instance.AddTrade(Trade(idFi, i * 5, 100 + (i % 3) * 2 - (i % 2), idFi * 100L + i, 10 + i, i % 2 == 0 ? OrderDirection.Buy : OrderDirection.Sell));
            var form = window ? new BaseForm(FormType.Chart, new Filter(idFi), false, false) { Width = 2400 } : new BaseForm();
            var chart = window ? (ChartingControl)form.control : new ChartingControl(form, DataAggregator.Instance, null);
            form.Filter = new Filter(idFi);
            return chart;
        }

        internal static void Click(ADFormPainter painter, ToolBarAction action)
        {
            var button = painter.CustomButtons.First(b => b.Action.Action == action);
            var at = new MouseEventArgs(MouseButtons.Left, 1, button.ButtonRectangle.X + 2, button.ButtonRectangle.Y + 2, 0);
            painter.OnMouseDown(at);
            painter.OnMouseUp(at);
        }

        // The chart's caption holds its toolbar (instrument, timeframe, drawing tools,
        // indicators, trading); a press on a tool turns its drawing mode on, the timeframe
        // button opens the list of timeframes.
        [Fact]
        public void Caption_buttons_reach_the_chart()
        {
            var chart = OpenChart(IdFi, 3);
            var painter = (ADFormPainter)chart.BaseForm.ActualFormPainter;
            painter.InitCustomButtons();
            using (var bitmap = new Bitmap(2400, 30))
            using (var g = Graphics.FromImage(bitmap))
                painter.DrawButtons(new GraphicsCache(g), false);

            var actions = painter.CustomButtons.Select(b => b.Action.Action).ToList();
            Assert.Contains(ToolBarAction.SymbolForChart, actions);
            Assert.Contains(ToolBarAction.ChartMenuTimeframes, actions);
            Assert.Contains(ToolBarAction.Indicators, actions);

            Click(painter, ToolBarAction.Level);
            Assert.True(chart.CheckMode(ToolBarAction.Level));
            Click(painter, ToolBarAction.ChartMenuTimeframes);
            Assert.True(chart.PeriodsStrip.Visible);
            Assert.Contains(chart.PeriodsStrip.Items.Cast<ToolStripItem>(), i => i.Text == "1 час");
            chart.PeriodsStrip.Close();
        }

        // A window of the chart's link group that picks another instrument makes it the chart's.
        [Fact]
        public void Link_group_changes_the_instrument()
        {
            var chart = OpenChart(IdFi + 1, 3);
            DataAggregator.Instance.SubscribeToAggregate(IdFi + 2, 5, DataPointsEnum.OHLCV);
            DataAggregator.Instance.AddTrade(Trade(IdFi + 2, 0, 50, 1));

            ((IGroupOutsideSelection)chart).GroupInstrument = IdFi + 2;

            Assert.Equal(IdFi + 2, chart.GetMaster().IdFI);
        }

        // Торговля on, a working order of the chart's instrument is labelled in its trading area.
        [Fact]
        public void Trading_on_draws_the_order_on_the_chart()
        {
            var chart = OpenChart(IdFi + 8, 30);
            chart.BaseForm.Size = new Size(900, 600);
            var handle = chart.Handle;
            var order = new OrderEntityEx { NumEDocument = IdFi + 8, Price = 101, BuySell = OrderDirection.Buy, Quantity = 1, Rest = 1, IdOrderStatus = OrderStatus.Accepted };
            typeof(ChartingControl).GetMethod("OrdersManager_OrderUpdatedByIdFI", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(chart, new object[] { IdFi + 8, null, order });
            var shown = chart.ActiveOrders.Values.Single();

            chart.OrderModule.TradingStateChanged();
            Paint(chart.ChartEngine).Dispose();
            Assert.False(shown.LeftArea.IsEmpty, "the order is not drawn");
        }

        // Создать окно > График, closed: ADCore's table-loaded call (process-wide) calls the chart no
        // more, so a window opened after it still gets its call.
        [Fact]
        public void A_closed_chart_leaves_the_table_loaded_call_to_later_windows()
        {
            var chart = OpenChart(IdFi + 9, 3);
            var handle = chart.Handle;
            chart.BaseForm.Close();
            chart.BaseForm.Dispose();
            var called = new System.Threading.ManualResetEventSlim();
            Action<EntityType> later = t => { if (t == EntityType.AllowedDiscountTypeEntity) called.Set(); };
            global::Core.ADCore.Instance.OnTableLoadedDelayed += later;
            try
            {
                global::Core.ADCore.Instance.NotifyOnTableLoaded(EntityType.AllowedDiscountTypeEntity);
                Assert.True(called.Wait(10000), "the window opened after the closed chart gets no call");
            }
            finally
            {
                global::Core.ADCore.Instance.OnTableLoadedDelayed -= later;
            }
        }

        private static readonly System.Threading.ManualResetEventSlim StaticHandlerCalled = new System.Threading.ManualResetEventSlim();

        private static void StaticHandler(EntityType type)
        {
            if (type == EntityType.AllowedDiscountTypeEntity)
                StaticHandlerCalled.Set();
        }

        // ADCore's table-loaded call reaches a static handler (one with no object) too.
        [Fact]
        public void The_table_loaded_call_reaches_a_static_handler()
        {
            global::Core.ADCore.Instance.OnTableLoadedDelayed += StaticHandler;
            try
            {
                global::Core.ADCore.Instance.NotifyOnTableLoaded(EntityType.AllowedDiscountTypeEntity);
                Assert.True(StaticHandlerCalled.Wait(10000), "the static handler gets no call");
            }
            finally
            {
                global::Core.ADCore.Instance.OnTableLoadedDelayed -= StaticHandler;
            }
        }

        // A right click on the chart asks its window for the menu, which then holds the chart's items.
        [Fact]
        public void Right_click_opens_the_windows_menu()
        {
            var chart = OpenChart(IdFi + 3, 3);
            Point? asked = null;
            chart.ShowPopup += p => asked = p;

            typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(chart.ChartEngine, new object[] { new MouseEventArgs(MouseButtons.Right, 1, 10, 10, 0) });

            Assert.NotNull(asked);
            Assert.Contains(chart.popupMenuBase.ItemLinks.Cast<DevExpress.XtraBars.BarItemLink>(),
                l => l.Item.Caption == "Настройки" && l.Item.Visibility == DevExpress.XtraBars.BarItemVisibility.Always);
        }

        // Список… in the caption, an indicator's row selected and one press on Свойства: the list widens to show the
        // indicator's settings beside it, all within the shown list on the screen.
        [Fact]
        public void Object_list_shows_the_selected_indicators_settings()
        {
            var chart = OpenChart(IdFi + 13, 20);
            var sma = chart.Action4Indicator(new ToolBarActionAndData(ToolBarAction.IndSMA, null, AdSubMenus.asmUnused), chart.GetMaster());
            var painter = (ADFormPainter)chart.BaseForm.ActualFormPainter;
            painter.InitCustomButtons();
            using (var bitmap = new Bitmap(2400, 30))
            using (var g = Graphics.FromImage(bitmap))
                painter.DrawButtons(new GraphicsCache(g), false);

            Click(painter, ToolBarAction.ListOfObjects);
            var popup = SignedInTerminal.Field<ObjectPropertiesPopup>(chart, "objectsList");
            var list = SignedInTerminal.Field<DevExpress.XtraBars.PopupControlContainer>(popup, "pccObjectsList");
            var tree = SignedInTerminal.Field<DevExpress.XtraTreeList.TreeList>(popup, "tlObjectsList");
            var settings = SignedInTerminal.Field<Control>(popup, "pnlControls");
            SignedInTerminal.WaitFor(() => false, 300);
            // the row is picked with the pointer on it, as a click picks it
            var row = tree.Nodes.ToList().FindIndex(n => n.GetValue(1) == sma);
            Cursor.Position = tree.PointToScreen(new Point(40, tree.ItemHeight * row + tree.ItemHeight / 2));
            tree.Selection.Add(tree.Nodes.ElementAt(row));
            SignedInTerminal.Field<Button>(popup, "sbProperties").PerformClick();
            SignedInTerminal.WaitFor(() => false, 300);

            Rectangle shown = list.Parent.Bounds, panel = settings.RectangleToScreen(settings.ClientRectangle);
            bool open = popup.ShowProperties;
            // disposed here: a painted control left to its finalizer makes Mono time out at the runner's unload
            list.HidePopup();
            list.Dispose();
            Assert.True(open);
            Assert.True(shown.Contains(panel), panel + " is not within the list " + shown);
            Assert.True(Screen.FromRectangle(shown).WorkingArea.Contains(shown), shown + " is off the screen");
        }

        // A trade after the chart opened updates its last bar, and one of a later period adds a bar by itself.
        [Fact]
        public void Trades_make_live_bars()
        {
            var chart = OpenChart(IdFi + 4, 3, false);
            var handle = chart.Handle;
            var master = chart.GetMaster();
            ChartEngines.Interfaces.IAcValue first, last;

            DataAggregator.Instance.AddTrade(Trade(IdFi + 4, 11, 120, 9001));
            Assert.True(chart.ChartEngine.TryGetFirstAndLastPoints4Series(master.SystemId, out first, out last));
            Assert.Equal(3, chart.ChartEngine.PointsCount);
            Assert.Equal(120d, ((OhlcvDataPointEntity)last.Value).High);

            DataAggregator.Instance.AddTrade(Trade(IdFi + 4, 16, 90, 9002));
            Assert.True(chart.ChartEngine.TryGetFirstAndLastPoints4Series(master.SystemId, out first, out last));
            Assert.Equal(4, chart.ChartEngine.PointsCount);
            Assert.Equal(90d, ((OhlcvDataPointEntity)last.Value).Close);
            Assert.Equal(new DateTime(2024, 3, 4, 10, 15, 0), last.Time);
        }

        // Scrolled back a screen, the chart keeps its bars while new ones come; В конец then shows every bar up to the newest.
        // With an SMA on it, after the screen back the SMA follows the bars shown, not the ones drawn before, and reaches the newest bar.
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void Scrolled_back_chart_keeps_its_bars_until_the_end(bool withIndicator)
        {
            int idFi = IdFi + (withIndicator ? 14 : 13);
            var start = DateTime.Today.AddDays(-1);
            DataAggregator.Instance.SubscribeToAggregate(idFi, 5, DataPointsEnum.OHLCV);
            for (int i = 0; i < 280; i++)
                DataAggregator.Instance.AddTrade(new AllTradeEntity { IdFI = idFi, TradeTime = start.AddMinutes(i * 5), Price = 100 + i % 7, Qty = 1, TradeNo = i + 1 });
            var chart = OpenChart(idFi, 0, false);
            var handle = chart.Handle;
            var sma = withIndicator ? (ComplexIndicator)chart.Action4Indicator(new ToolBarActionAndData(ToolBarAction.IndSMA, null, AdSubMenus.asmUnused), chart.GetMaster()) : null;
            var drawn = new SortedList<long, DataPoint>();
            Func<DateTime> lastDrawn = () =>
            {
                Paint(chart.ChartEngine).Dispose();
                chart.GetDrawingPoints(chart.GetMaster().SystemId, drawn);
                return drawn.Values.Last().DateTime;
            };
            ChartEngines.Interfaces.IAcValue first, last;
            Action<DateTime> smaEndsAt = time => { if (sma != null) Assert.Equal(time, chart.ChartEngine.TryGetFirstAndLastPoints4Series(sma.GetAllSeries().First.Value, out first, out last) ? last.Time : DateTime.MinValue); };
            chart.ToolBarItemChecked(new ToolBarActionAndData(ToolBarAction.NavigationDoubleBack, null, AdSubMenus.asmUnused), true, true);
            var shown = lastDrawn();
            Assert.True(shown < start.AddMinutes(279 * 5), "not scrolled back");
            smaEndsAt(shown);

            for (int i = 280; i < 282; i++)
                DataAggregator.Instance.AddTrade(new AllTradeEntity { IdFI = idFi, TradeTime = start.AddMinutes(i * 5), Price = 90, Qty = 1, TradeNo = i + 1 });
            Assert.Equal(shown, lastDrawn());

            chart.ToolBarItemChecked(new ToolBarActionAndData(ToolBarAction.NavigationLast, null, AdSubMenus.asmUnused), true, true);
            Assert.Equal(start.AddMinutes(281 * 5), lastDrawn());
            Assert.All(drawn.Keys.Zip(drawn.Keys.Skip(1), (a, b) => b - a), d => Assert.Equal(300L, d));
            smaEndsAt(start.AddMinutes(281 * 5));
        }

        // The toolbar's Stochastic and bid/ask volume are drawn on the bars; a saved ATR is built again with its period.
        [Fact]
        public void Toolbar_stochastic_bidask_volume_and_saved_atr()
        {
            var chart = OpenChart(IdFi + 5, 20, false);
            var master = chart.GetMaster();
            ChartEngines.Interfaces.IAcValue first, last;

            var stochastic = (ComplexIndicator)chart.Action4Indicator(new ToolBarActionAndData(ToolBarAction.IndStoch, null, AdSubMenus.asmUnused), master);
            Assert.IsType<ciStochastic>(stochastic);
            Assert.True(chart.ChartEngine.TryGetFirstAndLastPoints4Series(stochastic.GetAllSeries().First.Value, out first, out last));
            Assert.InRange(last.ValueAsDouble, 0.0, 100.0);

            var bidAsk = (ComplexIndicator)chart.Action4Indicator(new ToolBarActionAndData(ToolBarAction.IndBidAskVolume, null, AdSubMenus.asmUnused), master);
            Assert.IsType<ciBidAskVolume>(bidAsk);
            Assert.True(chart.ChartEngine.TryGetFirstAndLastPoints4Series(bidAsk.GetAllSeries().First.Value, out first, out last));
            var lastBar = DataAggregator.Instance.GetNLastPoints(chart, master.IdFI, 5, DataPointsEnum.OHLCV, 1, 10, null, false).Last.Value as OhlcvDataPointEntity;
            Assert.Equal(lastBar.Volume - 2 * lastBar.VolumeAsk, last.ValueAsDouble);

            var atr = (ciATR)chart.Action4Indicator(new ToolBarActionAndData(ToolBarAction.IndATR, null, AdSubMenus.asmUnused), master);
            atr.Period = 7;
            var again = ChartingControl.BuildIndicator(chart, master, new IndicatorDefinition(atr));
            Assert.Equal(7d, Assert.IsType<ciATR>(again).Period);
        }

        // A drawn figure's settings (the chart's Настройки on the figure) show its editors: the
        // Графические объекты page lists it expanded, with a labelled row for each of its settings.
        [Fact]
        public void Figure_settings_show_its_editors()
        {
            var chart = OpenChart(IdFi + 7, 30);
            chart.BaseForm.Size = new Size(900, 600);
            var engine = chart.ChartEngine;
            Paint(engine).Dispose();
            int x = engine.GetXByIndex(3), y = engine.ChartPanels.Values[0].Top + 100;
            chart.DoSomeDrawing(ToolBarAction.Trend);
            Mouse(engine, "Down", x, y);
            Mouse(engine, "Move", x + 200, y + 60);
            Mouse(engine, "Up", x + 200, y + 60);

            string[] shown = null;
            var timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                var dialog = Application.OpenForms.OfType<ChartFormPreferences>().FirstOrDefault();
                if (dialog == null)
                    return;
                timer.Stop();
                try
                {
                    var item = SignedInTerminal.Field<TorlafenList>(dialog, "torlafenList").Items.Single();
                    shown = item.Height > item.CollapsedHeight + 40 ? item.ContainerPanel.Controls.OfType<GUIObjectPropertiesControl>().Where(c => !c.IsDisposed)
                        .SelectMany(c => c.Controls.OfType<DevExpress.XtraEditors.LabelControl>()).Where(l => l.Visible).Select(l => l.Text).ToArray() : new string[0];
                    // Вправо ticked and applied: the trend is a ray and stays on the chart.
                    ((CheckBox)item.ContainerPanel.Controls.Find("chkRayRight", true).Single()).Checked = true;
                    SignedInTerminal.Field<Button>(dialog, "simpleButtonApply").PerformClick();
                }
                finally
                {
                    dialog.Close();
                }
            };
            timer.Start();
            chart.CallEditSettigs(chart.GetAllPrimitives(null).Single(), new Point(10, 10));
            Assert.Equal(new[] { "Влево", "Вправо", "Последнее знач." }, shown);
            Assert.True(((ChartEngines.AcTrendSimple)chart.GetAllPrimitives(null).Single()).RayRight);
        }

        internal static void Mouse(Control control, string what, int x, int y)
        {
            typeof(Control).GetMethod("OnMouse" + what, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(control, new object[] { new MouseEventArgs(MouseButtons.Left, what == "Move" ? 0 : 1, x, y, 0) });
        }

        internal static Bitmap Paint(Control engine)
        {
            var bitmap = new Bitmap(engine.Width, engine.Height);
            using (var g = Graphics.FromImage(bitmap))
                typeof(Control).GetMethod("OnPaint", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(engine, new object[] { new PaintEventArgs(g, engine.ClientRectangle) });
            return bitmap;
        }

        // A drawing tool chosen, a drag over the bars draws its figure from the press to the
        // release: the trend line is painted between them.
        [Fact]
        public void Drawing_tools_draw_by_dragging()
        {
            var chart = OpenChart(IdFi + 6, 30);
            chart.BaseForm.Size = new Size(900, 600);
            var engine = chart.ChartEngine;
            Paint(engine).Dispose();
            int x1 = engine.GetXByIndex(3), x2 = engine.GetXByIndex(20), y1 = engine.ChartPanels.Values[0].Top + 100, y2 = y1 + 60;

            // The trend from its caption button, the Fibonacci levels from the chart's drawing menu.
            foreach (var tool in new[] { ToolBarAction.Trend, ToolBarAction.DrawFibonacciRetracements })
            {
                if (tool == ToolBarAction.Trend)
                    chart.DoSomeDrawing(tool);
                else
                    typeof(ToolStripItem).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(
                        chart.StandardPrimitivesStrip.Items.Cast<ToolStripItem>().Single(i => ((ToolBarActionAndData)i.Tag).Action == tool),
                        new object[] { new MouseEventArgs(MouseButtons.Left, 1, 2, 2, 0) });
                Mouse(engine, "Down", x1, y1);
                Mouse(engine, "Move", x2, y2);
                Mouse(engine, "Up", x2, y2);
                Assert.False(chart.CheckMode(tool));
                if (tool != ToolBarAction.Trend)
                    continue;
                using (var bitmap = Paint(engine))
                    Assert.True(Enumerable.Range(-2, 5).Any(d => bitmap.GetPixel((x1 + x2) / 2, (y1 + y2) / 2 + d).GetBrightness() < 0.3), "the trend line is not painted");
            }

            // The figures as the chart's settings list them (Графические объекты).
            var drawn = chart.GetAllPrimitives(null).Cast<ChartEngines.AcLinePrimitive>().ToList();
            Assert.Equal(new[] { "AcTrendSimple", "AcFibonacciLevels" }, drawn.Select(p => p.GetType().Name).OrderByDescending(n => n));
            foreach (var line in drawn)
            {
                Assert.True(line.GetPoint(1).X > line.GetPoint(0).X, line + " has no length");
                Assert.True(line.GetPoint(1).Y < line.GetPoint(0).Y, line + " does not go down");
            }
        }

        // Настройки: Инструменты lists the instrument's style and colours, and a bull candle colour
        // applied there is the chart's; Основные and Сводка list their settings.
        [Fact]
        public void Settings_pages_list_and_apply()
        {
            var chart = OpenChart(IdFi + 10, 30);
            var master = chart.GetMaster();
            Func<Control, string[]> rows = c => c.Controls.OfType<GUIObjectPropertiesControl>().Where(p => p.Visible && !p.IsDisposed)
                .SelectMany(p => p.Controls.OfType<DevExpress.XtraEditors.LabelControl>()).Where(l => l.Visible).Select(l => l.Text).ToArray();
            string[] series = null, main = null, summary = null;
            var timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                var dialog = Application.OpenForms.OfType<ChartFormPreferences>().FirstOrDefault();
                if (dialog == null)
                    return;
                timer.Stop();
                try
                {
                    var item = dialog.torlafenList.Items.Single(i => i.Tag == master);
                    item.Expanded = true;
                    series = rows(item.ContainerPanel);
                    ((ExtendedColorEdit)item.ContainerPanel.Controls.Find("clrUpColor", true).Single()).Color = Color.Blue;
                    SignedInTerminal.Field<DevExpress.XtraEditors.SimpleButton>(dialog, "simpleButtonApply").PerformClick();
                    var tree = SignedInTerminal.Field<DevExpress.XtraTreeList.TreeList>(dialog, "treeListObjects");
                    tree.FocusedNode = tree.Nodes[0];
                    main = rows(dialog.torlafenList);
                    tree.FocusedNode = tree.Nodes[6];
                    summary = rows(dialog.torlafenList);
                }
                finally
                {
                    dialog.Close();
                }
            };
            timer.Start();
            chart.CallEditSettigs(master, new Point(10, 10));
            Assert.Equal(new[] { "Линия", "Бычья свеча", "Медвежья свеча", "Отображение", "Контур", "Последнее знач." }, series);
            Assert.Equal(Color.Blue, chart.ChartEngine.Series[master.SystemId].UpColor);
            Assert.Equal(new[] { "Фон", "Шрифт", "Сетка" }, main);
            Assert.Equal(new[] { "Шрифт названий", "Шрифт значений", "Фон", "Рамка" }, summary);
        }

        // Копировать в буфер on the chart puts its picture (the bars, not a blank one) on the clipboard.
        [Fact]
        public void Copy_puts_the_charts_picture_on_the_clipboard()
        {
            var chart = OpenChart(IdFi + 11, 30);
            chart.BaseForm.Size = new Size(900, 600);
            Clipboard.Clear();
            chart.CopyToClipboard();
            Assert.True(Clipboard.ContainsImage(), "no picture on the clipboard");
            // Mono's Clipboard.GetImage gives nothing back in the process that set it: the picture is read where Mono keeps it
            var store = typeof(Form).Assembly.GetType("System.Windows.Forms.XplatUIX11").GetField("Clipboard", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            using (var picture = new Bitmap((Image)store.GetType().GetMethod("GetImage").Invoke(store, null)))
                Assert.True(Enumerable.Range(0, picture.Width).Select(x => picture.GetPixel(x, picture.Height / 2)).Distinct().Count() > 1, "the picture is blank");
        }

        // Таймфрейм > день: the time axis draws its bound date label (the daily date drawer is the
        // minor one, the major one stays null).
        [Fact]
        public void Daily_chart_draws_its_bound_date()
        {
            var chart = OpenChart(IdFi + 12, 3, false);
            var handle = chart.Handle;
            typeof(ToolStripItem).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(
                chart.PeriodsStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == "день"), new object[] { new MouseEventArgs(MouseButtons.Left, 1, 2, 2, 0) });
            for (int day = 1; day < 6; day++)
                DataAggregator.Instance.AddTrade(Trade(IdFi + 12, day * 1440, 100 + day, (IdFi + 12) * 100L + 50 + day));
            var engine = chart.ChartEngine;
            Paint(engine).Dispose();
            using (var bitmap = Paint(engine))
            {
                var bounds = Rectangle.Round(SignedInTerminal.Field<System.Drawing.Drawing2D.GraphicsPath>(engine, "_rightPath").GetBounds());
                var colours = new HashSet<int>();
                for (int x = Math.Max(0, bounds.Left + 1); x < bounds.Right - 1; x++)
                    for (int y = bounds.Top + 1; y < bounds.Bottom - 1; y++)
                        colours.Add(bitmap.GetPixel(x, y).ToArgb());
                Assert.True(colours.Count > 1, "the bound date label is empty");
            }
        }

        // Рисование shows the drawing panel with the drawing group's tools: its Прямоугольник and
        // a drag over the bars draw a rectangle; Рисование again hides the panel.
        [Fact]
        public void Drawing_panel_draws_a_rectangle()
        {
            var chart = OpenChart(IdFi + 9, 30, false);
            using (var host = new Form { Size = new Size(900, 600) })
            {
                chart.Dock = DockStyle.Fill;
                host.Controls.Add(chart);
                host.Show();
                var engine = chart.ChartEngine;
                var drawing = new ToolBarActionAndData(ToolBarAction.EnableDrawing, null, AdSubMenus.asmUnused);
                chart.ToolBarItemChecked(drawing, true, true);
                var bar = SignedInTerminal.Field<Control>(chart, "DrawingBar");
                Assert.True(bar.Visible, "no drawing panel");

                bar.Controls.OfType<Button>().Single(b => b.Text == "Прямоугольник").PerformClick();
                Paint(engine).Dispose();
                int x = engine.GetXByIndex(3), y = engine.ChartPanels.Values[0].Top + 100;
                Mouse(engine, "Down", x, y);
                Mouse(engine, "Move", x + 200, y + 60);
                Mouse(engine, "Up", x + 200, y + 60);
                Assert.IsType<ChartEngines.AcShapeRectangle>(chart.GetAllPrimitives(null).Single());

                chart.ToolBarItemChecked(drawing, true, true);
                Assert.False(bar.Visible, "the drawing panel stays");
            }
        }
    }

    /// <summary>The chart's trading on the stand-in's market (a signed-in terminal).</summary>
    [Collection("Signed-in terminal")]
    public class ChartTradingTests
    {
        public ChartTradingTests(SignedInTerminal signedIn)
        {
        }

        // The chart's Новая заявка (its menu item and its order panel's button) opens the order
        // ticket with the chart's instrument; a limit sent from it is the chart's active order,
        // which its panel's Снять заявки cancels.
        [Fact]
        public void Order_from_the_chart_is_shown_and_cancelled_there()
        {
            const int sber = 1001;
            using (var chartForm = new BaseForm(FormType.Chart, new Filter(sber), false, false))
            using (var ticketForm = BaseForm.BuildForm(FormType.NewOrder, chartForm.Filter))
            {
                var chart = (ChartingControl)chartForm.control;
                var handle = chart.Handle;
                var ticket = Assert.IsType<NewOrderControl>(ticketForm.control);
                Assert.Equal(sber, ticket.GroupInstrument);
                var selection = SignedInTerminal.Field<NewOrderInstrumentSelection>(ticket, "newOrderInstrumentSelection");
                Assert.Equal(sber, SignedInTerminal.Field<AggregateSymbolControl>(selection, "symbolEdit").Symbol);

                ticket.GroupSubAccount = FrontEnd.Market.IdSubAccount;
                selection.BuySell = OrderDirection.Buy;
                selection.PriceLimit = 100;
                var number = ticket.SendOrder();
                Assert.NotNull(number);
                Func<OrderEntityEx> order = () => global::Core.OrdersManager.Instance.GetOrderByClientNumEDocument(number);
                Assert.True(SignedInTerminal.WaitFor(() => order() != null && chart.ActiveOrders.Values.Any(o => o.Order.NumEDocument == order().NumEDocument)), "the order is not on the chart");
                // a chart opened after it shows it once Торговля is on
                using (var laterForm = new BaseForm(FormType.Chart, new Filter(sber), false, false))
                {
                    var later = (ChartingControl)laterForm.control;
                    handle = later.Handle;
                    Assert.True(SignedInTerminal.WaitFor(() => later.GetMasters().Count > 0), "the later chart has no instrument");
                    later.OrderModule.TradingStateChanged();
                    Assert.True(SignedInTerminal.WaitFor(() => later.ActiveOrders.Values.Any(o => o.Order.NumEDocument == order().NumEDocument)), "a working order is not on a later chart");
                }

                chart.OrderModule.DoCancel();
                Assert.True(SignedInTerminal.WaitFor(() => order().IdOrderStatus == OrderStatus.Cancelled && chart.ActiveOrders.Values.Count == 0), "the order is not cancelled from the chart");
            }
        }

        // Торговля on, an SBER order drawn; Инструмент GAZP: the chart holds no SBER order (Снять
        // заявки has none to cancel); back on SBER it holds it again and cancels it.
        [Fact]
        public void Chart_orders_follow_its_instrument()
        {
            using (var chartForm = new BaseForm(FormType.Chart, new Filter(1001), false, false))
            {
                var chart = (ChartingControl)chartForm.control;
                var handle = chart.Handle;
                chart.OrderModule.TradingStateChanged();
                var number = global::Core.OrderSendManager.SendOrder(global::Core.OrderSendManager.TryCreateOrder(OrderType.Limit, OrderDirection.Buy, 1001, SignedInTerminal.Login + "-000", 1, new[] { 100.0 }, true, LifeTime.Day));
                Func<bool> shown = () => chart.ActiveOrders.Values.Any(o => o.Order.ClientNumEDocument == number);
                Assert.True(SignedInTerminal.WaitFor(shown), "the order is not on the chart");
                chartForm.Filter = new Filter(1002);
                Assert.Empty(chart.ActiveOrders.Values.Where(o => o.IdFI == 1001));
                chartForm.Filter = new Filter(1001);
                Assert.True(shown(), "the order is not on the chart again");
                chart.OrderModule.DoCancel();
                Assert.True(SignedInTerminal.WaitFor(() => global::Core.OrdersManager.Instance.GetOrderByClientNumEDocument(number).IdOrderStatus == OrderStatus.Cancelled), "not cancelled");
            }
        }

        // With no other window on GAZP the chart asks for its trades: a trade of the market is its
        // last bar; closed, it lets them go.
        [Fact]
        public void Chart_brings_and_lets_go_its_instruments_trades()
        {
            const int gazp = 1002;
            AllTradeEntity last = null;
            global::Core.OnMarketTradesEvent seen = t => { if (t.IdFI == gazp) last = t; };
            global::Core.MarketTradesManager.Instance.OnMarketTrades += seen;
            try
            {
                using (var chartForm = new BaseForm(FormType.Chart, new Filter(gazp), false, false))
                {
                    var chart = (ChartingControl)chartForm.control;
                    var handle = chart.Handle;
                    ChartEngines.Interfaces.IAcValue first, bar;
                    Assert.True(SignedInTerminal.WaitFor(() => last != null && chart.ChartEngine.TryGetFirstAndLastPoints4Series(chart.GetMaster().SystemId, out first, out bar)
                        && ((OhlcvDataPointEntity)bar.Value).Close == last.Price), "no live bar");

                    chartForm.Close();
                    chartForm.Dispose();
                    SignedInTerminal.WaitFor(() => false, 1500);
                    last = null;
                    SignedInTerminal.WaitFor(() => false, 2500);
                    Assert.Null(last);
                }
            }
            finally
            {
                global::Core.MarketTradesManager.Instance.OnMarketTrades -= seen;
            }
        }

        // GAZP picked with the chart's Инструмент goes to its link group: a linked trades window follows.
        [Fact]
        public void Picked_instrument_goes_to_the_link_group()
        {
            using (var chartForm = new BaseForm(FormType.Chart, new Filter(1001), false, false))
            using (var trades = new BaseForm(FormType.MarketTrades, new Filter(1001), false, false))
            {
                var chart = (ChartingControl)chartForm.control;
                chartForm.LinkGroup = trades.LinkGroup = BaseForm.LinkGroupEnum.Red;
                chartForm.Show();
                chartForm.Width = 2400;
                var painter = (ADFormPainter)chartForm.ActualFormPainter;
                painter.InitCustomButtons();
                using (var bitmap = new Bitmap(2400, 30))
                using (var g = Graphics.FromImage(bitmap))
                    painter.DrawButtons(new GraphicsCache(g), false);
                var timer = new System.Windows.Forms.Timer { Interval = 200 };
                timer.Tick += (s, e) =>
                {
                    var picker = Application.OpenForms.Cast<Form>().SelectMany(f => f.Controls.OfType<InstrumentsControl>()).FirstOrDefault();
                    if (picker == null)
                        return;
                    timer.Stop();
                    typeof(InstrumentsControl).GetMethod("Choose", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(picker, new object[] { new[] { 1002 } });
                };
                timer.Start();
                ChartWindowTests.Click(painter, ToolBarAction.SymbolForChart);

                Assert.Equal(1002, chart.GetMaster().IdFI);
                Assert.Equal(1002, ((IGroupOutsideSelection)trades.control).GroupInstrument);
            }
        }

        // SBER, then GAZP on the chart: its series, in the legend and Настройки > Оси, is GAZP.
        [Fact]
        public void Series_name_follows_the_instrument()
        {
            using (var chartForm = new BaseForm(FormType.Chart, new Filter(1001), false, false))
            {
                var chart = (ChartingControl)chartForm.control;
                chartForm.Filter = new Filter(1002);
                Assert.Equal("Ось [GAZP=Shares]", chart.ChartEngine.Series[chart.GetMaster().SystemId].Axis.ToString());
            }
        }

        // A buy filled on the chart's instrument is the position of its order panel: Закрыть
        // позицию sends the closing order and the position goes to 0.
        [Fact]
        public void Chart_closes_its_instruments_position()
        {
            const int sber = 1001;
            using (var chartForm = new BaseForm(FormType.Chart, new Filter(sber), false, false))
            {
                var chart = (ChartingControl)chartForm.control;
                var handle = chart.Handle;
                var positions = global::Core.Managers.PositionManager.Instance.Positions;
                Func<double> held = () => { lock (positions.Locker) return positions.Values.Where(p => p.IdObject == 101).Sum(p => p.TorgPos); };
                var buy = global::Core.OrderSendManager.TryCreateOrder(OrderType.Market, OrderDirection.Buy, sber, SignedInTerminal.Login + "-000", 2, null, true, LifeTime.Day);
                global::Core.OrderSendManager.SendOrder(buy);
                Assert.True(SignedInTerminal.WaitFor(() => held() != 0 && chart.OrderModule.Position == held() / 10), "the chart has not the position " + held());

                chart.OrderModule.DoClose();
                Assert.True(SignedInTerminal.WaitFor(() => held() == 0 && chart.OrderModule.Position == 0), "the position is not closed from the chart: " + held());
            }
        }

        // An SBER chart window with its bars and Торговля on.
        private static ChartingControl TradingChart(BaseForm chartForm)
        {
            var chart = (ChartingControl)chartForm.control;
            var handle = chart.Handle;
            Assert.True(SignedInTerminal.WaitFor(() => chart.ChartEngine.PointsCount > 0), "no bars");
            chart.OrderModule.TradingStateChanged();
            return chart;
        }

        // The price axis set by hand (its Мин. / Макс. значение) to show the labels, and painted.
        private static void ShowPrices(Control engine, ChartEngines.AcValueAxis axis, double low, double high)
        {
            axis.Mode = ChartEngines.ValueAxisModes.Manual;
            axis.LowBound = new ChartEngines.Interfaces.AcValueWithCheck(low, true);
            axis.UpperBound = new ChartEngines.Interfaces.AcValueWithCheck(high, true);
            ChartWindowTests.Paint(engine).Dispose();
        }

        // Торговля on, a limit's label dragged down its price axis asks its new price (OK edits it at
        // the market); its × cancels it there.
        [Fact]
        public void Order_label_is_dragged_to_a_new_price_and_cancelled_with_its_cross()
        {
            using (var chartForm = new BaseForm(FormType.Chart, new Filter(1001), false, false) { Size = new Size(900, 600) })
            {
                var chart = TradingChart(chartForm);
                var engine = chart.ChartEngine;
                var number = global::Core.OrderSendManager.SendOrder(global::Core.OrderSendManager.TryCreateOrder(OrderType.Limit, OrderDirection.Buy, 1001, SignedInTerminal.Login + "-000", 1, new[] { 200.0 }, true, LifeTime.Day));
                Func<OrderEntityEx> order = () => global::Core.OrdersManager.Instance.GetOrderByClientNumEDocument(number);
                Func<ChartTradingOrder> label = () => chart.ActiveOrders.Values.FirstOrDefault(o => o.Order.ClientNumEDocument == number);
                Assert.True(SignedInTerminal.WaitFor(() => label() != null), "the order is not on the chart");
                ShowPrices(engine, label().Axis, 100, 300);
                int x = (int)label().DragArea.X + 5, y = (int)(label().DragArea.Y + label().DragArea.Height / 2);
                // a press released where it began leaves the label and the chart's mouse free
                ChartWindowTests.Mouse(engine, "Down", x, y);
                ChartWindowTests.Mouse(engine, "Up", x, y);
                Assert.Null(chart.ObjectToDrag);
                ChartWindowTests.Mouse(engine, "Down", x, y);
                ChartWindowTests.Mouse(engine, "Move", x, y + 40);
                ChartWindowTests.Mouse(engine, "Up", x, y + 40);

                var confirmation = SignedInTerminal.Field<global::GUI.Controls.OrderConfirmationControl>(ChartManager.Instance.OrderMoveConfirmation, "OrderConfirmation");
                var price = (double)SignedInTerminal.Field<DevExpress.XtraEditors.SpinEdit>(confirmation, "EPrice2").Value;
                Assert.InRange(price, 100, 199.99);
                SignedInTerminal.Field<Button>(confirmation, "buttonOk").PerformClick();
                Assert.True(SignedInTerminal.WaitFor(() => order().Price == price && label()?.Price == price), "the price is not edited: " + order().Price);
                Assert.Null(chart.ObjectToDrag);

                ChartWindowTests.Paint(engine).Dispose();
                var cross = label().DelArea;
                ChartWindowTests.Mouse(engine, "Down", cross.X + cross.Width / 2, cross.Y + cross.Height / 2);
                Assert.True(SignedInTerminal.WaitFor(() => order().IdOrderStatus == OrderStatus.Cancelled), "the order is not cancelled");
            }
        }

        // Торговля on, a limit's label dragged down its price axis (SBER's step is 0.01, one unit of
        // its two decimals, so every price under the pointer is on a step): the new price is the one
        // under the pointer, not a step lower.
        [Fact]
        public void Order_label_dragged_down_takes_the_price_under_the_pointer()
        {
            using (var chartForm = new BaseForm(FormType.Chart, new Filter(1001), false, false) { Size = new Size(900, 600) })
            {
                var chart = TradingChart(chartForm);
                var number = global::Core.OrderSendManager.SendOrder(global::Core.OrderSendManager.TryCreateOrder(OrderType.Limit, OrderDirection.Buy, 1001, SignedInTerminal.Login + "-000", 1, new[] { 200.0 }, true, LifeTime.Day));
                Func<ChartTradingOrder> label = () => chart.ActiveOrders.Values.FirstOrDefault(o => o.Order.ClientNumEDocument == number);
                Assert.True(SignedInTerminal.WaitFor(() => label() != null), "the order is not on the chart");
                ShowPrices(chart.ChartEngine, label().Axis, 100, 300);
                int x = (int)label().DragArea.X + 5, y = (int)label().DragArea.Bottom;
                for (int i = 0; i < 60; i++)
                {
                    Assert.True(label().MovePrice(new Point(x, y + i)));
                    Assert.Equal(Math.Round(label().Axis.GetValue(y + i).Value, 2), Math.Round(label().ShadowPrice.Value, 2));
                }
                label().ShadowPrice = null;
                chart.OrderModule.DoCancel();
                Assert.True(SignedInTerminal.WaitFor(() => global::Core.OrdersManager.Instance.GetOrderByClientNumEDocument(number).IdOrderStatus == OrderStatus.Cancelled), "not cancelled");
            }
        }

        // Торговля on, a long position is labelled at its price: its × asks to close it, and Yes
        // sells it at the market.
        [Fact]
        public void Position_label_closes_the_position_with_its_cross()
        {
            using (var chartForm = new BaseForm(FormType.Chart, new Filter(1001), false, false) { Size = new Size(900, 600) })
            {
                var chart = TradingChart(chartForm);
                var engine = chart.ChartEngine;
                global::Core.OrderSendManager.SendOrder(global::Core.OrderSendManager.TryCreateOrder(OrderType.Market, OrderDirection.Buy, 1001, SignedInTerminal.Login + "-000", 1, null, true, LifeTime.Day));
                Assert.True(SignedInTerminal.WaitFor(() => chart.ActivePosition?.ClientPosition.TorgPos > 0), "no long position on the chart");
                ShowPrices(engine, chart.ActivePosition.Axis, 100, 400);
                // drawn once its price has come
                Assert.True(SignedInTerminal.WaitFor(() => { ChartWindowTests.Paint(engine).Dispose(); return !chart.ActivePosition.DelArea.IsEmpty; }), "the position is not labelled");

                var timer = new System.Windows.Forms.Timer { Interval = 200 };
                timer.Tick += (s, e) => Application.OpenForms.Cast<Form>().Where(f => f.Text == "Позиция").ToList().ForEach(f => f.DialogResult = DialogResult.Yes);
                timer.Start();
                var cross = chart.ActivePosition.DelArea;
                ChartWindowTests.Mouse(engine, "Down", cross.X + cross.Width / 2, cross.Y + cross.Height / 2);
                timer.Stop();
                Assert.True(SignedInTerminal.WaitFor(() => chart.ActivePosition.ClientPosition.TorgPos == 0 && chart.OrderModule.Position == 0), "the position is not closed");
            }
        }
    }
}
