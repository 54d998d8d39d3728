/*
 * Maps chart values onto a vertical strip of a panel and draws that strip: tick marks, grid lines,
 * value labels and pointer-shaped value tags. The data range builds up in FMin/FMax through
 * AddPoint, with Double.MinValue meaning "no data yet", and manual bounds can override it. Draw
 * turns the range into rounded tick limits through TryToCorrectLimits, and GetY converts values to
 * pixel rows from FMin/FMax. Each Draw also records the pixel row and value of every tick in
 * _labels, and GetValue and GetRoundedValue use those rows to map a pixel back to a value, so they
 * reflect only the most recent Draw. The axis also stores the drawing primitives attached to it
 * and can save its settings to a pipe-separated string and read them back.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using SELRABEX.Common.Helpers;
using ChartEngines.Interfaces;

namespace ChartEngines
{
	public class AcValueAxis : IAcValueAxis
	{
		private Pen penLine;

		/// <summary>
		/// Height of the axis as a percentage of the panel area. At 100 the full height is used;
		/// any other value takes that share, anchored to the bottom edge.
		/// </summary>
		private int _Size = 100;

		private ValueAxisModes _mode;
		private AcValueWithCheck _upperBound;
		private AcValueWithCheck _lowBound;

		public Labeling labeling;

		private readonly List<double> LValue;
		private string _format;
		/// <summary>
		/// Maps each drawn tick's pixel row to a pair {row, value}. Draw rebuilds it on every pass,
		/// and GetYRange reads it in ascending row order, which is descending value order.
		/// </summary>
		protected SortedListSafe<int, double[]> _labels;
		protected int decimalsCount;
		/// <summary>
		/// Always 10^decimalsCount. GetRoundedValue uses it to round to DecimalsCount places.
		/// </summary>
		protected int multiplier;
		/// <summary>
		/// LMin, LMax and LStep are the rounded tick limits and the labelled step from the last
		/// TryToCorrectLimits.
		/// </summary>
		private double LMin;
		private double LMax;
		private double LStep;
		/// <summary>
		/// Spacing between consecutive ticks of any kind. It stays 0 until the first layout, and
		/// Draw treats that as a signal to recompute.
		/// </summary>
		private double _LStepSmall;

		private Rectangle lastArea;

		/// <summary>
		/// Shared buffer returned by GetLabel. Each call overwrites it, so its contents must be
		/// used before the next call.
		/// </summary>
		private readonly Point[] _labelPoints = new Point[5];

		private readonly ValueAxisState State = new ValueAxisState();

		public AcValueAxis(IAcPanel Owner, bool left, Font font, Pen penLine, int index)
		{
			Panel = Owner;
			IsLeft = left;
			AxisIndex = index;
			Pen = new Pen(Color.Black);
			PenLine = penLine;
			// Resets FMin/FMax to the Double.MinValue sentinel that MinInited and MaxInited read
			// as "no data". The bounds are created only at the end of the constructor.
			ClearPoints("constructor");
			LValue = new List<double>();
			DecimalsCount = 2;
			SeriesList = new List<IAcSeries>();
			PrimitivesStorage = new Dictionary<PrimitiveTypes, List<IAcPrimitive>>();
			foreach (PrimitiveTypes primitiveType in Enum.GetValues(typeof(PrimitiveTypes)))
			{
				if (primitiveType != PrimitiveTypes.All)
				{
					PrimitivesStorage.Add(primitiveType, new List<IAcPrimitive>());
				}
			}
			// Candidate step multipliers and their weights for the Labeling scorer.
			// TryToCorrectLimits uses it to choose tick limits.
			double[] niceSteps = new double[] { 1, 5, 2, 4 };
			double[] weights = new double[] { 0.25, 0.2, 0.5, 0.05 };
			labeling = new Labeling(niceSteps, weights);
			_labels = new SortedListSafe<int, double[]>();
			OnlyPositive = false;
			CompactValues = false;
			_lowBound = new AcValueWithCheck(0, false);
			_upperBound = new AcValueWithCheck(0, false);
		}

		public IAcPanel Panel { get; set; }

		public Font Font
		{
			get { return Panel.Font; }
		}

		public Pen Pen { get; set; }
		public bool IsLeft { get; set; }

		public bool ShowGrid { get; set; }

		public Pen PenLine
		{
			get { return penLine; }
			set { SetPenLine(value); }
		}

		private void SetPenLine(Pen value)
		{
			penLine = value;
		}

		public List<IAcSeries> SeriesList { get; set; }

		public int Size
		{
			get { return _Size; }
			set { _Size = value; }
		}

		public Dictionary<PrimitiveTypes, List<IAcPrimitive>> PrimitivesStorage { get; set; }

		/// <summary>
		/// Builds a five-point tag polygon: a tip at (x, y), a 5px bevel, then a box reaching w
		/// pixels outwards. The box grows leftwards for a left axis and rightwards otherwise. For
		/// y=100 and h=14 the box spans rows 96..106.
		/// </summary>
		private Point[] GetLabel(int x, int y, int w, float h)
		{
			if (IsLeft)
			{
				_labelPoints[0].X = x;
				_labelPoints[0].Y = y;
				_labelPoints[1].X = x - 5;
				_labelPoints[1].Y = (int) (y - h/2) + 3;
				_labelPoints[2].X = x - w + 1;
				_labelPoints[2].Y = (int) (y - h/2) + 3;
				_labelPoints[3].X = x - w + 1;
				_labelPoints[3].Y = (int) (y + h/2) - 1;
				_labelPoints[4].X = x - 5;
				_labelPoints[4].Y = (int) (y + h/2) - 1;
			}
			else
			{
				_labelPoints[0].X = x;
				_labelPoints[0].Y = y;
				_labelPoints[1].X = x + 5;
				_labelPoints[1].Y = (int) (y - h/2) + 3;
				_labelPoints[2].X = x + w;
				_labelPoints[2].Y = (int) (y - h/2) + 3;
				_labelPoints[3].X = x + w;
				_labelPoints[3].Y = (int) (y + h/2) - 1;
				_labelPoints[4].X = x + 5;
				_labelPoints[4].Y = (int) (y + h/2) - 1;
			}
			return _labelPoints;
		}

		[EditableProperty("Автоматический расчет", "Автоматический расчет", null, 0, 120, 23, false, "")]
		public bool AutomaticMode
		{
			get { return GetAutomaticMode(); }
			set { SetAutomaticMode(value); }
		}

		private bool GetAutomaticMode()
		{
			return _mode == ValueAxisModes.Automatic;
		}

		private void SetAutomaticMode(bool value)
		{
			Mode = value ? ValueAxisModes.Automatic : ValueAxisModes.Manual;
		}

		public ValueAxisModes Mode
		{
			get { return _mode; }
			set { SetMode(value); }
		}
		private void SetMode(ValueAxisModes value)
		{
			if (value != _mode)
			{
				_mode = value;
			}
		}

		[EditableProperty("Сокр. обозначения", "Сокр. обозначения", null, 3, 120, 23, false, "")]
		public bool CompactValues { get; set; }

		public bool Percentage { get; set; }
		[EditableProperty("Макс. значение", "Макс. значение", null, 1, 120, 23, false, "")]
		public AcValueWithCheck UpperBound
		{
			get { return GetUpperBound(); }
			set { SetUpperBound(value); }
		}

		private void SetUpperBound(AcValueWithCheck value)
		{
			_upperBound = value;
		}

		/// <summary>
		/// Side effect in the getter: unless a manual bound is active, the stored value is
		/// refreshed from FMax, rounded to DecimalsCount places, so the editor shows the current
		/// data maximum.
		/// </summary>
		private AcValueWithCheck GetUpperBound()
		{
			if ((Mode == ValueAxisModes.Automatic) || !_upperBound.Allowed)
			{
				if (MaxInited())
				{
					_upperBound.Value = Math.Round(FMax, DecimalsCount);
				}
			}
			return _upperBound;
		}

		[EditableProperty("Мин. значение", "Мин. значение", null, 2, 120, 23, false, "")]
		public AcValueWithCheck LowBound
		{
			get { return GetLowBound(); }
			set { SetLowBound(value); }
		}

		private void SetLowBound(AcValueWithCheck value)
		{
			_lowBound = value;
		}

		/// <summary>
		/// Same rule as GetUpperBound, mirrored for the minimum and FMin.
		/// </summary>
		private AcValueWithCheck GetLowBound()
		{
			if ((Mode == ValueAxisModes.Automatic) || !_lowBound.Allowed)
			{
				if (MinInited())
				{
					_lowBound.Value = Math.Round(FMin, DecimalsCount);
				}
			}
			return _lowBound;
		}

		public int AxisIndex { get; set; }
		public bool OnlyPositive { get; set; }
		private double fMin = Double.MinValue;
		private double fMax = Double.MinValue;
        private bool _Visible = true;

        public double FMin
		{
			get { return GetFMin(); }
			set { SetFMin(value); }
		}

		/// <summary>
		/// In Manual mode, an enabled low bound replaces the data minimum, so GetY and the rest of
		/// the axis use the user's value.
		/// </summary>
		private double GetFMin()
		{
			if (_lowBound != null && _lowBound.Allowed && Mode == ValueAxisModes.Manual)
			{
				return _lowBound.Value;
			}
			return fMin;
		}
		/// <summary>
		/// NaN, and values IsZero treats as unchanged, are ignored. In Automatic mode, once data
		/// exists, the new minimum is copied into _lowBound so the bound follows the data.
		/// </summary>
		private void SetFMin(double value)
		{
			if (double.IsNaN(value) || (fMin - value).IsZero())
			{
				return;
			}
			fMin = value;
			if (Mode == ValueAxisModes.Automatic && MinInited())
			{
				_lowBound.Value = fMin;
			}
		}

		public double FMax
		{
			get { return GetFMax(); }
			set { SetFMax(value); }
		}

		private double GetFMax()
		{
			if (_upperBound != null && _upperBound.Allowed && Mode == ValueAxisModes.Manual)
			{
				return _upperBound.Value;
			}
			return fMax;
		}
		private void SetFMax(double value)
		{
			if (double.IsNaN(value) || (fMax - value).IsZero())
			{
				return;
			}
			fMax = value;
			if (Mode == ValueAxisModes.Automatic && MaxInited())
			{
				_upperBound.Value = fMax;
			}
		}

		public string Format
		{
			get { return _format; }
			set { SetFormat(value); }
		}

		private void SetFormat(string value)
		{
			_format = value;
		}

		public void AddLabel(int y, double[] values)
		{
			_labels.AddOrUpdate(y, values);
		}

		public int DecimalsCount
		{
			get { return decimalsCount; }
			set { setDecimalsCount(value); }
		}

		/// <summary>
		/// Keeps three values in step. For example, 2 gives multiplier 100 and Format "0.##".
		/// </summary>
		protected void setDecimalsCount(int value)
		{
			decimalsCount = value;
			multiplier = (int) Math.Pow(10, decimalsCount);
			Format = "0."+new string('#', DecimalsCount);
		}

		/// <summary>
		/// With CompactValues, large magnitudes are scaled with a suffix and two optional decimals.
		/// For example, 250000000 gives "0.25B", 750000 gives "0.75M", and 499999 gives "500K"
		/// because 499.999 rounds up. OnlyPositive drops the sign in every branch.
		/// </summary>
		public string FormatValue(double val, string format = null)
		{
			if (CompactValues)
			{
				if (Math.Abs(val) >= 100000000)
				{
					return (OnlyPositive ? Math.Abs(val/1e9) : (val/1e9)).ToString("0.##") + "B";
				}
				if (Math.Abs(val) >= 500000)
				{
					return (OnlyPositive ? Math.Abs(val/1e6) : (val/1e6)).ToString("0.##") + "M";
				}
				if (Math.Abs(val) >= 1000)
				{
					return (OnlyPositive ? Math.Abs(val/1000) : (val/1000)).ToString("0.##") + "K";
				}
			}
			// Without an explicit format, precision comes from one hundredth of the tick spacing.
			// The number is rendered in the current culture.
			return (OnlyPositive ? Math.Abs(val) : val).ToString(string.IsNullOrEmpty(format) ? (LStepSmall/100).GetFormat() : format);
		}

		private double LStepSmall
		{
			get { return _LStepSmall; }
			set
			{
				SetLStepSmall(value);
			}
		}

		/// <summary>
		/// Throws on a zero step. TryToCorrectLimits only assigns it after checking that LStep is
		/// above double.Epsilon.
		/// </summary>
		private void SetLStepSmall(double value)
		{
			if (value.IsZero())
			{
				throw new Exception("Step coudn't be zero");
			}
			_LStepSmall = value;
		}

		/// <summary>
		/// Smallest price step among the axis's series. With no series, Enumerable.Min throws
		/// InvalidOperationException, which Draw's catch turns into -100.
		/// </summary>
		public double GetPriceStep() 
		{
			return SeriesList.Min(x => x.StepPrice);
		}

		public Rectangle ServiceArea { get; set; }

		public Rectangle ResizeImageArea { get; set; }

		public bool Visible
		{
			get { return _Visible; }
			set { _Visible = value; }
		}

		/// <summary>
		/// Returns the number of labelled ticks drawn. It returns -1 when there is no data range,
		/// -2 for zero width, 0 when the area is too short for one tick, and -100 after a logged
		/// exception.
		/// </summary>
		public int Draw(IGraphics canvas, Rectangle area, SortedList<int, IAcValue> last, Rectangle serviceArea)
		{
			// For example, Size=50 on a 400px area gives a 200px strip that starts 200px above the
			// bottom.
			int areaHeight = Size != 100 ? (int)(area.Height * Size / 100.0) : area.Height;
			var subArea = new Rectangle(area.Left, area.Bottom - areaHeight, area.Width, areaHeight);
			if (lastArea != subArea)
			{
				lastArea = subArea;
			}
			ServiceArea = serviceArea;
			int res = 0;
			try
			{
				if (!MinMaxInited())
				{
					return -1;
				} 
				if (subArea.Width == 0)
				{
					return -2;
				}
				// A flat range would make GetY divide by zero, so it is widened by 1% of |FMin| each
				// way, e.g. 200 becomes 198..202. When FMin is zero the range stays flat and GetY
				// falls back to mid-height.
				if (FMax.EqualsTo(FMin))
				{
					FMax = FMax + Math.Abs(FMin)*0.01;
					FMin = FMin - Math.Abs(FMin)*0.01;
				}
				// Label height is measured on FMax formatted with Format, so every label is
				// centred with the same offset.
				SizeF szText = canvas.MeasureString(FMax.ToString(Format), Panel.Font);
				int commandState;
				// Limits are recomputed only when NeedToCorrect reports a change in height, range
				// or maximized state, or when no layout exists yet. Otherwise the cached ticks are
				// reused.
				if (State.NeedToCorrect(subArea.Height, FMin, FMax, Panel.IsMaximized, out commandState) || LStepSmall <= 0)
				{
					if (!TryToCorrectLimits(subArea))
					{
						return res;
					}
				}
				else
				{
					// Widens the data range to cover the cached tick limits, so the outermost
					// ticks stay inside GetY's mapping.
					FMin = Math.Min(FMin, LMin);
					FMax = Math.Max(FMax, LMax);
				}
				// Walks every tick from LMin upwards by LStepSmall. For LMin=100, LStepSmall=10
				// and LStep=20, the ticks are 100 (labelled), 110 (minor), 120 (labelled) and so
				// on.
				double iterator = LMin;
				int index = 0;
				DrawManualChangingModeIcon(canvas);
				Brush labelsBrush = new SolidBrush(Panel.Parent.FontColor);
				// Cleared before the loop, so GetValue sees only the ticks of this pass.
				_labels.Clear();
				if (State.Height > Panel.CaptionBounds.Height)
				{
					// The range, positive-step and infinity checks end the loop if accumulated
					// additions overflow or the step is unusable.
					while (iterator <= LMax && iterator >= LMin && LStep > 0 && !double.IsInfinity(iterator))
					{
						int ry = GetY(iterator);
						if (ry < Panel.Area.Bottom)
						{
							if (ry > Panel.Area.Top)
							{
								// A tick is labelled on every step when both steps are equal. When
								// TryToCorrectLimits doubled LStep, only even indices are
								// labelled.
								if (LStep.EqualsTo(LStepSmall) || index % 2 == 0)
								{
									if (Visible && ShowGrid && Panel.Parent.ShowGridY)
									{
										canvas.DrawLine(PenLine, Panel.Area.Left, ry, Panel.Area.Right, ry);
									}
									if (Visible)
									{
										if (IsLeft)
										{
											DrawLeftLabeles(canvas, subArea, iterator, labelsBrush, ry, szText);
										}
										else
										{
											DrawRightLabeles(canvas, subArea, iterator, labelsBrush, ry, szText);
										}
										AddLabel(ry, new[] { ry, iterator });
									}
									res++;
								}
								else
								{
									// A minor tick gets only a 5px mark on the inner edge of the
									// strip.
									if (Visible && ShowGrid && Panel.Parent.ShowGridY)
									{
										if (IsLeft)
										{
											canvas.DrawLine(PenLine, subArea.Right - 6, ry, subArea.Right - 1, ry);
										}
										else
										{
											canvas.DrawLine(PenLine, subArea.Left + 1, ry, subArea.Left + 6, ry);
										}
									}
									// Exact comparison: a top tick that lands on LMax is recorded
									// even when it is minor, so GetYRange has an upper anchor.
									if (iterator == LMax)
									{
										AddLabel(ry, 
											new[] {ry, iterator});
									}
								}
							}
						}
						iterator += LStepSmall;
						index++;
					}
				}
				// The ends of the data range beyond the tick limits are recorded as extra anchors,
				// so GetValue can interpolate up to FMin and FMax.
				if (FMin < LMin)
				{
					var ry = GetY(FMin);
					AddLabel(ry, new[] {ry, FMin});
				}
				if (FMax > LMax)
				{
					var ry = GetY(FMax);
					AddLabel(ry, new[] {ry, FMax});
				}
				labelsBrush.Dispose();
				DrawLastValues(canvas, subArea, last);
			}
			catch (Exception err)
			{
				LogFileManager.AddError("AcValueAxis.Draw exception - ", err, "charting");
				res = -100;
			}
			return res;
		}

		/// <summary>
		/// Primitive labels are drawn first, then last-value tags. Entries with higher keys come
		/// first, so tags with lower keys paint over them. A tag is drawn only for a visible series
		/// attached to this axis.
		/// </summary>
		private void DrawLastValues(IGraphics canvas, Rectangle area, SortedList<int, IAcValue> last)
		{
			if (last == null)
			{
				return;
			}
			if (Visible)
			{
				foreach (IAcPrimitive primitive in PrimitivesStorage.Values.SelectMany(o => o))
				{
					primitive.DrawLabel(canvas);
				}
			}
			foreach (IAcValue val in last.OrderByDescending(x => x.Key).Select(v => v.Value))
			{
				if (val.Series.Axis == this && val.Series.ShowLastValue && val.Series.Visible && SeriesList.Contains(val.Series))
				{
					val.DrawLabel(canvas, area, val, Font, LValue, Format);
				}
			}
		}

		/// <summary>
		/// On a right axis the text starts 2px inside the left edge and is centred on the tick row.
		/// </summary>
		private void DrawRightLabeles(IGraphics canvas, Rectangle area, double y, Brush brush, int ry, SizeF szText)
		{
			var textLeft = FormatValue(y, (LStepSmall).GetFormat());
			canvas.SmoothingMode = SmoothingMode.AntiAlias;
			canvas.DrawString(textLeft, Font, brush, area.Left + 2, ry - (int)szText.Height / 2);
			canvas.SmoothingMode = SmoothingMode.Default;
		}

		/// <summary>
		/// On a left axis the actual text is measured so it ends 2px before the right edge.
		/// </summary>
		private void DrawLeftLabeles(IGraphics canvas, Rectangle area, double y, Brush brush, int ry, SizeF szText)
		{
			var textLeft = FormatValue(y, (LStepSmall).GetFormat());
			var szLeft = canvas.MeasureString(textLeft, Font);
            canvas.SmoothingMode = SmoothingMode.AntiAlias;
            canvas.DrawString(textLeft, Font, brush, 
                area.Right - (int) szLeft.Width - 2, 
                ry - (int) szText.Height/2);
            canvas.SmoothingMode = SmoothingMode.Default;
        }

		/// <summary>
		/// Chooses rounded tick limits and steps for the current range. It returns false when the
		/// area is too short or the range is flat, and Draw then stops drawing.
		/// </summary>
		private bool TryToCorrectLimits(Rectangle area)
		{
			// About one tick per two text lines plus 10px, capped at 10. For a 300px height with a
			// 9pt font: 300/28 ≈ 10.7, so 10. A 20px height gives 0.71, so the method returns
			// false.
			double numTicks = Math.Min(area.Height / (2*Font.Size + 10), 10);
			if (numTicks < 1)
			{
				return false;
			}
			// Records the inputs this layout is built for. Draw later passes the same values to
			// NeedToCorrect.
			State.Set(area.Height, FMin, FMax, Panel.IsMaximized);

			double priceStep = GetPriceStep(); // шаг цены
			LMin = FMin;
			LMax = FMax;
			LStep = (LMax - LMin)/numTicks;
			if (LStep <= double.Epsilon)
			{
				return false;
			}
			// The minimum is enforced only after the flat-range check; labeling is always asked
			// for at least two ticks.
			if (numTicks < 2)
			{
				numTicks = 2;
			}
			if (FMax > FMin)
			{
				// Labeling may move LMin/LMax outwards and choose a rounded step. If it fails, an
				// even split of the raw range is used.
				if (!labeling.extended(FMin, FMax, numTicks, false, ref LMin, ref LMax, ref LStep))
				{
					LMin = FMin;
					LMax = FMax;
					LStep = (LMax - LMin)/numTicks;
				}
			}
			// A tick step is never smaller than the finest price step of the series on this axis.
			if (priceStep > LStep)
			{
				LStep = priceStep;
			}
			// The data range is widened to the tick limits so the first and last ticks map inside
			// the strip.
			FMin = Math.Min(FMin, LMin);
			FMax = Math.Max(FMax, LMax);
			LStepSmall = LStep;
			// Labels go on every other tick when there are more than 10 intervals or fewer than 10
			// ticks fit. For example, LStep 20 with numTicks 6 gives LStep 40 and LStepSmall 20.
			if ((LMax - LMin)/LStep > 10 || numTicks < 10)
			{
				LStep = LStep*2;
			}
			else
			{
				// Otherwise an even step is halved for minor ticks, if the half is not finer than
				// the price step. For example, range 0..100 with 10 ticks and LStep 10 gives
				// LStepSmall 5.
				if (LStep % 2 <= double.Epsilon && LStep/2 >= priceStep)
				{
					LStepSmall = LStep/2;
				}
			}
			return true;
		}

		/// <summary>
		/// In Manual mode the restore image is drawn at ServiceArea + (5, 3), and its rectangle is
		/// stored in ResizeImageArea. When the image is not drawn, ResizeImageArea keeps its
		/// previous value.
		/// </summary>
		private void DrawManualChangingModeIcon(IGraphics canvas)
		{
			if ((Visible) && !AutomaticMode && Panel.Parent.AxisRestoreImage != null)
			{
				canvas.DrawImage(Panel.Parent.AxisRestoreImage, ServiceArea.Left + 5, ServiceArea.Top + 3);
				ResizeImageArea = new Rectangle
				{
					X = ServiceArea.Left + 5,
					Y = ServiceArea.Top + 3,
					Width = Panel.Parent.AxisRestoreImage.Width,
					Height = Panel.Parent.AxisRestoreImage.Height
				};
			}
		}

		/// <summary>
		/// Draws a value tag only if the value's row lies within the area. Exceptions are logged,
		/// not thrown.
		/// </summary>
		public void DrawLabel(IGraphics canvas, Rectangle area, Brush backBrush, double val, Font font, Brush fontBrush, string format = null)
		{
			try
			{
				int ry = GetY(val);
				if (ry >= area.Top && ry <= area.Bottom)
				{
					string sLast = FormatValue(val, format ?? (LStepSmall / 100).GetFormat());
					SizeF szLast = canvas.MeasureString(FMax.ToString(Format), Panel.Font);

					int rx = area.Left + 2;
					// The tag's height and the left-axis text offset come from FMax's formatted
					// size, not from the tag text itself.
					int ralt = rx + (int)szLast.Height / 4;
					if (IsLeft)
					{
						rx = area.Right;
						ralt = area.Right - (int)szLast.Width - 2;
					}
					DoPaintLabel(canvas, backBrush, font, fontBrush, (int)(ry - szLast.Height / 2) + 1, null, sLast, ralt, GetLabel(rx, ry, area.Width, szLast.Height));
				}
			}
			catch (Exception ex)
			{
				LogFileManager.AddError("DrawLabel", ex, "error");
			}
		}

		/// <summary>
		/// The background is filled only when both a path and a brush are given. The outline also
		/// needs a pen.
		/// </summary>
		private void DoPaintLabel(IGraphics canvas, Brush backBrush, Font font, Brush fontBrush, int ytop, Pen linePen, string sLast, int rx, Point[] path)
		{
			if (path != null && backBrush != null)
			{
				canvas.FillPolygon(backBrush, path);
				if (linePen != null)
				{
					canvas.DrawPolygon(linePen, path);
				}
			}
			// Anti-aliasing is switched on only when the parent's gradient colours differ, and is
			// reset to Default afterwards.
			if (Panel.Parent.GradientColorBottom != Panel.Parent.GradientColorTop)
			{
				canvas.SmoothingMode = SmoothingMode.AntiAlias;
				canvas.DrawString(sLast, font, fontBrush, rx, ytop);
				canvas.SmoothingMode = SmoothingMode.Default;
			}
			else
			{
				canvas.DrawString(sLast, font, fontBrush, rx, ytop);
			}
		}

		public void DrawPlainTextLabel(IGraphics canvas, Font font, Brush fontBrush, int ytop, string sText)
		{
			SizeF labelSize = canvas.MeasureString(sText, font);
			int rx = IsLeft ? Panel.AreaRight.Right - (int)labelSize.Width - 2 : Panel.AreaRight.Left + 5;
			DoPaintLabel(canvas, null, font, fontBrush, ytop, null, sText, rx, null);
		}

		/// <summary>
		/// The out values are set before the try block, so a caller always gets defined results. If
		/// ry stays Int32.MinValue, GetY was never reached.
		/// </summary>
		public void DrawLabelRight(IGraphics canvas, Brush backBrush, IAcFont font, double val, out int ry, out int lx, out int lw, out int height, out int ytop, out int ybottom, Pen linePen)
		{
			ry = Int32.MinValue;
			lx = Panel.AreaRight.Left;
			lw = Panel.AreaRight.Width;
			height = 0;
			ytop = 0;
			ybottom = 0;
			try
			{
				ry = GetY(val);
				string hardFormat = (LStepSmall).GetFormat();
				// Uses whichever format string is longer, the axis Format or the one derived from
				// the tick spacing, so enough decimals are shown.
				string sLast = FormatValue(val, Format.Length > hardFormat.Length ? Format : hardFormat);
				SizeF szLast = canvas.MeasureString(sLast, Font);
				SizeF szText = canvas.MeasureString(FMax.ToString(Format), font.Font);
				ybottom = (int)(ry + szText.Height / 2);
				ytop = (int)(ry - szText.Height / 2) + 2;
				height = ybottom - ytop;

				int rx = Panel.AreaRight.Left;
				if (IsLeft)
				{
					rx = Panel.AreaRight.Right - (int)szLast.Width - 2;
				}
				// Unlike GetLabel, this path is built fresh and always extends rightwards from rx
				// by the width of AreaRight.
				Point[] path = new[]{
				new Point(rx, ry), 
				new Point(rx+5, (int)(ry - szText.Height/2) + 3), 
				new Point(rx+Panel.AreaRight.Width, (int)(ry - szText.Height/2) + 3),
				new Point(rx+Panel.AreaRight.Width, (int)(ry + szText.Height/2) - 1),
				new Point(rx+5, (int)(ry + szText.Height/2) - 1)};

				DoPaintLabel(canvas, backBrush, font.Font, font.Brush, ytop, linePen, sLast, rx + 5, path);
			}
			catch (Exception ex)
			{
				LogFileManager.AddError("DrawLabel", ex, "error");
			}
		}

		/// <summary>
		/// Restores the "no data" sentinel so the next AddPoint starts a new range.
		/// </summary>
		public void ClearPoints(object where)
		{
			FMin = Double.MinValue;
			FMax = Double.MinValue;
		}

		/// <summary>
		/// Widens the range with value*factor. The first point sets both ends. For example, values
		/// 5 and 3 with factor 2 give FMin 6 and FMax 10.
		/// </summary>
		public void AddPoint(double value, bool isMain, IAcSeries series, double factor)
		{
			if (!MaxInited())
			{
				FMax = value*factor;
			}
			else
			{
				FMax = Math.Max(FMax, value*factor);
			}
			if (!MinInited())
			{
				FMin = value*factor;
			}
			else
			{
				FMin = Math.Min(FMin, value*factor);
			}
			if (FMax == FMin)
			{
				double step = 0;
				FMin = FMin - step;
				FMax = FMax + step;
			}
		}

		public void CheckLimits(double value, double factor)
		{
		}

		/// <summary>
		/// Linear map from value to pixel row, with larger values higher. For example, Top 0,
		/// Height 400, DeltaSummary 20, DeltaBottom 10 and range 100..200: value 150 gives
		/// round(380*50/100)=190, so the row is 400-10-190=200.
		/// </summary>
		public int GetY(double value)
		{
			int areaHeight = Size != 100 ? (int) (Panel.Area.Height*Size/100.0) : Panel.Area.Height;
			int areaTop = Size != 100 ? Panel.Area.Bottom - areaHeight : Panel.Area.Top;
			int relativeHeight = areaHeight - Panel.DeltaSummary;
			int deltaY;
			if (FMax == FMin)
			{
				deltaY = relativeHeight/2;
			}
			else
			{
				deltaY = (int) Math.Round(relativeHeight*(value - FMin)/(FMax - FMin));
			}
			// Clamps the offset at -10000, so a value far below FMin lands at most 10000px under
			// the baseline.
			deltaY = areaTop + areaHeight - Panel.DeltaBottom - Math.Max(-10000, deltaY);
			return deltaY;
		}

		/// <summary>
		/// Inverse of GetY, done piecewise between the recorded ticks. For ticks at rows 100 (value
		/// 50) and 140 (value 40), row 120 gives 50 - 20*10/40 = 45. Returns null without data or
		/// outside the labelled span.
		/// </summary>
		public double? GetValue(int y)
		{
			if (FMin == Double.MinValue || FMax == Double.MinValue)
			{
				return null;
			}
			int ymin = 0;
			int ymax = 0;
			double vmin = 0;
			double vmax = 0;
			if (GetYRange(y, ref ymin, ref vmin, ref ymax, ref vmax))
			{
				return vmax - ((y - ymin)*(vmax - vmin)/(ymax - ymin));
			}
			return null;
		}

		/// <summary>
		/// Same interpolation as GetValue, rounded to DecimalsCount places. Math.Round rounds
		/// midpoints to even, so 0.125 becomes 12.5 → 12 → 0.12.
		/// </summary>
		public double? GetRoundedValue(int y)
		{
			if (FMin == Double.MinValue || FMax == Double.MinValue)
			{
				return null;
			}
			int ymin = 0;
			int ymax = 0;
			double vmin = 0;
			double vmax = 0;
			if (GetYRange(y, ref ymin, ref vmin, ref ymax, ref vmax))
			{
				double pt = vmax - ((y - ymin) * (vmax - vmin) / (ymax - ymin));
				if (multiplier != 1)
				{
					pt = Math.Round(pt * multiplier) / multiplier;
				}
				else
				{
					pt = Math.Round(pt);
				}
				return pt;
			}
			return null;
		}

		/// <summary>
		/// Finds the two anchors around row y. Ymin/Vmax are the upper row and its value; Ymax/Vmin
		/// are the lower row and its value. Returns false when no anchor pair encloses y.
		/// </summary>
		public bool GetYRange(int y, ref int Ymin, ref double Vmin, ref int Ymax, ref double Vmax)
		{
			bool hasValue = false;
			if (_labels.Count > 0)
			{
				var labels = _labels.GetAllElementsFrom(_labels.Keys[0]);
				// When y lies within the recorded rows, the first node at or below y is paired
				// with its predecessor.
				if (_labels.Keys[0] <= y && _labels.Keys[_labels.Count - 1] >= y)
				{
					var next = labels.First;
					while (next != null)
					{
						if (next.Value[0] >= y)
						{
							// A y equal to the first key has no predecessor, so the pair shifts
							// one node down.
							if (next.Previous == null)
							{
								next = next.Next;
							}
							if (next == null)
							{
								break;
							}
							Ymin = (int)next.Previous.Value[0];
							Vmin = next.Value[1];

							Ymax = (int)next.Value[0];
							Vmax = next.Previous.Value[1];
							hasValue = true;
							break;
						}
						next = next.Next;
					}
				}
				else
				{
					// Outside the recorded rows, the gap between the lowest label and FMin's row,
					// or between FMax's row and the highest label, is used instead.
					if ((y <= GetY(FMin)) && (y >= labels.Last.Value[0]))
					{
						Ymin = (int)labels.Last.Value[0];
						Vmin = FMin;
						Ymax = GetY(FMin);
						Vmax = labels.Last.Value[1];
						hasValue = true;
					}
					else
					{
						if ((y >= GetY(FMax)) && (y <= labels.First.Value[0]))
						{
							Ymin = GetY(FMax);
							Vmin = labels.First.Value[1];
							Ymax = (int)labels.First.Value[0];
							Vmax = FMax;
							hasValue = true;
						}
					}
				}
			}
			return hasValue;
		}

		/// <summary>
		/// Each step is guarded, so repeated calls do not duplicate the series in this axis, the
		/// panel's z-buffer or the panel's series list.
		/// </summary>
		public void AddSeries(IAcSeries series)
		{
			if (!SeriesList.Contains(series))
			{
				SeriesList.Add(series);
			}
			if (!Panel.ZBuffer.ContainsKey(series.SeriesId))
			{
				Panel.ChangeZBuffer(series, -1);
			}
			if (!Panel.Series.Contains(series))
			{
				Panel.AddSeries(series);
			}
		}

		public class AxesStep
		{
			public double Step { get; set; }
			public string Format { get; set; }

			public AxesStep(double step, string format)
			{
				Step = step;
				Format = format;
			}
		}

		/// <summary>
		/// Width and dash style are taken from the pen. The stored line is returned through an
		/// as-cast.
		/// </summary>
		public IAcPrimitive AddLevel(double value, Pen pen, IAcAggregatedSeries owner, Color color, bool useOwnersPen = true)
		{
			PrimitivesStorage[PrimitiveTypes.HorizontalLevel].Add(new AcHorizontalLine(Panel.Parent, this, value, owner, color, (int)pen.Width, AcPen.ExtStyleFromPattern(pen)) { UseOwnersPen = useOwnersPen});
			return PrimitivesStorage[PrimitiveTypes.HorizontalLevel].Last() as AcHorizontalLine;
		}

        public IAcPrimitive AddLevel(IAcPrimitive level)
        {
            level.Axis = this;
            PrimitivesStorage[PrimitiveTypes.HorizontalLevel].Add(level);
            // The as-cast returns null if the stored primitive is not an AcHorizontalLine.
            return PrimitivesStorage[PrimitiveTypes.HorizontalLevel].Last() as AcHorizontalLine;
        }

        /// <summary>
        /// Returns true whether or not the primitive was present. The dictionary indexer throws for
        /// a type with no list, such as All.
        /// </summary>
        public bool RemovePrimitive(IAcPrimitive primitive)
		{
			if (PrimitivesStorage[primitive.PrimitiveType].Contains(primitive))
			{
				PrimitivesStorage[primitive.PrimitiveType].Remove(primitive);
			}
			return true;
		}

		/// <summary>
		/// Trends created here, or copied through CopyTrend, are subscribed so their
		/// PrimitiveWasDrawn raises OnPrimitiveWasDrawn.
		/// </summary>
		public IAcPrimitive AddTrend(Color color, Pen pen, AcPoint from, AcPoint to, bool left, bool right, TrendType trendType)
		{
			AcTrendLine trend = null;
			switch (trendType)
			{
				case TrendType.Ray:
					{
						trend = new AcTrendRay(Panel.Parent, this, from, to, left, right, color, (int)pen.Width, AcPen.ExtStyleFromPattern(pen));
						break;
					}
				case TrendType.Simple:
					{
						trend = new AcTrendSimple(Panel.Parent, this, from, to, left, right, color, (int)pen.Width, AcPen.ExtStyleFromPattern(pen));
						break;
					}
				case TrendType.Range:
					{
						trend = new AcTrendRange(Panel.Parent, this, from, to, color, (int)pen.Width, AcPen.ExtStyleFromPattern(pen));
						break;
					}
			}
			AddTrend2List(trend);
			return PrimitivesStorage[PrimitiveTypes.Trend].Last() as AcTrendLine;
		}

		/// <summary>
		/// Adds an existing trend without subscribing to its PrimitiveWasDrawn.
		/// </summary>
		public IAcPrimitive AddTrend(IAcPrimitive trend)
		{
			PrimitivesStorage[PrimitiveTypes.Trend].Add(trend);
			return PrimitivesStorage[PrimitiveTypes.Trend].Last() as AcTrendLine;
		}

		public event Action<IAcPrimitive> OnPrimitiveWasDrawn;

		void trend_PrimitiveWasDrawn(IAcPrimitive primitive)
		{
			if (OnPrimitiveWasDrawn != null)
				OnPrimitiveWasDrawn(primitive);
		}

		/// <summary>
		/// Returns null for a null line. Otherwise it stores and returns the copy.
		/// </summary>
		public IPrimitiveOfChart CopyLevel(AcHorizontalLine line)
		{
			if (line == null)
			{
				return null;
			}
			IPrimitiveOfChart hor = line.Copy();
			PrimitivesStorage[PrimitiveTypes.HorizontalLevel].Add(hor as AcHorizontalLine);
			return hor;
		}

		public AcTrendLine CopyTrend(AcTrendLine trend)
		{
			AcTrendLine t = null;
			if (trend != null)
			{
				switch (trend.TypeOfTrend)
				{
					case TrendType.Range:
						{
							t = new AcTrendRange(trend);
							break;
						}
					case TrendType.Ray:
						{
							t = new AcTrendRay(trend);
							break;
						}
					case TrendType.Simple:
						{
							t = new AcTrendSimple(trend);
							break;
						}
				}
				AddTrend2List(t);
			}
			return t;
		}

		private void AddTrend2List(AcTrendLine trend)
		{
			trend.PrimitiveWasDrawn += new Action<IAcPrimitive>(trend_PrimitiveWasDrawn);
			PrimitivesStorage[PrimitiveTypes.Trend].Add(trend);
		}

		public IAcPrimitive AddText(Font font, Color color, long x, double y, string text, bool screen)
		{
			PrimitivesStorage[PrimitiveTypes.Text].Add(new AcText(Panel.Parent, this, font ?? Font, color, 1, ExtLineStyles.Solid, x, y, text, screen));
			return PrimitivesStorage[PrimitiveTypes.Text].Last() as AcText;
		}

		public IAcPrimitive AddSymbol(Color color, long x, double y, ChartingSymbols symbol, SymbolsSize size, bool fill)
		{
			PrimitivesStorage[PrimitiveTypes.Symbol].Add(new AcSymbol(Panel.Parent, this, color, 1, ExtLineStyles.Solid, symbol, size, fill, x, y));
			return PrimitivesStorage[PrimitiveTypes.Symbol].Last() as AcSymbol;
		}

		public IAcPrimitive AddSuperLabel(AcPoint start, AcPoint last, Pen pen, Color color, bool fill)
		{
			PrimitivesStorage[PrimitiveTypes.SuperLabel].Add(new AcSuperLabel(Panel.Parent, this, start, last, color));
			return PrimitivesStorage[PrimitiveTypes.SuperLabel].Last() as AcSuperLabel;
		}

		public IAcPrimitive AddFibonacciLine(List<double> fibonacci, List<double> lines, AcPoint start, AcPoint last, Pen pen, FibonacciView viewas,  Color color)
		{
			if (viewas==FibonacciView.WithLines)
			{
				PrimitivesStorage[PrimitiveTypes.Fibonacci].Add(new AcFibonacciLevels(Panel.Parent, this, fibonacci, lines, start, last, color, (int)pen.Width, AcPen.ExtStyleFromPattern(pen), viewas));
			}
			else
			{
				PrimitivesStorage[PrimitiveTypes.Fibonacci].Add(new AcFibonacciFan(Panel.Parent, this, fibonacci, lines, start, last,color, (int)pen.Width, AcPen.ExtStyleFromPattern(pen), viewas));
			}
			return PrimitivesStorage[PrimitiveTypes.Fibonacci].Last() as AcFibonacci;
		}

		public IAcPrimitive AddShape(AcPoint start, AcPoint last, Pen pen, AcColorChecked back, ShapeView viewas, Color color)
		{
			if (viewas == ShapeView.Rectangle)
			{
				PrimitivesStorage[PrimitiveTypes.Shape].Add(new AcShapeRectangle(Panel.Parent, this, start, last, color, (int)pen.Width, AcPen.ExtStyleFromPattern(pen), back));
			}
			if (viewas == ShapeView.Ellipse)
			{
				PrimitivesStorage[PrimitiveTypes.Shape].Add(new AcShapeEllipse(Panel.Parent, this, start, last, color, (int)pen.Width, AcPen.ExtStyleFromPattern(pen), back));
			}
			return PrimitivesStorage[PrimitiveTypes.Shape].Last() as AcShape;
		}

		/// <summary>
		/// T needs a constructor accepting (axis, pen, color, back, object[]). Otherwise
		/// Activator.CreateInstance throws.
		/// </summary>
		public T AddChannel<T> (Pen pen, Color color, Color back, params object[] extentions) where T: IAcPrimitive
		{
			T tt = (T) Activator.CreateInstance(typeof(T), new object[] {this, pen, color, back, extentions});
			AddPrimitive(tt);
			return tt;
		}

		/// <summary>
		/// A pitchfork is created only when the first series uses DayCandles points. Otherwise it
		/// returns null.
		/// </summary>
		public IAcPrimitive AddAndrewsPitchfork(Pen pen, AcPoint[] points, Color color)
		{
			if (SeriesList[0].PointType == PointTypes.DayCandles)
			{
				PrimitivesStorage[PrimitiveTypes.Andrews].Add(new AcAndrewsPitchfork(Panel.Parent, this, points, color, (int)pen.Width, AcPen.ExtStyleFromPattern(pen)));
				return PrimitivesStorage[PrimitiveTypes.Andrews].Last() as AcAndrewsPitchfork;
			}
			return null;
		}

		/// <summary>
		/// This overload also removes the series from the panel and its z-buffer. The other
		/// overload detaches it from this axis only.
		/// </summary>
		public void RemoveSeries(IAcSeries series, bool parent2)
		{
			Panel.RemoveFromZBuffer(series);
			Panel.RemoveSeries(series, parent2);
			SeriesList.Remove(series);
		}

		public void RemoveSeries(IAcSeries series)
		{

			SeriesList.Remove(series);
		}

		public void AddPrimitive(IAcPrimitive primitive)
		{
			if (primitive == null)
			{
				return;
			}
			PrimitivesStorage[primitive.PrimitiveType].Add(primitive);
		}

		public bool IsEmpty
		{
			get { return GetIsEmpty(); }
		}

		private bool GetIsEmpty()
		{
			return SeriesList.Count == 0;
		}

		public bool IsShadow
		{
			get { return AxisIndex > 1; }
		}

		/// <summary>
		/// Fields are written in the order SetParameresFromString reads them. Each bound's text
		/// must supply two fields, value and flag, to fill positions 2–5.
		/// </summary>
		public string ToConfigString()
		{
			var sb = new StringBuilder(200);
			sb.Append(Format);
			sb.Append('|');
			sb.Append(OnlyPositive);
			sb.Append('|');
			sb.Append(_lowBound);
			sb.Append('|');
			sb.Append(_upperBound);
			sb.Append('|');
			sb.Append(CompactValues);
			sb.Append('|');
			sb.Append((int)Mode);
			sb.Append('|');
			sb.Append(Percentage);
			sb.Append('|');
			sb.Append(Size);
			return sb.ToString();
		}

		public override string ToString()
		{
			var retValue = "";
			if (SeriesList.Count > 0)
			{
				retValue = "Ось [" + SeriesList[0].Caption + "]";
			}
			return retValue;
		}

		/// <summary>
		/// Needs at least 2 fields for Format and OnlyPositive, and at least 6 for the bounds.
		/// Later fields are optional, and Size is read only when Percentage is present. Doubles
		/// parse with the invariant culture. A malformed field throws.
		/// </summary>
		public void SetParameresFromString(string parameters)
		{
			var pp = parameters.Split('|');
			if (pp.Length >= 2)
			{
				Format = pp[0];
				OnlyPositive = bool.Parse(pp[1]);
				if (pp.Length >= 2 * 3)
				{
					_lowBound.Value = double.Parse(pp[2], CultureInfo.InvariantCulture);
					_lowBound.Allowed = bool.Parse(pp[3]);
					_upperBound.Value = double.Parse(pp[4], CultureInfo.InvariantCulture);
					_upperBound.Allowed = bool.Parse(pp[5]);
					if (pp.Length > 6)
					{
						CompactValues = bool.Parse(pp[6]);
					}
					if (pp.Length > 7)
					{
						Mode = (ValueAxisModes)int.Parse(pp[7]);
					}
					if (pp.Length > 8)
					{
						Percentage = bool.Parse(pp[8]);
						if (pp.Length > 9)
						{
							Size = int.Parse(pp[9]);
						}
					}
				}
			}
		}

		/// <summary>
		/// Filter is treated as flags: a stored type is included when all its bits are in filter.
		/// With owned=false, only primitives with no Owner are returned.
		/// </summary>
		public List<T> GetPrimitives<T>(PrimitiveTypes filter, bool owned = true) where T : IAcPrimitive
		{
			return (from primitives in PrimitivesStorage where (filter == PrimitiveTypes.All || (primitives.Key & filter) == primitives.Key) from primitive in primitives.Value.OfType<T>() where owned || primitive.Owner == null select primitive).ToList();
		}

		public bool BoundsCorrected
		{
			get
			{
				return (_lowBound.Allowed || _upperBound.Allowed) && Mode == ValueAxisModes.Manual;
			}
		}

		public bool MinMaxInited()
		{
			return MinInited() && MaxInited();
		}

		/// <summary>
		/// A range end counts as set only when it is neither the Double.MinValue sentinel nor NaN.
		/// </summary>
		public bool MinInited()
		{
			return FMin != Double.MinValue && (!Double.IsNaN(FMin));
		}

		public bool MaxInited()
		{
			return FMax != Double.MinValue && (!Double.IsNaN(FMax));
		}

		/// <summary>
		/// Copies the current range into any disabled bound, shifts both bounds by delta and
		/// switches to Manual. For example, 10..20 with delta 1.5 becomes 11.5..21.5.
		/// </summary>
		public bool MoveIt(double delta)
		{
			bool accepted = false;
			if (MinMaxInited())
			{
				if (!_lowBound.Allowed)
				{
					_lowBound.Value = FMin;
					_lowBound.Allowed = true;
				}
				if (!_upperBound.Allowed)
				{
					_upperBound.Value = FMax;
					_upperBound.Allowed = true;
				}
				double hi = _upperBound.Value;
				double lo = _lowBound.Value;
				// Rounds to twice the larger of the axis precision and the step's precision, which
				// removes floating-point drift from the shift.
				int deci = 2*Math.Max(decimalsCount, LStepSmall.GetDecimalsInUse());
				_lowBound.Value = Math.Round(lo + delta, deci);
				_upperBound.Value = Math.Round(hi + delta, deci);
				Mode = ValueAxisModes.Manual;
				accepted = true;
			}
			return accepted;
		}

		/// <summary>
		/// Only the sign of delta matters. A positive delta widens each end by 5% of the span, so
		/// 100..200 becomes 95..205, and a negative one narrows it to 105..195. Zero leaves the
		/// bounds unchanged but still switches to Manual.
		/// </summary>
		public bool StretchIt(int delta)
		{
			if (MaxInited())
			{
				if (!_lowBound.Allowed)
				{
					_lowBound.Value = FMin;
					_lowBound.Allowed = true;
				}
				if (!_upperBound.Allowed)
				{
					_upperBound.Value = FMax;
					_upperBound.Allowed = true;
				}
				double hi = _upperBound.Value;
				double lo = _lowBound.Value;
				double lenght = Math.Abs(hi - lo);
				double change = lenght*0.05;
				int deci = 2*Math.Max(decimalsCount, LStepSmall.GetDecimalsInUse());
				_lowBound.Value = Math.Round(lo - Math.Sign(delta)*change, deci);
				_upperBound.Value = Math.Round(hi + Math.Sign(delta)*change, deci);
				Mode = ValueAxisModes.Manual;
				return true;
			}
			return false;
		}

		#region Helper functions

		public bool HasValue(double Value)
		{
			return Value >= FMin && Value <= FMax;
		}

		/// <summary>
		/// Builds a sort key of PanelIndex*1000 + axis rank*100 + the z-buffer key. For PanelIndex
		/// 1, MaxAxisIndex 3, AxisIndex 2 and key 5: 1000 + 300 + 5 = 1305.
		/// </summary>
		public int RecalZBuffer(int idx)
		{
			return Panel.PanelIndex*1000 + (Panel.MaxAxisIndex - (AxisIndex - 2))*100 + Panel.ZBuffer.Keys[idx];
		}

        #endregion

    }
}
