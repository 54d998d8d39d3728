/*
 * Draws one pending order on a chart and lets the user drag it to a new price. DrawOneOrder paints
 * a right-axis price label, a BUY/SELL box with the remaining quantity, an order-type tag, an
 * optional cancel cross and, when other orders are collapsed under this one, a dropdown triangle.
 * It stores the hit rectangles it paints in LeftArea, DragArea, DelArea, ComboArea and
 * VisibleArea. MovePrice turns a mouse Y into a price snapped to the series step and keeps it in
 * ShadowPrice, and Draw then paints a translucent copy there. GetArea gives the row rectangle at
 * the order price, which HasIntersection, IsInExpandedArea and GetExpandedRect use to decide
 * overlap and dropdown placement.
 */
using ChartEngines.Interfaces;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;

using Core;

namespace GUI.Charting
{
    public class ChartTradingOrder : ChartTradingObject
    {
        /// <summary>
        /// Chosen once in the constructor; it only changes the colour of the order-type tag, red
        /// when true and blue otherwise.
        /// </summary>
        private readonly bool IsStopPrice = false;

        public ChartTradingOrder(int idFI, object obj, IAcSeries series, double price, bool stop, 
            int deltaLabels, string subacc)
            : base(idFI, obj, series, price, deltaLabels, subacc)
        {
            IsStopPrice = stop;
        }

        /// <summary>
        /// True only when the element is an OrderEntity and OrderSendManager allows its price to be
        /// edited, looked up by NumEDocument.
        /// </summary>
        public override bool Movable
        {
            get   
            {
                OrderEntity order = ElementObject as OrderEntity;
                if (order != null && OrderSendManager.AllowEditOrderPrice(order.NumEDocument))
                    return true;

                return false;
            }
        }

	    /// <summary>
	    /// Returns false when the order may not move, the Y has no value or the value lies outside
	    /// the axis range. On success the snapped price goes to ShadowPrice and the real order
	    /// price is left unchanged.
	    /// </summary>
	    public override bool MovePrice(Point pt)
	    {	    
		    if (!Movable)
			    return false;

		    double? value = Axis.GetValue(pt.Y);
		    if (!value.HasValue)
			    return false;

		    if (value < Axis.FMin || value > Axis.FMax)
			    return false;

            OrderEntity order = ElementObject as OrderEntity;  
		    // With no OrderEntity the move is accepted but ShadowPrice is not touched.
		    if (order == null)
			    return true;

		    // Snaps to the price step, rounding toward the old price. Example with Decimals 2 and
		    // StepPrice 0.05: a value of 101.23 gives rem 0.03. If the order is at 101.50 (moving
		    // down), the result is 101.20. If the order is at 100.00 (moving up), it is 101.23 +
		    // 0.02 = 101.25.
		    if (Series != null)
		    {
			    int sOldNew = Math.Sign((double)value - order.Price); 
			    double newValue = Math.Round((double)value, Series.Decimals);
			    int div = (int)Math.Pow(10, Series.Decimals);
			    double rem = Math.Round(newValue % Series.StepPrice, Series.Decimals);
			    // Floating-point modulo can round to a full step instead of zero, so a remainder
			    // equal to the rounded step also counts as already on the grid. Without a Series
			    // the raw axis value is stored unsnapped.
			    if (rem != 0 && rem != Math.Round(Series.StepPrice, Series.Decimals))
			    {
				     if (sOldNew < 0)
					     value = Math.Round(newValue - rem, Series.Decimals);
				     else
					     value = Math.Round(newValue + (Series.StepPrice - rem), Series.Decimals);
			    }
		    }
		    ShadowPrice = value;
		    return true;
	    }

        /// <summary>
        /// Orders never match an entry in a position list.
        /// </summary>
        public override bool IsListed(IList<ClientTradePosition> list)
        {
            return false;
        }

        /// <summary>
        /// Produces the label text, for example "SELL|5", or "SELL|5(3)" when two orders are hidden
        /// behind this one.
        /// </summary>
        protected override string GetText()
        {
            if (Order == null)
                return "";

            return string.Format("{0}|{1}", Order.BuySell == OrderDirection.Buy ? "BUY" : "SELL", GetRestAndOrderCount());
        }

        

        public OrderEntity Order 
        { 
            get { return ElementObject as OrderEntity;} 
            set { ElementObject = value; }
        }

