/*
 * Draws a vertical colour bar from a ColorSchema, split at ThresholdValue into a lower gradient
 * and an upper gradient. Each setter repaints the control, and every setter except Schema's raises
 * ColorSchemaChanged with the current schema. Subscribing calls the new handler at once, so a
 * listener starts in sync without waiting for a change.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GUI.MAT.OptimizationChart
{
	public partial class ColorSchemaIndicator : UserControl
	{
		private event ColorSchemaChangedEventHandler _colorSchemaChanged;
		private double _maxValue;
		private double _minValue;
		private double _thresholdValue;
		private ColorSchema _schema;

		public ColorSchemaIndicator()
		{
			InitializeComponent();
		}

		public double MaxValue
		{
			get { return _maxValue; }
			set
			{
				_maxValue = value;
				Invalidate(true);
				FireColorSchemaChanged(_schema);
			}
		}

		public double MinValue
		{
			get { return _minValue; }
			set
			{
				_minValue = value;
				Invalidate(true);
				FireColorSchemaChanged(_schema);
			}
		}

		public double ThresholdValue
		{
			get { return _thresholdValue; }
			set
			{
				// The equality check runs before clamping. Set MinValue and MaxValue first,
				// because clamping uses their current values.
				if (value == _thresholdValue)
					return;

				_thresholdValue = value;

				if (_thresholdValue > _maxValue)
					_thresholdValue = _maxValue;

				if (_thresholdValue < _minValue)
					_thresholdValue = _minValue;

				Invalidate(true);
				FireColorSchemaChanged(_schema);
			}
		}

		public ColorSchema Schema
		{
			get { return _schema; }
			set
			{
				_schema = value;
				FireColorSchemaChanged(value);
				Invalidate(true);
			}
		}

		public event ColorSchemaChangedEventHandler ColorSchemaChanged {
			add {
				// The new handler is invoked immediately with the current schema, which can be
				// null, before it is stored.
				value(this, new ColorSchemaChangedEventArgs(_schema));
				_colorSchemaChanged += value;
			}
			remove {
				_colorSchemaChanged -= value;
			}
		}

		private void FireColorSchemaChanged(ColorSchema schema)
		{
			if (_colorSchemaChanged != null)
				_colorSchemaChanged(this, new ColorSchemaChangedEventArgs(schema));
		}

		private void ColorSchemaIndicator_Paint(object sender, PaintEventArgs e)
		{
			if (_schema == null)
				return;

			var size = _schema.Size;
			// Dividing by size-1 places the top of the last band (i = size-1) exactly at y = 0.
			var height = (double)ClientRectangle.Height / (size - 1);
			// For example, with Min 0, Max 10, Threshold 3 and Size 100, thresholdIndex is 30.
			var thresholdIndex = (int)Math.Round((ThresholdValue - MinValue) / (MaxValue - MinValue) * size);

			RectangleF clipRect = e.Graphics.VisibleClipBounds;
			// Bands are drawn into an off-screen buffer covering the clip area, then copied to the
			// screen in a single Render call.
			using (BufferedGraphics buffer = BufferedGraphicsManager.Current.Allocate(e.Graphics, new Rectangle((int)clipRect.Location.X, (int)clipRect.Location.Y, (int)clipRect.Width, (int)clipRect.Height)))
			{
				Graphics g = buffer.Graphics;

				for (int i = 0; i < size; i++)
				{
					Color color;

					// Taking the previous example, bands 0 to 29 fade from LowerEndColor towards
					// LowerZeroColor, with band 15 halfway. Band 30 is UpperZeroColor, and band 99
					// reaches UpperEndColor with a coefficient of (99-30)/69 = 1.
					if (i < thresholdIndex)
						color = ColorSchema.GetSchemaColor(_schema.LowerZeroColor, _schema.LowerEndColor, (double)i / thresholdIndex);
					else
						color = ColorSchema.GetSchemaColor(_schema.UpperEndColor, _schema.UpperZeroColor, i == thresholdIndex ? 0 : (double)(i - thresholdIndex) / (size - thresholdIndex - 1));

					using (var br = new SolidBrush(color))
						g.FillRectangle(br, 0, (float)(ClientRectangle.Height - height * i), ClientRectangle.Width, (float)height);
				}
				buffer.Render(e.Graphics);
			}
		}
    }
}
