/*
 * Draws a client trading position as up to two arrow-shaped labels, long and short, at its
 * accounting price UchPrice. The constructor picks UchPrice from the position fields matching the
 * board's currency and direction. Draw then calls DrawPos once per side, and each drawn side
 * overwrites the shared hit areas. Positions cannot be dragged, and IsListed and Equals decide
 * whether a position object still matches incoming data.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using ChartEngines.Interfaces;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;

using Core;

namespace GUI.Charting
{
    public class ChartTradingPosition : ChartTradingObject
    {
        /// <summary>
        /// Accounting price shared by both labels. It is set once in the constructor, and zero
        /// means nothing is drawn.
        /// </summary>
        private double UchPrice;
        /// <summary>
        /// Reused outline of the arrow label, rewritten on every DrawPos call.
        /// </summary>
        private Point[] Body = new Point[5];

        public ChartTradingPosition(int idFI, object obj, IAcSeries series, double price, 
            int deltaLabels, string subacc)
            : base(idFI, obj, series, price, deltaLabels, subacc)
        {      
            ClientTradePosition pos = (ClientTradePosition)ElementObject;
            MarketBoardEntity board = DataStorageShared.GetMarketBoard(idFI);
            if (board != null)
            {
                // A positive TorgPos takes the long price for the board's currency; zero or
                // negative takes the short one. Example: TorgPos -3 on a RUB board uses
                // UchPriceShortRur.
                switch ((TsObjectCurrency)board.IdObjectCurrency)
                {
                    case TsObjectCurrency.RUB:
                    {
                        UchPrice = pos.TorgPos > 0 ? pos.UchPriceLongRur : pos.UchPriceShortRur;
                        break;
                    }
                    case TsObjectCurrency.USD:
                    {
                        UchPrice = pos.TorgPos > 0 ? pos.UchPriceLongUsd : pos.UchPriceShortUsd;
                        break;
                    }
                    case TsObjectCurrency.EUR:
                    {
                        UchPrice = pos.TorgPos > 0 ? pos.UchPriceLongEur : pos.UchPriceShortEur;
                        break;
                    }
                    case TsObjectCurrency.CHF:
                    {
                        UchPrice = pos.TorgPos > 0 ? pos.UchPriceLongChf : pos.UchPriceShortChf;
                        break;
                    }
                    case TsObjectCurrency.GBP:
                    {
                        UchPrice = pos.TorgPos > 0 ? pos.UchPriceLongGbp : pos.UchPriceShortGbp;
                        break;
                    }
                }
            }

            // Covers a missing board, a currency not listed above, or a zero price for that
            // currency.
            if (UchPrice == 0)
                UchPrice = pos.UchPriceConvertedToLiquidMarketCur;
        }

        public override bool Equals(object obj)
        {
            // Returns false unless obj is a ChartTradingPosition. Equality means the same instrument
            // and the same TorgPos.
            ChartTradingPosition pos = obj as ChartTradingPosition;
            if (pos == null)
                return false;
            return pos.IdFI == this.IdFI && pos.ClientPosition.TorgPos == this.ClientPosition.TorgPos;
        }
        /// <summary>
        /// Positions cannot be dragged, and MovePrice always refuses.
        /// </summary>
        public override bool Movable
        {
            get { return false; }
        }

        public override bool MovePrice(Point pt)
        {
            return false;
        }

        /// <summary>
        /// Draws the long and short labels at the same UchPrice, with the buy and sell brushes,
        /// only after the axis range is initialised. When both sides are drawn, the short side's
        /// hit areas are the ones kept.
        /// </summary>
        public override void Draw(IGraphics canvas, Rectangle area, Brush buyBrush, Brush sellBrush, Brush backBrush, Pen linePen, Brush penBrush, IAcFont font, int textWidth,
            Pen countour, Pen closePen)
        {
            base.Draw(canvas, area, buyBrush, sellBrush, backBrush, linePen, penBrush, font, textWidth, countour, closePen);

            ClientTradePosition pos = ElementObject as ClientTradePosition;
            if (Axis.MinMaxInited())
            {
                DrawPos(canvas, area, buyBrush, backBrush, linePen, font, UchPrice, pos.LongPosition, textWidth, true, countour, closePen);
                DrawPos(canvas, area, sellBrush, backBrush, linePen, font, UchPrice, pos.ShortPosition, textWidth, false, countour, closePen);
            }     
        }

        /// <summary>
        /// Skips a side when the price is zero, the size rounds to zero at two decimals (for
        /// example 0.004), or the price is off the axis. Note that the out values come back in a
        /// different order from the one ChartTradingOrder uses.
        /// </summary>
        public void DrawPos(IGraphics canvas, Rectangle area, Brush brush, Brush backBrush, Pen linePen, IAcFont font, double price, double pos, int textWidth, bool isLong, Pen countour, Pen closePen)
        {
            int top = int.MinValue;
            int lef = area.Left;
            int cab = 10;
            int wyc = 10;
            int ylht = 0;
            int ybot = 0;
            if (price == 0)
                return;
            if (Math.Round(pos, 2) == 0)
                return;
            if (price < Axis.FMin)
                return;
            if (price > Axis.FMax)
                return;
            Axis.DrawLabelRight(canvas, brush, font, price,
                out top, out lef, out cab, out wyc, out ylht, out ybot, countour);                     
            
            int ytop = top - (wyc / 2);
            int ybott = top + (wyc / 2);

            // The same left offset rule as for orders: DeltaLabels, or 30% of the panel width when
            // DeltaLabels is within 100 pixels of that width.
            int xleft = area.Left - (DeltaLabels > (Axis.Panel.Area.Width - 100) ? (int)Math.Ceiling(Axis.Panel.Area.Width * 0.30) : DeltaLabels);
            int xright = area.Right;

            string text = (isLong ? "LONG|" : "SHORT|") + pos;
            SizeF sz = canvas.MeasureString(text, font.Font);

            // Moves the label further left by the width of the TypeLimit resource image.
            xleft = xleft - ProjectResources.TypeLimit.Size.Width;

            // The label is at least 40 pixels wide (a minimum of 30 plus 10 padding).
            LeftArea = new RectangleF(xleft, ytop, Math.Max(30, sz.Width) + 10, wyc);
            canvas.DrawLine(linePen, (int)LeftArea.X + (int)LeftArea.Width, top, lef, top);

            Rectangle rec = new Rectangle(xleft, ytop, (int)LeftArea.Width, (int)LeftArea.Height);
            int half = (int)LeftArea.Height / 2;
            // Five points form a box whose left end is a point at mid-height, with each slanted
            // edge spanning half the label height.
            Body[0].X = xleft;
            Body[0].Y = ytop + half;

            Body[1].X = xleft + half;
            Body[1].Y = ytop;

            Body[2].X = xleft + (int)LeftArea.Width;
            Body[2].Y = ytop;

            Body[3].X = xleft + (int)LeftArea.Width;
            Body[3].Y = ytop + (int)LeftArea.Height;

            Body[4].X = xleft + half;
            Body[4].Y = ytop + (int)LeftArea.Height;

            canvas.FillPolygon(brush, Body);
            canvas.DrawPolygon(countour, Body);

            canvas.DrawString(text, font.Font, font.Brush, (int)LeftArea.Right - (int)Math.Ceiling(sz.Width) - 2, ylht);

            DragArea = new RectangleF(lef, ytop, cab, wyc);

            // The cancel cross occupies a wyc-sized square just left of the arrow tip.
            DelArea = new Rectangle(xleft - wyc, ylht, wyc, wyc);

            canvas.DrawLine(closePen, (xleft - wyc + 1), ylht + 1, xleft - 1, ybot - 1);
            canvas.DrawLine(closePen, (xleft - wyc + 1), ybot - 1, xleft - 1, ylht + 1);            
        }

        public override bool HasIntersection(IGraphics canvas, ChartTradingObject obj, IAcFont font)
        {
            ClientSubAccPositionEntity pos = ElementObject as ClientSubAccPositionEntity;
            bool result = false;
            if (Axis.MinMaxInited())
            {
                if ((pos.UchPrice >= Axis.FMin) && (pos.UchPrice <= Axis.FMax))
                {
                    int y = Axis.GetY(pos.UchPrice);
                }
            }

            return result;
        }

        /// <summary>
        /// Formats as series caption, then the subaccount code, then the label text, for example
        /// "caption = code - text".
        /// </summary>
        public override string ToString()
        {
            return string.Format("{1} = {0} - {2}", this.CodeSubAccount, Series.Caption, Text);
        }

        public ClientTradePosition ClientPosition
        { get { return ElementObject as ClientTradePosition; } }

        /// <summary>
        /// Matches on account, object, balance instrument and subaccount, ignoring the position
        /// sizes.
        /// </summary>
        public override bool IsListed(IList<ClientTradePosition> list)
        {
            return list.Any(x => x.IdAccount == ClientPosition.IdAccount &&
                                 x.IdObject == ClientPosition.IdObject &&
                                 x.IdFiBalance == ClientPosition.IdFiBalance &&                                 
                                 x.IdSubAccount == ClientPosition.IdSubAccount               
                                );
        }

        /// <summary>
        /// Returns null when the position or series is missing. Otherwise the base price is the
        /// converted accounting price, and the label offset comes from the chart.
        /// </summary>
        public static ChartTradingPosition BuildPosition(int idFI, ClientTradePosition position,
                        IAcSeries series, IChartEngine chart)
        {
            ChartTradingPosition result = null;
            if (position != null && series != null)
            {
                result = new ChartTradingPosition(idFI, position, series, 
                            position.UchPriceConvertedToLiquidMarketCur, chart.DeltaLabels, position.CodeSubAccount);                
            }
            return result;
        }

        /// <summary>
        /// Uses invariant culture, so 1.5 always prints as "1.5".
        /// </summary>
        protected override string GetText()
        {
            if (ClientPosition == null)
                return "";
            return ClientPosition.LongPosition.ToString(CultureInfo.InvariantCulture);            
        }
    }
}