        public string GetRestAndOrderCount()
        {
            // The bracketed count includes this order itself, so HiddenCount 2 shows "(3)".
            return (HiddenCount <= 0) ? Order.Rest.ToString() : string.Format("{0}({1})", Order.Rest, HiddenCount + 1);
        }

        /// <summary>
        /// Paints the order at the given price, which may be the real or the shadow price. It draws
        /// nothing and leaves the hit areas as they were when the price is off the axis or there is
        /// no order.
        /// </summary>
        public void DrawOneOrder(double price, IGraphics canvas, Rectangle area, Brush buyBrush, Brush sellBrush, Brush backBrush,
            Pen linePen, Brush penBrush, IAcFont font, int textWidth,
            bool shadow, Pen countour, Pen closePen)
        {
            if (price < Axis.FMin || price > Axis.FMax || Order == null)
                return;

            int cab, wyc, top, lef, lht, ylht;
            // The label colour is picked by the sign of BuySell, so a negative value means sell.
            Axis.DrawLabelRight(canvas, Order.BuySell < 0 ? sellBrush : buyBrush, font, price,
                out ylht, out lht, out cab, out wyc, out top, out lef, countour);

            // The box sits DeltaLabels to the left of the plot area. When DeltaLabels exceeds the
            // panel width minus 100, it uses 30% of the width instead. Example: panel width 800
            // and DeltaLabels 750 (more than 700) give an offset of 240.
            LeftArea = new RectangleF(area.Left - (DeltaLabels > (Axis.Panel.Area.Width - 100) ? (int)Math.Ceiling(Axis.Panel.Area.Width * 0.30) : DeltaLabels), top, textWidth + 10, wyc);

            // Connects the right edge of the box to the axis label at the label's Y.
            canvas.DrawLine(linePen, (int)LeftArea.X + (int)LeftArea.Width, ylht, lht, ylht);

            canvas.FillRectangle(Order.BuySell < 0 ? sellBrush : buyBrush, LeftArea);
            canvas.DrawRectangle(countour, Rectangle.Round(LeftArea));

            string text = GetRestAndOrderCount();
            SizeF sz = canvas.MeasureString(text, font.Font);        

            // The quantity is right-aligned inside the box with a 2-pixel margin, and the
            // direction text is left-aligned below.
            canvas.DrawString(text, font.Font, font.Brush, (int)LeftArea.Right - (int)Math.Ceiling(sz.Width) - 2, top);

            string newtext = Order.BuySell == OrderDirection.Buy ? "BUY|" : "SELL|";

            canvas.DrawString(newtext, font.Font, font.Brush, (int)LeftArea.Left + 2, top);

            DragArea = new RectangleF(lht, top, cab, wyc);
            string type = Order.IdOrderType.ToString();
            sz = canvas.MeasureString(type, font.Font);
            int left = (int)LeftArea.X - (int)(sz.Width);
            // Shadow painting uses alpha 100 so the dragged copy shows through.
            Brush backColor = IsStopPrice ? new SolidBrush(shadow ? Color.FromArgb(100, Color.Red) : Color.Red) :
                                           new SolidBrush(shadow ? Color.FromArgb(100, Color.Blue) : Color.Blue);
            canvas.FillRectangle(backColor, left, ylht - (int)(sz.Height / 2) + 1, (int)sz.Width, (int)sz.Height);
            canvas.DrawString(type, font.Font, font.Brush, left, ylht - (int)(sz.Height / 2) + 1);

            int comboLeft = left;
            // The cancel cross is drawn only for orders that can be killed. In that case the
            // dropdown moves left of the cross instead of next to the type tag.
            if (OrderSendManager.IsOrderKillable(Order.NumEDocument))
            {   
                DelArea = new Rectangle((int)left - wyc - 2, top, wyc, wyc);
                canvas.DrawLine(closePen, DelArea.Left + 1, DelArea.Top + 1, DelArea.Right - 1, DelArea.Bottom - 1);
                canvas.DrawLine(closePen, DelArea.Left + 1, DelArea.Bottom - 1, DelArea.Right - 1, DelArea.Top + 1);
                comboLeft = DelArea.Left;
            }

            // ComboArea still holds the rectangle from the previous paint here, because it is only
            // reassigned further down.
            VisibleArea.X = ComboArea.Left;
            VisibleArea.Y = ComboArea.Top;
            VisibleArea.Width = (int)Math.Ceiling(DragArea.Right - ComboArea.Left);

            if (HiddenCount > 0)
            {
                ComboArea = new Rectangle(comboLeft - 2 - wyc, top, wyc, wyc);
                // The outline around the dropdown button is drawn only while the list is expanded.
                if (IsExpanded)
                    canvas.DrawRectangle(linePen, ComboArea);

                // A small downward-pointing triangle inside ComboArea.
                Point[] treug = new Point[]
                {
                    new Point(ComboArea.Left + 2, top + (wyc / 2)),
                    new Point(ComboArea.Left + 2 + (wyc/ 3), top + (wyc / 2) + (wyc / 3)),
                    new Point(ComboArea.Right - 2 - (wyc / 3), top + (wyc / 2) + (wyc / 3)),
                    new Point(ComboArea.Right - 2, top + (wyc / 2)),
                };
                canvas.FillPolygon(penBrush, treug);
                // Height covers at most three rows. Example: HiddenCount 5 with row height 14
                // gives 42.
                VisibleArea.Height = Math.Min(3, HiddenCount) * wyc;
            }
            else
            {
                ComboArea = new Rectangle();
                VisibleArea.Height = wyc;
            }
        }

