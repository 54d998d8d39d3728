using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using ChartEngines;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;

namespace GUI.Charting
{
    /// <summary>
    /// Up, down and line colours of a master series (one entry of a chart's master colour table).
    /// </summary>
    public class CandleColors
    {
        public CandleColors(Color line, Color up, Color down)
        {
            Line = line;
            Up = up;
            Down = down;
        }

        public Color Line { get; set; }
        public Color Up { get; set; }
        public Color Down { get; set; }
    }

    /// <summary>
    /// Line and fill colours a kind of drawing (primitive) gets on a chart.
    /// </summary>
    public class PrimitiveColors
    {
        public Color Line { get; set; }
        public Color Fill { get; set; }
    }

    /// <summary>
    /// A live point that came while the chart was busy, kept to be drawn later.
    /// </summary>
    public class CachedPoint
    {
        public int IdFI { get; set; }
        public DataPointsEnum PointType { get; set; }
        public DataPoint Point { get; set; }
    }

    /// <summary>
    /// Data of the "100/500 candles" interval buttons: how many candles to show.
    /// </summary>
    public class ChartIntervalData
    {
        public ChartIntervalData(int candles)
        {
            Candles = candles;
        }

        public int Candles { get; private set; }
    }

    /// <summary>
    /// The interval a chart shows: its kind and, for a start-finish interval, the dates; kept in
    /// chart templates (Save / the node constructor).
    /// </summary>
    public class IntervalDescription
    {
        public IntervalDescription(IntervalType type, int? count)
        {
            Type = type;
            Count = count;
        }

        public IntervalDescription(XmlElement node, string name)
        {
            Type = (IntervalType)XmlConfig.ReadValue(node, name + ".Type", 0);
            int count = XmlConfig.ReadValue(node, name + ".Count", -1);
            Count = count >= 0 ? (int?)count : null;
        }

        public IntervalType Type { get; set; }
        public int? Count { get; set; }

        public void Save(XmlConfig config, XmlElement node, string name)
        {
            config.AppendNode(node, name + ".Type", (int)Type);
            config.AppendNode(node, name + ".Count", Count ?? -1);
        }
    }

    /// <summary>
    /// What the chart shows for its volume profile: on/off and the grouping of prices.
    /// </summary>
    public class VolumeProfileDefinition
    {
        public bool Visible { get; set; }
        public int Grouping { get; set; } = 1;
        public bool SeventyPercents { get; set; }
        public bool GroupingWasEdited { get; set; }
        public AcInteger BarWidth { get; set; } = new AcInteger(30);
        public bool ShowPriceForMaxVolume { get; set; }
    }

    /// <summary>
    /// The time axis of a chart as the chart's settings show it: its font.
    /// </summary>
    public class AcTimeLine
    {
        private readonly ChartingControl chart;

        public AcTimeLine(ChartingControl chart)
        {
            this.chart = chart;
        }

        [EditableProperty("Шрифт", "Шрифт оси времени", null, 1, 120, 23, false, "")]
        public AcFont Font
        {
            get { return chart._chartEngine.TimeLineFont as AcFont; }
            set { chart._chartEngine.TimeLineFont = value; }
        }

        public override string ToString()
        {
            return "Ось времени";
        }
    }

    /// <summary>
    /// Colours of the trading labels on a chart (buy, sell, their background), as the chart's
    /// settings show them.
    /// </summary>
    public class TradingArea
    {
        public TradingArea(ChartingControl chart)
        {
            Chart = chart;
            BuyColor = Color.FromArgb(0, 150, 0);
            SellColor = Color.FromArgb(200, 0, 0);
            BackColor = Color.White;
        }

        public ChartingControl Chart { get; private set; }

        [EditableProperty("Покупка", "Цвет заявок на покупку", null, 1, 120, 23, false, "")]
        public Color BuyColor { get; set; }

        [EditableProperty("Продажа", "Цвет заявок на продажу", null, 2, 120, 23, false, "")]
        public Color SellColor { get; set; }

        [EditableProperty("Фон", "Фон меток", null, 3, 120, 23, false, "")]
        public Color BackColor { get; set; }
    }

    /// <summary>
    /// Hands the messages other windows send to a chart (selected robot, indicators to update) to
    /// the chart.
    /// </summary>
    public class ChartingMessageProcessor
    {
        public ChartingMessageProcessor(ChartingControl chart)
        {
            Chart = chart;
        }

        public ChartingControl Chart { get; private set; }
    }

    /// <summary>
    /// The trading panel of a chart: order counters, the chosen order type and sub-account, and
    /// the callbacks the chart gives it for its buttons.
    /// </summary>
    public class ChartOrderModule : UserControl
    {
        private readonly ComboBox orderTypes = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };

        public ChartOrderModule()
        {
            Width = 120;
            // Its buttons do what the chart gives them (a Dock Top control added later lies above the earlier ones).
            AddButton("Закрыть всё", () => DoKill);
            AddButton("Перевернуть", () => DoReverse);
            AddButton("Закрыть позицию", () => DoClose);
            AddButton("Снять заявки", () => DoCancel);
            AddButton("Новая заявка", () => DoSend);
            Controls.Add(orderTypes);
            orderTypes.SelectedIndexChanged += (s, e) => SetSelectedOrderTypeChanged?.Invoke();
        }

        private void AddButton(string text, Func<Action> action)
        {
            var button = new Button { Text = text, Dock = DockStyle.Top, Height = 26 };
            button.Click += (s, e) => action()?.Invoke();
            Controls.Add(button);
        }

        public ChartingControl Owner { get; set; }
        public int SellOrders { get; set; }
        public int BuyOrders { get; set; }
        public double Position { get; set; }
        public Func<double> PriceStep { get; set; }
        public OrderType SelectedOrderType { get; set; }
        public string SelectedSubAccount { get; set; }
        public Action<MouseEventArgs> MouseMoved { get; set; }
        public Action AllowOrdersChanged { get; set; }
        public Action AllowTradesChanged { get; set; }
        public Action AllowPositionChanged { get; set; }
        public event Action AllowIdeaChanged;
        public Action TradingStateChanged { get; set; }
        public Action DoCancel { get; set; }
        public Action DoSend { get; set; }
        public Action DoClose { get; set; }
        public Action DoReverse { get; set; }
        public Action DoKill { get; set; }
        public Action PriceChanged { get; set; }
        public Action SellStateChanged { get; set; }
        public Action SlippageChanged { get; set; }
        public Action StopPriceChanged { get; set; }
        public Action SetSelectedOrderTypeChanged { get; set; }

        public void FillOrderTypeCombo(System.Collections.IEnumerable types)
        {
            orderTypes.Items.Clear();
            if (types == null)
                return;
            foreach (var type in types)
                orderTypes.Items.Add(type);
        }

        protected void RaiseAllowIdeaChanged()
        {
            AllowIdeaChanged?.Invoke();
        }
    }
}
