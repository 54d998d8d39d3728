/*
 * Pairs a number with a color and converts it to and from the text "value,argb"; for example, 1.5
 * with opaque red gives "1.5,-65536". The attached TypeConverter lets string-based editors use
 * Parse and ToString. Parse returns null on malformed text, and TryParse reports the same case as
 * false.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.ComponentModel;

namespace ChartEngines
{
	public class AcValueConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if(value is string)
			{
				return AcValueWithColor.Parse(value as string);
			}
			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if(destinationType == typeof(string))
			{
				return value.ToString();
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}


	}

	[TypeConverter(typeof(AcValueConverter))]
	public class AcValueWithColor
	{
		public double Value
		{
			get;
			set;
		}

		public Color Color
		{
			get;
			set;
		}

		public AcValueWithColor()
		{	
		}

		public AcValueWithColor(double value, Color color)
		{
			Value = value;
			Color = color;
		}

		public override string ToString()
		{
			// The invariant culture keeps the decimal point as '.', so it cannot clash with the
			// comma separator.
			return string.Format(CultureInfo.InvariantCulture, "{0},{1}", Value, Color.ToArgb());
		}

		public static bool TryParse(string value, out AcValueWithColor result)
		{
			result = null;
			// Calling Split on a null string throws, so the input must not be null.
			string[] args = value.Split(new char[]{','});
			double t1;
			int t2;
			// Exactly two comma-separated parts are required; anything else leaves result null.
			if(args.Length == 2 && 
				double.TryParse(args[0], NumberStyles.Float, CultureInfo.InvariantCulture, out t1) &&
				int.TryParse(args[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out t2))
			{
				result = new AcValueWithColor(t1, Color.FromArgb(t2));
			}
			return result != null;
		}

		public static AcValueWithColor Parse(string value)
		{
			AcValueWithColor result = null;
			string[] args = value.Split(new char[] { ',' });
			double t1;
			int t2;
			if (args.Length == 2 &&
				double.TryParse(args[0], NumberStyles.Float, CultureInfo.InvariantCulture, out t1) &&
				int.TryParse(args[1], NumberStyles.Integer, CultureInfo.InvariantCulture, out t2))
			{
				result = new AcValueWithColor(t1, Color.FromArgb(t2));
			}
			return result;
		}
	}
}