        /// <summary>
        /// Paints the real order first and the translucent shadow last, so after a drag the stored
        /// hit areas belong to the shadow copy. The passed brushes must be SolidBrush instances,
        /// since the shadow colours are taken from them by cast.
        /// </summary>
        public override void Draw(IGraphics canvas, Rectangle area, Brush buyBrush, Brush sellBrush, Brush backBrush, Pen linePen, Brush penBrush, IAcFont font, int textWidth,
            Pen countour, Pen closePen)
        {
            base.Draw(canvas, area, buyBrush, sellBrush, backBrush, linePen, penBrush, font, textWidth, countour, closePen);
            OrderEntity order = (OrderEntity)ElementObject;

            DrawOneOrder(order.Price, canvas, area, buyBrush, sellBrush, backBrush, linePen, penBrush, font, textWidth, false, countour, closePen);          
            if (ShadowPrice != null)
            {
                Brush bBrush = new SolidBrush(Color.FromArgb(100, ((SolidBrush)buyBrush).Color));
                Brush sBrush = new SolidBrush(Color.FromArgb(100, ((SolidBrush)sellBrush).Color));
                Brush bckBrush = new SolidBrush(Color.FromArgb(100, ((SolidBrush)backBrush).Color));
                Brush fBrush = new SolidBrush(Color.FromArgb(100, ((SolidBrush)penBrush).Color));
                DrawOneOrder((double)ShadowPrice, canvas, area, bBrush, sBrush, bckBrush, linePen, fBrush, font, textWidth, true, countour, closePen);          
            }
        }

        /// <summary>
        /// Paints one row of the expanded list at the given top. It copies the template rectangles,
        /// which are structs, with Y moved to top, so the caller's rectangles are not changed. This
        /// row shows Quantity rather than Rest, plus a framed cross and the price text formatted
        /// with Axis.Format.
        /// </summary>
        public override void DrawHidden(IGraphics canvas, int top, Rectangle del, RectangleF left, RectangleF label,
            Pen linePen, System.Drawing.Font font, Brush fontBrush, int textWidht)
        {
            OrderEntity order = (OrderEntity)ElementObject;

            Rectangle hdel = del;
            hdel.Y = top;

            RectangleF hleft = left;
            hleft.Y = top;

            RectangleF hlabel = label;
            hlabel.Y = top;

            LeftArea = hleft;
            DelArea = hdel;

            canvas.DrawRectangle(linePen, hdel);
            canvas.DrawLine(linePen, hdel.Left, hdel.Top, hdel.Right, hdel.Bottom);
            canvas.DrawLine(linePen, hdel.Left, hdel.Bottom, hdel.Right, hdel.Top);
            
            string newtext = (order.BuySell == OrderDirection.Buy) ? "BUY|" : "SELL|";

            RectangleF nleft = left;
            nleft.Y = top;                
            
            string text = (order.Quantity).ToString();
            SizeF sz = canvas.MeasureString(text, font);
            canvas.DrawString(text, font, fontBrush, (int)nleft.Right - (int)Math.Ceiling(sz.Width) - 2, top + 1);
            canvas.DrawString(newtext, font, fontBrush, (int)nleft.Left + 2, top + 1);

            Axis.DrawPlainTextLabel(canvas, font, fontBrush, top + 1, order.Price.ToString(Axis.Format));
        }

