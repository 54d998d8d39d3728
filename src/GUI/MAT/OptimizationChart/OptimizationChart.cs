/*
 * Shows an optimization result as a 2D or 3D relief in a picture box, with a renderer chosen when
 * Data is assigned and the scale, value and color indicators around it kept in step. Mouse
 * positions on the canvas are turned into axis values, clamped, and mapped to array indexes; these
 * drive the axis labels, the crosshair, the value indicator and ValueChanged. The color range
 * comes either from the data's min and max or from the Range schema through the spin edits, and
 * clicks on the color indicator switch between the two. A double click sends the snapped axis
 * values, keyed by axis caption, through StartTestEvent.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SELRABEX.Common.Helpers;
using TA;
using DevExpress.XtraEditors;
using SpinEdit = DevExpress.XtraEditors.SpinEdit;

namespace GUI.MAT.OptimizationChart
{
	public partial class OptimizationChart : UserControl, IGraphProvider
	{
		/// <summary>
		/// Null while there is no data; replaced each time Data gets a result with 3D or 2D values.
		/// </summary>
		private IChartRenderer _renderer;
		private Font _legendFont;
		private OptimizationResultItem _data;
		/// <summary>
		/// Composite format chosen from the step's decimals and used for the snapped axis label,
		/// which the double-click handler later parses back.
		/// </summary>
		private string _valueFormatX;
		private string _valueFormatY;
		private RangeSchema _range;
		/// <summary>
		/// Set while SetRange writes the spin edits, so their change handlers do not push those
		/// programmatic values back into _range.
		/// </summary>
		private bool _settingRange;
		/// <summary>
		/// Starts false, so the first click on the color indicator switches to the Range schema;
		/// each click flips it.
		/// </summary>
		private bool _valuesFromRange;

		public Font LegendFont
		{
			get { return _legendFont; }
			set
			{
				_legendFont = value;
				_verticalScaleIndicator.LegendFont = value;
				_verticalScaleIndicator.CaptionFont = value;

				_horizontalScaleIndicator.LegendFont = value;
				_horizontalScaleIndicator.CaptionFont = value;

				_currentValueIndicator.LegendFont = value;
			}
		}

		public Color CrosshairColor
		{
			get { return _crosshairColor; }
			set
			{
				_crosshairColor = value;
				Invalidate();
			}
		}
		private Color _crosshairColor = System.Drawing.Color.White;

		#region Constructor/Destructor and overrides


		public OptimizationChart()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Repaints everything each time the control is shown, but not while it is being disposed.
		/// </summary>
		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);

			if (Visible && !this.Disposing)
			{
				RefreshAll();
			}
		}

		protected override void Dispose(bool disposing)
		{
			// Drops the renderer through the Data setter's null path, which touches no child
			// control.
			Data = null;

			if (disposing && (components != null))
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		#endregion

		public OptimizationResultItem Data
		{
			get { return _data; }
			// _data is assigned first because MaxValueY, MinValueY, MaxValueX and MinValueX below
			// read it.
			set
			{
				_data = value;

				if (value == null)
				{
					_renderer = null;
					return;
				}

				if (_data.Values3D != null)
				{
					_renderer = new Relief3DRenderer { Provider = this };

					_verticalScaleIndicator.Visible = true;
					_verticalScaleIndicator.MaxValue = MaxValueY;
					_verticalScaleIndicator.MinValue = MinValueY;
					_verticalScaleIndicator.Step = _data.StepY;
					// With StepY 0.5 the step has decimals and labels use "{0:G8}"; with StepY 1
					// they use "{0:N0}".
					_valueFormatY = ADUtils.GetDecimals(_data.StepY) > 0 ? "{0:G8}" : "{0:N0}";
					_verticalScaleIndicator.ValueFormat = _valueFormatY;

					_horizontalScaleIndicator.Step = _data.StepX;
					_valueFormatX = ADUtils.GetDecimals(_data.StepX) > 0 ? "{0:G8}" : "{0:N0}";
					_horizontalScaleIndicator.ValueFormat = _valueFormatX;
				}
				else if (_data.Values2D != null)
				{
					_renderer = new Relief2DRenderer { Provider = this };

					_verticalScaleIndicator.Visible = false;

					_horizontalScaleIndicator.Step = _data.StepX;
					_valueFormatX = ADUtils.GetDecimals(_data.StepX) > 0 ? "{0:G8}" : "{0:N0}";
					_horizontalScaleIndicator.ValueFormat = _valueFormatX;
				}

				_horizontalScaleIndicator.MaxValue = MaxValueX;
				_horizontalScaleIndicator.MinValue = MinValueX;

				// Decides the value indicator format from min and max rounded to two places: Min
				// -3.14159 rounds to -3.14, which has decimals, so "{0:F2}" is used.
				var decimals = Math.Max(ADUtils.GetDecimals(Math.Round(_data.Min, 2)), ADUtils.GetDecimals(Math.Round(_data.Max, 2)));

				_currentValueIndicator.RangeMaxValue = _data.Max;
				_currentValueIndicator.RangeMinValue = _data.Min;
				_currentValueIndicator.ValueFormat = decimals > 0 ? "{0:F2}" : "{0:N0}";

				// A new result always starts with the color range taken from its own min and max,
				// with the spin edits hidden.
				SetRange(true);
				RefreshAll();
			}
		}

		#region Events

		private void _canvas_Paint(object sender, PaintEventArgs e)
		{
			if (Data == null)
			{
				return;
			}

			_renderer.RenderChart(e.Graphics, _canvas.Width, _canvas.Height);
		}

		/// <summary>
		/// A user edit moves the lower color bound on both indicators and stores it in _range, so
		/// _range must be assigned before the spin edits are shown.
		/// </summary>
		private void _minValueSpin_EditValueChanged(object sender, EventArgs e)
		{
			if (_settingRange) { return; }

			var value = (double)_minValueSpin.Value;
			_colorSchemaIndicator.MinValue = value;
			_currentValueIndicator.MinValue = value;

			_range.Min = value;
		}

		private void _maxValueSpin_EditValueChanged(object sender, EventArgs e)
		{
			if (_settingRange) { return; }

			var value = (double)_maxValueSpin.Value;
			_colorSchemaIndicator.MaxValue = value;
			_currentValueIndicator.MaxValue = value;

			_range.Max = value;
		}

		#endregion

		#region Values

		public Font CaptionFont
		{
			get { return _captionLabel.Font; }
			set { _captionLabel.Font = value; }
		}

		public string Caption
		{
			get { return _captionLabel.Text; }
			set
			{
				_captionLabel.Visible = value != null;
				_captionLabel.Text = value;
			}
		}


		public string CaptionX
		{
			get { return _horizontalScaleIndicator.Caption; }
			set { _horizontalScaleIndicator.Caption = value; }
		}

		public string CaptionY
		{
			get { return _verticalScaleIndicator.Caption; }
			set { _verticalScaleIndicator.Caption = value; }
		}

		public Color CaptionColor
		{
			get { return _captionLabel.ForeColor; }
			set
			{
				_captionLabel.ForeColor = value;
				_horizontalScaleIndicator.CaptionColor = value;
				_verticalScaleIndicator.CaptionColor = value;
			}
		}

		public double ThresholdColorSchemaValue
		{
			get { return _colorSchemaIndicator.ThresholdValue; }
		}

		public double MinValueX
		{
			get { return _data.MinValueX; }
		}

		public double MaxValueX
		{
			get { return _data.MaxValueX; }
		}

		public double MinValueY
		{
			get { return _data.MinValueY; }
		}

		public double MaxValueY
		{
			get { return _data.MaxValueY; }
		}

		public double MinColorSchemaValue
		{
			get { return _colorSchemaIndicator.MinValue; }
		}

		public double MaxColorSchemaValue
		{
			get { return _colorSchemaIndicator.MaxValue; }
		}

		public ColorSchema ColorSchema
		{
			get { return _colorSchemaIndicator.Schema; }
			set { _colorSchemaIndicator.Schema = value; }
		}

		public RangeSchema Range
		{
			get { return _range; }
			set { _range = value; }
		}

		/// <summary>
		/// Clamps to the decimal range before converting, because casting a double beyond it to
		/// decimal throws; 1e30 becomes decimal.MaxValue. The clamp applies only to the spin edits;
		/// the indicators get the raw doubles.
		/// </summary>
		private void SetRange(double max, double min, double threshold)
		{
			_settingRange = true;

			_maxValueSpin.Value = max < (double)decimal.MinValue ? decimal.MinValue : max > (double)decimal.MaxValue ? decimal.MaxValue : (decimal)max;
			_minValueSpin.Value = min < (double)decimal.MinValue ? decimal.MinValue : min > (double)decimal.MaxValue ? decimal.MaxValue : (decimal)min;

			_settingRange = false;

			_colorSchemaIndicator.MaxValue = max;
			_colorSchemaIndicator.MinValue = min;

			_currentValueIndicator.MaxValue = max;
			_currentValueIndicator.ThresholdValue = threshold;
			_currentValueIndicator.MinValue = min;
		}

		public double[] Values2D
		{
			get { return Data.Values2D; }
		}

		public double[,] Values3D
		{
			get { return Data.Values3D; }
		}

		private void _canvas_MouseMove(object sender, MouseEventArgs e)
		{
			if (_data == null) { return; }

			var v3D = _data.Values3D;

			if (v3D != null)
			{
				// Maps the pixel to a value across the range widened by one step, so the last
				// column covers a full cell: Min 0, Max 9, Step 1, width 100, e.X 51 gives 0 + 10
				// * 50 / 100 = 5.
				var valueX = this.MinValueX + (this.MaxValueX - this.MinValueX + _data.StepX) * (e.X - 1) / _canvas.Width;
				// The Y axis is inverted: the top row maps near MaxValueY and the bottom row to
				// MinValueY.
				var valueY = this.MinValueY + (this.MaxValueY - this.MinValueY) * (_canvas.Height - e.Y - 1) / _canvas.Height;

				SetValues(valueX, valueY);

				if (ValueChanged != null)
				{
					ValueChanged(valueX, valueY);
				}
			}
			else
			{
				var v2D = _data.Values2D;

				if (v2D != null)
				{
					var valueX = this.MinValueX + (this.MaxValueX - this.MinValueX + _data.StepX) * (e.X - 1) / _canvas.Width;

					SetValues(valueX, 0);

					if (ValueChanged != null)
					{
						ValueChanged(valueX, 0);
					}

				}
			}

		}

		/// <summary>
		/// valueY is 0 for 2D data; both values are NaN when the pointer leaves the canvas.
		/// </summary>
		public delegate void ValuesChangedHandler(double valueX, double valueY);

		public event ValuesChangedHandler ValueChanged;

		/// <summary>
		/// Turns NaN and infinities into null so the indicators show no value.
		/// </summary>
		private double? ValueCheck(double v)
		{
			if (double.IsNaN(v)) { return null; }
			if (double.IsInfinity(v)) { return null; }

			return v;
		}

		private double diffX
		{
			get { return MaxValueX - MinValueX; }
		}

		private double diffY
		{
			get { return MaxValueY - MinValueY; }
		}

		/// <summary>
		/// Requires Data and a renderer; any non-finite input clears the crosshair and values.
		/// Labels show the grid value MinValueX + indexX * StepX, not the raw pointer value, while
		/// the crosshair pixel is computed back from the clamped value.
		/// </summary>
		public void SetValues(double valueX, double valueY)
		{
			if (!ValueCheck(valueX).HasValue || !ValueCheck(valueY).HasValue)
			{
				ClearValues();
				return;
			}

			valueX = ActualizeValueX(valueX);
			valueY = ActualizeValueY(valueY);

			var v3D = _data.Values3D;

			if (v3D != null)
			{
				int indexX, indexY;

				if (!Get3DIndexes(valueX, valueY, v3D, out indexX, out indexY))
				{
					return;
				}

				_horizontalScaleIndicator.CurrentValue = valueX;
				_horizontalScaleIndicator.ValueLabel = string.Format(_valueFormatX, MinValueX + indexX * _data.StepX);

				_verticalScaleIndicator.CurrentValue = valueY;
				_verticalScaleIndicator.ValueLabel = string.Format(_valueFormatY, MinValueY + indexY * _data.StepY);

				var pixelX = (int)Math.Round((valueX - MinValueX) * _canvas.Width / (diffX + _data.StepX));
				// Inverse of the Y mapping in the mouse handler, shifted down by one pixel.
				var pixelY = (int)Math.Round(_canvas.Height - (valueY - MinValueY) * _canvas.Height / diffY + 1);

				_renderer.RenderCrosshair(pixelX, pixelY);
				RefreshAll();

				_currentValueIndicator.CurrentValue = ValueCheck(v3D[indexX, indexY]);
			}
			else
			{
				var v2D = _data.Values2D;

				if (v2D != null)
				{
					int indexX;

					if (!Get2DIndex(valueX, v2D, out indexX))
					{
						return;
					}

					_horizontalScaleIndicator.CurrentValue = valueX;
					_horizontalScaleIndicator.ValueLabel = string.Format(_valueFormatX, MinValueX + indexX * _data.StepX);


					var pixelX = (int)Math.Round((valueX - MinValueX) * _canvas.Width / (diffX + _data.StepX));

					_renderer.RenderCrosshair(pixelX, 0);

					RefreshAll();

					_currentValueIndicator.CurrentValue = ValueCheck(v2D[indexX]);
				}
			}



		}

		/// <summary>
		/// Refresh paints synchronously, so the crosshair and labels update before this returns;
		/// the color indicator is not repainted here.
		/// </summary>
		private void RefreshAll()
		{
			_canvas.Refresh();
			_horizontalScaleIndicator.Refresh();
			_verticalScaleIndicator.Refresh();
			_currentValueIndicator.Refresh();

		}

		private bool Get2DIndex(double valueX, double[] v2D, out int indexX)
		{
			int lengthX = v2D.GetLength(0);

			if (lengthX == 0)
			{
				ClearValues();
				indexX = 0;

				return false;
			}

		   // kstepX is the value width of one array cell; with a zero-width range the epsilon test
		   // sends every value to index 0 instead of dividing by zero.
		   var kstepX = (diffX + _data.StepX) / lengthX;

			indexX = (int)(Math.Abs(kstepX) < double.Epsilon ? 0 : (valueX - MinValueX) / kstepX);
			indexX = Math.Max(0, indexX);
			indexX = Math.Min(lengthX - 1, indexX);

			return true;
		}


		private bool Get3DIndexes(double valueX, double valueY, double[,] v3D, out int indexX, out int indexY)
		{
			int lengthX = v3D.GetLength(0);
			int lengthY = v3D.GetLength(1);

			if (lengthX == 0 || lengthY == 0)
			{
				ClearValues();
				indexX = 0;
				indexY = 0;

				return false;
			}

		   // With Min 0, Max 9, Step 1 and 10 columns, kstepX is 1, so valueX 5.7 truncates to
		   // index 5; results are clamped into the array bounds.
		   var kstepX = (diffX + _data.StepX) / lengthX;
			// The Y cell width uses the plain Y range, without the extra step added for X.
			var kstepY = diffY / lengthY;

			indexX = (int)(Math.Abs(kstepX) < double.Epsilon ? 0 : (valueX - MinValueX) / kstepX);
			indexY = (int)(Math.Abs(kstepY) < double.Epsilon ? 0 : (valueY - MinValueY) / kstepY);

			indexX = Math.Max(0, indexX);
			indexX = Math.Min(lengthX - 1, indexX);
			indexY = Math.Max(0, indexY);
			indexY = Math.Min(lengthY - 1, indexY);

			return true;
		}

		private double ActualizeValueY(double valueY)
		{
			valueY = Math.Max(MinValueY, valueY);
			valueY = Math.Min(MaxValueY, valueY);

			return valueY;
		}

		/// <summary>
		/// The upper X bound includes one extra step, matching the widened range used for pixels
		/// and indexes.
		/// </summary>
		private double ActualizeValueX(double valueX)
		{
			valueX = Math.Max(MinValueX, valueX);
			valueX = Math.Min(MaxValueX + _data.StepX, valueX);
			return valueX;
		}



		public Color LabelBackgroundColor 
		{
			get { return _horizontalScaleIndicator.LabelBackgroundColor; }
			set 
			{ 
				_horizontalScaleIndicator.LabelBackgroundColor = value;
				_verticalScaleIndicator.LabelBackgroundColor = value;
				_currentValueIndicator.LabelBackgroundColor = value;
			}
		}

		public Color LabelFontColor
		{
			get { return _horizontalScaleIndicator.LabelFontColor; }
			set
			{
				_horizontalScaleIndicator.LabelFontColor = value;
				_verticalScaleIndicator.LabelFontColor = value;
				_currentValueIndicator.LabelFontColor = value;
			}
		}

		// A click on the canvas is the chart's own (the window that hosts it opens its menu on it).
		private void _canvas_MouseUp(object sender, MouseEventArgs e)
		{
			OnMouseUp(e);
		}

		/// <summary>
		/// Shows the cursor hidden on entry, keeping Hide and Show paired, then reports NaN so
		/// listeners know the pointer left.
		/// </summary>
		private void _canvas_MouseLeave(object sender, EventArgs e)
		{
			Cursor.Show();

			ClearValues();

			if (ValueChanged != null)
			{
				ValueChanged(Double.NaN, Double.NaN);
			}
		}

		/// <summary>
		/// int.MinValue coordinates put the crosshair outside the canvas; the null check allows
		/// calls before any data is set.
		/// </summary>
		private void ClearValues()
		{
			_horizontalScaleIndicator.CurrentValue = null;
			_verticalScaleIndicator.CurrentValue = null;
			_currentValueIndicator.CurrentValue = null;
			_renderer?.RenderCrosshair(int.MinValue, int.MinValue);

			RefreshAll();
		}


		/// <summary>
		/// Cached rendering is dropped so the next paint uses the new colors.
		/// </summary>
		private void _colorSchemaIndicator_ColorSchemaChanged(object sender, ColorSchemaChangedEventArgs e)
		{
			_renderer?.ClearCache();
			_canvas.Invalidate();
		}

		private void _currentValueIndicator_ThresholdValueChanged(object sender, double? value)
		{
			// A cleared threshold is passed on as 0.
			_colorSchemaIndicator.ThresholdValue = value ?? 0;
		}

		/// <summary>
		/// From data, the threshold is 0 when the range spans zero and the midpoint otherwise: min
		/// -2, max 6 gives 0, min 2, max 6 gives 4. From the Range schema, its Middle is used and
		/// the spin edits become editable.
		/// </summary>
		private void SetRange(bool data)
		{
			if (data)
			{
				var min = _data.Min;
				var max = _data.Max;

				SetRange(max, min, min < 0 && max > 0 ? 0 : (min + max) / 2);

				_maxValueSpin.Visible = false;
				_minValueSpin.Visible = false;
			}
			else
			{
				SetRange(_range.Max, _range.Min, _range.Middle);

				_maxValueSpin.Visible = true;
				_minValueSpin.Visible = true;
			}
		}

		private void _colorSchemaIndicator_MouseClick(object sender, MouseEventArgs e)
		{
			if (_data == null) { return; }

			SetRange(_valuesFromRange);
			
			_valuesFromRange = !_valuesFromRange;
		}

		private void _canvas_MouseEnter(object sender, EventArgs e)
		{
			Cursor.Hide();
		}

		/// <summary>
		/// Carries axis caption to snapped value; one entry for 2D data, two for 3D.
		/// </summary>
		public event Action<Dictionary<string, double>> StartTestEvent;

		/// <summary>
		/// Parses the labels written by the last SetValues, so a pointer move must come first;
		/// formatting and parsing both use the current culture.
		/// </summary>
		private void _canvas_MouseDoubleClick(object sender, MouseEventArgs e)
		{
			if (_data == null) { return; }

			var param = new Dictionary<string, double>();

			if (_data.Values3D != null)
			{
				param.Add(_horizontalScaleIndicator.Caption, Double.Parse(_horizontalScaleIndicator.ValueLabel));
				param.Add(_verticalScaleIndicator.Caption, Double.Parse(_verticalScaleIndicator.ValueLabel));
			}
			else
			{
				param.Add(_horizontalScaleIndicator.Caption, Double.Parse(_horizontalScaleIndicator.ValueLabel));
			}

			if (StartTestEvent != null)
			{
				StartTestEvent.Invoke(param);
			}
		}
		#endregion

	}
}
