using System.Collections.Generic;
using System.Drawing;
using ChartEngines;
using ChartEngines.Interfaces;
using SELRABEX.Common.DataStructures;

namespace GUI.Charting
{
    /// <summary>
    /// A trading label on the chart (an order or a position of ElementObject) at a price of its
    /// instrument's series, drawn beside the value axis of that series. The areas set while drawing
    /// (LeftArea, DragArea, DelArea, ComboArea, VisibleArea) are what the mouse is tested against.
    /// Labels that overlap an earlier one are kept in its Hidden list and shown in its combo list.
    /// </summary>
    public abstract class ChartTradingObject
    {
        public RectangleF LeftArea;
        public RectangleF DragArea;
        public Rectangle DelArea;
        public Rectangle ComboArea;
        public Rectangle VisibleArea;

        protected ChartTradingObject(int idFI, object obj, IAcSeries series, double price, int deltaLabels, string subacc)
        {
            IdFI = idFI;
            ElementObject = obj;
            Series = series;
            Price = price;
            DeltaLabels = deltaLabels;
            CodeSubAccount = subacc;
            Hidden = new List<ChartTradingObject>();
        }

        public int IdFI { get; private set; }

        public object ElementObject { get; set; }

        public IAcSeries Series { get; set; }

        public AcValueAxis Axis
        {
            get { return Series != null ? Series.Axis as AcValueAxis : null; }
        }

        public double Price { get; set; }

        /// <summary>
        /// Where the label is being dragged to (null: not dragged).
        /// </summary>
        public double? ShadowPrice { get; set; }

        /// <summary>
        /// How far left of the plot's right edge the labels stand.
        /// </summary>
        public int DeltaLabels { get; set; }

        public string CodeSubAccount { get; private set; }

        public List<ChartTradingObject> Hidden { get; private set; }

        public int HiddenCount
        {
            get { return Hidden.Count; }
        }

        public bool IsExpanded { get; set; }

        public ChartTradingObject GetHiddenByIndex(int index)
        {
            return Hidden[index];
        }

        public string Text
        {
            get { return GetText(); }
        }

        public abstract bool Movable { get; }

        public abstract bool MovePrice(Point pt);

        public abstract bool IsListed(IList<ClientTradePosition> list);

        protected abstract string GetText();

        public abstract bool HasIntersection(IGraphics canvas, ChartTradingObject obj, IAcFont font);

        /// <summary>
        /// Clears the areas of the previous drawing; subclasses draw the label.
        /// </summary>
        public virtual void Draw(IGraphics canvas, Rectangle area, Brush buyBrush, Brush sellBrush, Brush backBrush, Pen linePen, Brush penBrush, IAcFont font, int textWidth,
            Pen countour, Pen closePen)
        {
            LeftArea = RectangleF.Empty;
            DragArea = RectangleF.Empty;
            DelArea = Rectangle.Empty;
        }

        public virtual void DrawHidden(IGraphics canvas, int top, Rectangle del, RectangleF left, RectangleF label,
            Pen linePen, Font font, Brush fontBrush, int textWidht)
        {
        }
    }

    /// <summary>
    /// A trading label being dragged on a chart (the chart's ObjectToDrag): the label, where the
    /// drag began, and whether the mouse still moves it (not while its new price is confirmed).
    /// </summary>
    public class ChartTradingDragObject
    {
        public ChartTradingDragObject(ChartingControl chartControl, ChartTradingObject obj, Point start)
        {
            ChartControl = chartControl;
            Object = obj;
            Start = start;
            MovementEnabled = true;
        }

        public ChartingControl ChartControl { get; private set; }

        public ChartTradingObject Object { get; private set; }

        public Point Start { get; private set; }

        public bool MovementEnabled { get; private set; }

        public void DisableMovement()
        {
            MovementEnabled = false;
        }
    }
}
