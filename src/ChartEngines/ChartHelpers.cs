using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ChartEngines
{
    /// <summary>
    /// The two panels on either side of the divider being dragged (panel indexes).
    /// </summary>
    public class PanelResizing
    {
        public int TopPanel { get; set; }
        public int BottomPanel { get; set; }

        public PanelResizing() : this(-1, -1)
        {
        }

        public PanelResizing(int topPanel, int bottomPanel)
        {
            TopPanel = topPanel;
            BottomPanel = bottomPanel;
        }
    }

    /// <summary>
    /// A clickable object drawn on the chart and the area it was drawn in.
    /// </summary>
    public class ObjectWithArea
    {
        public object Object { get; private set; }
        public Rectangle Area { get; private set; }

        public ObjectWithArea(object obj, Rectangle area)
        {
            Object = obj;
            Area = area;
        }
    }

    /// <summary>
    /// A bar drawn in the current frame: PointIndex is its time key in the chart's points.
    /// </summary>
    public class DrawingPoint
    {
        public long PointIndex { get; private set; }
        public int X { get; private set; }

        public DrawingPoint(long pointIndex, int x)
        {
            PointIndex = pointIndex;
            X = x;
        }
    }

    /// <summary>
    /// A time label put on the time axis and where it stands.
    /// </summary>
    public class PointXAndTime
    {
        public DateTime Time { get; private set; }
        public int X { get; private set; }

        public PointXAndTime(DateTime time, int x)
        {
            Time = time;
            X = x;
        }
    }

    /// <summary>
    /// A label with a frame shape (the time-bound markers): its text, the outline and the area
    /// that answers a click.
    /// </summary>
    public class LabelWithPath
    {
        public string Text { get; set; }
        public GraphicsPath Path { get; set; }
        public Rectangle Bounds { get; set; }
        public HorizontalAlignment Alignment { get; private set; }

        public LabelWithPath(HorizontalAlignment alignment)
        {
            Alignment = alignment;
            Text = string.Empty;
        }
    }

    /// <summary>
    /// A named step that may run once allowed; Allowed turns true when the chart is ready.
    /// </summary>
    public class BaseAction
    {
        private bool _allowed;

        public string Name { get; private set; }

        /// <summary>
        /// Run when Allowed turns true.
        /// </summary>
        public Action OnAllowed { get; set; }

        public bool Allowed
        {
            get { return _allowed; }
            set
            {
                bool changed = value && !_allowed;
                _allowed = value;
                if (changed && OnAllowed != null)
                {
                    OnAllowed();
                }
            }
        }

        public BaseAction(string name, bool allowed = false, Action onAllowed = null)
        {
            Name = name;
            _allowed = allowed;
            OnAllowed = onAllowed;
        }
    }
}