        /// <summary>
        /// Computes a text-high row centred on the order's price Y, as wide as "BUY|". Example: Y
        /// 200 with text height 13 gives top 194 and bottom 207. Returns false and an empty
        /// rectangle when the axis range is not initialised or the price is outside it.
        /// </summary>
        public static bool GetArea(IGraphics canvas, ChartTradingOrder obj, IAcFont font, out Rectangle rect)
        {            
            bool result = false;
            OrderEntity order = (OrderEntity)obj.Order;
            if (obj.Axis.MinMaxInited() && (order.Price >= obj.Axis.FMin && order.Price <= obj.Axis.FMax))
            {
                int y = obj.Axis.GetY(order.Price);
                SizeF sz = canvas.MeasureString("BUY|", font.Font);
                int bottom = (int)(y + (sz.Height / 2)) + 1;
                int top = (int)(y - (sz.Height / 2)) + 1;
                rect = new Rectangle(0, top, (int)sz.Width, bottom - top);
                result = true;
            }
            else
                rect = new Rectangle();

            return result;
        }

        /// <summary>
        /// Overlap test used to group orders drawn on top of each other; obj is cast to
        /// ChartTradingOrder. The code variable records how far the test got, so a caught exception
        /// is logged with that stage, and the method then returns whatever result held before the
        /// failure.
        /// </summary>
        public override bool HasIntersection(IGraphics canvas, ChartTradingObject obj, IAcFont font)
        {
            bool result = false;
            int code = 0;
            try
            {
                Rectangle narea;
                if (GetArea(canvas, this, font, out narea))
                {
                    code = 1;
                    Rectangle oarea;
                    if (GetArea(canvas, (ChartTradingOrder)obj, font, out oarea))
                    {
                        code = 2;
                        result = narea.IntersectsWith(oarea);
                        code = 3;
                    }
                    code = 4;
                }                
                code = 5;
            }
            catch (Exception error)
            {
                LogFileManager.AddError(string.Format("HasIntersection at {0}", code), error, "error");
            }      
      
            return result;
        }
        
        /// <summary>
        /// True when this order's row overlaps expandedArea vertically, with touching edges
        /// counting as overlap.
        /// </summary>
        public bool IsInExpandedArea(IGraphics canvas, IAcFont font, Rectangle expandedArea)
        {
            Rectangle comboArea;

			if (GetArea(canvas, this, font, out comboArea))
			{
                return ((comboArea.Bottom >= expandedArea.Top) && (comboArea.Top <= expandedArea.Bottom));
			}
			return false;
        }

        /// <summary>
        /// Sums the row heights of up to three hidden orders, and rth receives the height of the
        /// last row counted. A hidden order whose price is off the axis is removed from Hidden. i
        /// is not advanced then, and the limit is re-clamped to the shrinking list. Example: three
        /// rows of 13 give a height of 39.
        /// </summary>
        public Rectangle GetExpandedRect(IGraphics canvas, Rectangle bott, IAcFont font, out int rth)
        {
            rth = 0;
            int high = 0;
            int max = Math.Min(HiddenCount, 3);
            int i = 0;
            Rectangle comboArea;
            while (i < max)
            {
                Rectangle area;
                if (GetArea(canvas, (ChartTradingOrder)GetHiddenByIndex(i), font, out area))
                {
                    rth = area.Height;
                    high += area.Height;
                    i++;
                }
                else
                {
                    this.Hidden.RemoveAt(i);
                    max = Math.Min(max, HiddenCount);
                }
            }
            // The list opens below the dropdown button and spans to the right edge of DragArea. If
            // that would pass the bottom of bott, it opens above the button instead.
            comboArea = new Rectangle(ComboArea.Right, ComboArea.Bottom, (int)DragArea.Right - ComboArea.Right, high);
            if (bott.Bottom < comboArea.Bottom)
                comboArea = new Rectangle(ComboArea.Right, ComboArea.Top - high, (int)DragArea.Right - ComboArea.Right, high);
            return comboArea;
        }
    }
}
