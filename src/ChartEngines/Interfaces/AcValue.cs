/*
 * Wraps one chart value (a DataPoint, double or long) together with its series, screen area,
 * center, time and scale factor. Values link into a two-way chain through Previous and Next, and
 * the chaining constructor sets the previous value's Next to the new value. Successive
 * construction therefore builds a chain that Shift can walk. Setting Time also derives
 * TimeInSeconds. DrawLabel sends a DataPoint to its own label drawing and any other value to the
 * series axis.
 */
using System.Drawing;
using System.Collections.Generic;
using SELRABEX.Common.DataStructures;

namespace ChartEngines.Interfaces
{
	public class AcValue : IAcValue
	{
		private object _value;

		public object Value
		{
			get { return GetValue(); }
			set { _value = value; }
		}

		private object GetValue()
		{
			return _value;
		}

		public IAcSeries Series { get; set; }
		public Rectangle Area { get; set; }

		private Point _center;
		public Point Center
		{
			get { return _center; }
			set { SetCenter(value); }
		}

		private void SetCenter(Point value)
		{
			_center = value;
		}

		public List<Point> Points { get; set; }

		public double ValueAsDouble
		{
			get { return GetValueAsDouble(); }
		}

		private double GetValueAsDouble()
		{
			// Only double and long values are scaled by Factor; a DataPoint or any other type
			// gives NaN. For example, long 150 with Factor 0.01 gives 1.5.
			return (Value is double) ? ((double)Value * Factor)
				 : (Value is long) ? ((long)Value * Factor)
				 : double.NaN;
		}

		public int Direction { get; set; }
		public int Sign
		{
			get { return GetSign(); }
		}

		private int GetSign()
		{
			var pt = Value as DataPoint;
			// Sign comes from the raw value and ignores Factor, unlike ValueAsDouble.
			if (pt != null) return System.Math.Sign(pt.AsValue);
			if (Value is long) return System.Math.Sign((long)Value);
			if (Value is double) return System.Math.Sign((double)Value);
			throw new System.ArgumentException("Value can be only one of the following types: (DataPoint, double, long).");
		}

		private IAcValue _Previous;
		public IAcValue Previous
		{
			get { return _Previous; }
			set { SetPrevious(value); }
		}

		private void SetPrevious(IAcValue value)
		{
			_Previous = value;
		}

		public IAcValue Next { get; set; }

		private System.DateTime _Time;
		public System.DateTime Time
		{
			get { return _Time; }
			set { SetTime(value); }
		}

		private void SetTime(System.DateTime value)
		{
			_Time = value;
			// Keeps TimeInSeconds in step with Time; assigning TimeInSeconds directly leaves Time
			// unchanged.
			TimeInSeconds = DataPoint.SecondsFromDateTime(value);
		}

		public long TimeInSeconds { get; set; }
		public double Factor { get; set; }

		public AcValue(IAcSeries series, object value, System.DateTime time, double factor)
		{
			Value = value;
			Series = series;
			Time = time;
			Points = new List<Point>();
			Factor = factor;
		}

		public AcValue(IAcSeries series, object value, Rectangle area, System.DateTime time, double factor)
			: this(series, value, time, factor)
		{
			Area = area;
			Previous = null;
			Next = null;
			Direction = 0;
		}

		public AcValue(IAcSeries series, object value, IAcValue previous, System.DateTime time, double factor)
			: this(series, value, time, factor)
		{
			Previous = previous;
			Area = new Rectangle();
			// Chained values start with a center of (int.MinValue, int.MinValue); the other
			// constructors leave it at (0,0).
			_center = new Point(int.MinValue, int.MinValue);
			// Linking back makes the chain two-way; any Next the previous value already had is
			// overwritten.
			if (Previous != null)
				Previous.Next = this;
		}

		/// <summary>
		/// Walks |delta| steps, forward for positive and back for negative, and returns null if the
		/// chain ends first; delta 0 returns this. From a first value, delta -2 reaches null after
		/// one step, so k is 1 and the result is null.
		/// </summary>
		public IAcValue Shift(int delta)
		{
			IAcValue result = this;
			int k = 0;
			while (result != null && k < System.Math.Abs(delta))
			{
				result = (delta > 0) ? result.Next : result.Previous;
				k++;
			}
			return (k < System.Math.Abs(delta)) ? null : result;
		}

		public override string ToString()
		{
			return string.Format("{0};{1}", Time, Value.ToString());
		}

		public void DrawLabel(IGraphics canvas, Rectangle area, IAcValue value, Font font, List<double> LValue, string format)
		{
			System.Drawing.Brush brush = value.Series.LineBrush;
			// LValue is a caller-supplied scratch list, cleared on each call and refilled by
			// GetLastPoints; its first entry becomes the label value.
			LValue.Clear();
			var pt = value.Value as DataPoint;
			if (pt != null)
			{
				AcValueHelper.GetLastPoints(pt, value.Series, LValue);
				// Styles for which GetLastPoints adds no value get no label.
				if (LValue.Count > 0)
					pt.DrawLabel(value.Series, canvas, area, brush, LValue[0], font, value.Series.Panel.Brush, format);
			}
			else
				value.Series.Axis.DrawLabel(canvas, area, brush, value.ValueAsDouble, font, value.Series.Panel.Brush, null);
		}

	}

}
