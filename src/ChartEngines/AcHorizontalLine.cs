/*
 * Draws and hit-tests a horizontal level at a fixed value on one value axis, spanning the full
 * width of that axis' panel. GetScreenY decides both drawing and hit-testing: a hidden line, an
 * axis whose range is not set, or a value outside that range gives no screen y, so the level is
 * neither painted nor picked. The pen comes from the owner series when UseOwnersPen is set. The
 * level is saved as a '|' separated config string.
 */
using System;
using System.Drawing;
using System.Globalization;
using ChartEngines.Interfaces;

namespace ChartEngines
{
    /// <summary>
    /// Horizontal level at a fixed value across its panel; a series (Owner) may own it and lend it
    /// its pen.
    /// </summary>
    public class AcHorizontalLine : AcLinePrimitive
    {
        [EditableProperty("Значение", "Value", null, 0, 210, 23, false, "")]
        public double Value { get; set; }

        [EditableProperty("Стиль", "Style", null, 10, 210, 23, false, "")]
        public IAcPen VirtualPen
        {
            get { return GetVirtualPen(); }
            set { SetVirtualPen(value); }
        }

        public Pen Pen
        {
            get { return GetPen(); }
            set { SetPen(value); }
        }

        /// <summary>
        /// A hidden level is neither drawn nor hit.
        /// </summary>
        public bool Visible { get; set; } = true;

        /// <summary>
        /// Draw with the owner series' pen rather than the line's own.
        /// </summary>
        public bool UseOwnersPen { get; set; }

        public AcHorizontalLine(IChartEngine chart, IAcValueAxis axis, double value, IAcAggregatedSeries owner, Color color, int penWidth, ExtLineStyles penStyle)
            : base(chart, axis, color, penWidth, penStyle)
        {
            PrimitiveType = PrimitiveTypes.HorizontalLevel;
            Value = value;
            Owner = owner;
        }

        public AcHorizontalLine Copy()
        {
            // The style is read back from the current pen's dash style, so a DashDotDot pen copies
            // as DashDot. Visible is not copied, so the copy starts visible.
            return new AcHorizontalLine(Chart, Axis, Value, Owner, Color, Width, AcPen.ExtStyleFromPattern(Pen)) { UseOwnersPen = UseOwnersPen };
        }

        public override DetailedPrimitiveType DetailedPrimitiveType
        {
            get { return DetailedPrimitiveType.HorizontalLine; }
        }

        protected override int TotalPoints
        {
            get { return -1; }
        }

        private Pen DrawingPen
        {
            // The owner is asked for a pen for this particular line. The line's own pen is used
            // when the owner returns null, when UseOwnersPen is off, or when there is no owner.
            get { return UseOwnersPen && Owner != null ? Owner.GetPen(this) ?? Pen : Pen; }
        }

        private bool GetScreenY(out int y)
        {
            y = 0;
            // Example: with FMin 100 and FMax 200, a value of 250 gives false, so the level is
            // neither drawn nor hittable. Values exactly at FMin or FMax still count.
            if (!Visible || Axis == null || !Axis.MinMaxInited() || Value > Axis.FMax || Value < Axis.FMin)
            {
                return false;
            }
            y = Axis.GetY(Value);
            return true;
        }

        public override void Draw(IGraphics canvas)
        {
            int y;
            if (GetScreenY(out y))
            {
                Rectangle area = Axis.Panel.Area;
                canvas.DrawLine(DrawingPen, area.Left, y, area.Right, y);
                if (IsSelected)
                {
                    // The selection mark is a 4 by 4 square on the line, at the horizontal middle
                    // of the panel.
                    canvas.DrawRectangle(DrawingPen, area.Left + area.Width / 2 - 2, y - 2, 4, 4);
                }
            }
            OnPrimitiveWasDrawn();
        }

        public override bool HasPointOnMe(int x, int y)
        {
            int ly;
            // A hit needs the point inside the panel and no more than LocationLapse pixels above
            // or below the line.
            return GetScreenY(out ly) && Axis.Panel.Area.Contains(x, y) && Math.Abs(ly - y) <= TorlafenChart.LocationLapse;
        }

        public override PartsOfPrimitive CheckPoint(int x, int y)
        {
            return HasPointOnMe(x, y) ? PartsOfPrimitive.Line : PartsOfPrimitive.Empty;
        }

        public override PrimitiveAtMousePosition AtPosition(int x, int y)
        {
            return HasPointOnMe(x, y) ? new PrimitiveAtMousePosition(this, PartsOfPrimitive.Line) : PrimitiveAtMousePosition.Empty;
        }

        public override void MouseDown()
        {
            base.MouseDown(MouseModes.mmAxis, null);
        }

        public override AcPoint[] GetLimits()
        {
            return new AcPoint[] { Chart.CreatePoint(Chart.GetVisibleStart(), Value, false), Chart.CreatePoint(Chart.GetVisibleEnd(), Value, false) };
        }

        public override string ToString()
        {
            return string.Format("Уровень ({0})", Value);
        }

        /// <summary>
        /// "value|panel|axis|pen".
        /// </summary>
        public override string ToConfigString(bool addType)
        {
            // The pen string adds its own '|' fields, so the tail reads
            // value|panel|axis|argb|width|style. For example, 150.5|0|1|-16777216|1| is followed
            // by the style number for an opaque black pen of width 1. The value uses the invariant
            // culture, so the decimal point does not depend on the locale.
            return base.ToConfigString(addType) + Value.ToString(CultureInfo.InvariantCulture) + "|" +
                Axis.Panel.PanelIndex.ToString() + "|" + Axis.AxisIndex.ToString() + "|" + VirtualPen.ToString();
        }
    }
}
