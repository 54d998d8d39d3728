using System;
using System.Drawing;
using ChartEngines.Interfaces;

namespace ChartEngines
{
    /// <summary>
    /// Base of every drawing tool placed on a chart: it belongs to a chart and a value axis, has a
    /// colour, can be selected, draws itself, answers hit tests and writes itself to text.
    /// </summary>
    public abstract class AcPrimitive : IAcPrimitive, IPrimitiveOfChart, IElementOfChart
    {
        private Color _color;

        public IChartEngine Chart { get; private set; }

        public IAcValueAxis Axis { get; set; }

        /// <summary>
        /// The series the primitive belongs to; null for one a user drew (only those are saved).
        /// </summary>
        public IAcAggregatedSeries Owner { get; set; }

        public PrimitiveTypes PrimitiveType { get; set; }

        /// <summary>
        /// When set, a moved point snaps to the nearest bar extremum.
        /// </summary>
        public bool LinkToExtremum { get; set; }

        public virtual bool IsSelected { get; set; }

        /// <summary>
        /// The primitive exists on the chart (not only a gesture being drawn).
        /// </summary>
        public bool Created { get; set; } = true;

        /// <summary>
        /// The screen area the primitive took in the last draw; hit tests of labels use it.
        /// </summary>
        public Rectangle Area;

        /// <summary>
        /// Draw the plain figure only (no frame or text).
        /// </summary>
        public bool SimpleDrawing { get; set; }

        public Color Color
        {
            get { return _color; }
            set { SetColor(value); }
        }

        /// <summary>
        /// Raised after the primitive has drawn itself.
        /// </summary>
        public event Action<IAcPrimitive> PrimitiveWasDrawn;

        protected AcPrimitive(IChartEngine chart, IAcValueAxis axis, Color color)
        {
            Chart = chart;
            Axis = axis;
            _color = color;
        }

        protected virtual void SetColor(Color value)
        {
            _color = value;
        }

        protected void OnPrimitiveWasDrawn()
        {
            PrimitiveWasDrawn?.Invoke(this);
        }

        public abstract DetailedPrimitiveType DetailedPrimitiveType { get; }

        public abstract bool HasPointOnMe(int x, int y);

        public virtual void Draw(IGraphics canvas)
        {
        }

        public virtual void DrawLabel(IGraphics canvas)
        {
        }

        /// <summary>
        /// Marks the ends of the drawn lines of a selected primitive.
        /// </summary>
        public virtual void DrawSelection(IGraphics canvas, IChartEngine chart, long leftBound, long rightBound, Point[][] lines)
        {
            if (lines == null)
            {
                return;
            }
            using (var pen = new Pen(Color))
            {
                foreach (Point[] line in lines)
                {
                    foreach (Point pt in line)
                    {
                        canvas.DrawRectangle(pen, pt.X - 2, pt.Y - 2, 4, 4);
                    }
                }
            }
        }

        public void DrawSelection(IGraphics canvas, IChartEngine chart, long leftBound, long rightBound, Point[] line)
        {
            DrawSelection(canvas, chart, leftBound, rightBound, line == null ? null : new[] { line });
        }

        public virtual PrimitiveAtMousePosition AtPosition(int x, int y)
        {
            return HasPointOnMe(x, y) ? new PrimitiveAtMousePosition(this, PartsOfPrimitive.WholeObject) : PrimitiveAtMousePosition.Empty;
        }

        public PrimitiveAtMousePosition AtPosition(Point point)
        {
            return AtPosition(point.X, point.Y);
        }

        /// <summary>
        /// Corner points of the area the primitive covers (time, value).
        /// </summary>
        public virtual AcPoint[] GetLimits()
        {
            return new AcPoint[0];
        }

        public virtual string GetAbout()
        {
            return ToString();
        }

        /// <summary>
        /// Subclasses append their fields; with addType the text starts with the primitive type
        /// number and '|'.
        /// </summary>
        public virtual string ToConfigString(bool addType)
        {
            return addType ? ((int)PrimitiveType).ToString() + "|" : string.Empty;
        }

        /// <summary>
        /// Recomputes what the primitive derives from the chart data (channels).
        /// </summary>
        public virtual void Recalculate()
        {
        }

        public virtual IPrimitiveOfChart Clone()
        {
            return (IPrimitiveOfChart)MemberwiseClone();
        }
    }
}
