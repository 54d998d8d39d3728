/*
 * Copies an axis's compact-values flag, side and bounds into editable fields, then writes them
 * back to the same axis through ApplyToAxis. Reading a bound may replace its stored value with the
 * axis's computed limit. So ApplyToAxis can write bounds that differ from those last assigned.
 */
using System;
using ChartEngines.Interfaces;

namespace ChartEngines
{
	public class ValueAxesProperties
	{
		public IAcValueAxis Axis;
		public bool CompactValues;
		public bool IsLeft;

		private AcValueWithCheck _lowBound;

		public AcValueWithCheck LowBound
		{
			get { return GetLowBound(); }
			set { SetLowBound(value); }
		}

		private void SetLowBound(AcValueWithCheck value)
		{
			_lowBound = value;
		}

		private AcValueWithCheck GetLowBound()
		{
			// In Auto mode, or when the bound is not allowed, the axis minimum rounded to
			// DecimalsCount replaces the stored value; e.g. FMin 3.14159 with 2 decimals gives
			// 3.14.
			if (Axis.Mode == ValueAxisModes.Auto || !_lowBound.Allowed)
			{
				if (Axis.MinInited())
				{
					_lowBound.Value = Math.Round(Axis.FMin, Axis.DecimalsCount);
				}
			}
			return _lowBound;
		}

		private AcValueWithCheck _upperBound;

		public AcValueWithCheck UpperBound
		{
			get { return GetUpperBound(); }
			set { SetUpperBound(value); }
		}

		private void SetUpperBound(AcValueWithCheck value)
		{
			_upperBound = value;
		}

		private AcValueWithCheck GetUpperBound()
		{
			if (Axis.Mode == ValueAxisModes.Auto || !_upperBound.Allowed)
			{
				// Unlike the low bound, this waits on MinMaxInited.
				if (Axis.MinMaxInited())
				{
					_upperBound.Value = Math.Round(Axis.FMax, Axis.DecimalsCount);
				}
			}
			return _upperBound;
		}

		public ValueAxesProperties(IAcValueAxis axis)
		{
			// Axis must be set first, since the bound getters dereference it.
			Axis = axis;
			CompactValues = Axis.CompactValues;
			IsLeft = Axis.IsLeft;
			LowBound = Axis.LowBound;
			UpperBound = Axis.UpperBound;
		}

		public void ApplyToAxis()
		{
			Axis.CompactValues = CompactValues;
			Axis.IsLeft = IsLeft;
			Axis.LowBound = LowBound;
			Axis.UpperBound = UpperBound;
		}
	}
}
