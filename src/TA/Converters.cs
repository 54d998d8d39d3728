/*
 * Type converters that set how parameters, conditions, dates and series names look and are typed
 * in a property grid. Parameter and condition objects show their ToString, and a null shows as
 * empty text. DateParameterConverter reads and writes a DateTime through its Format property with
 * the invariant culture. TimeParameterConverter only swaps that format, so both directions use the
 * same pattern. ResultStreamTypeConverter asks the shown definition's indicator to create its
 * series and offers their names.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using TA.Script;

namespace TA
{
    /// <summary>
    /// Property grid text of a parameter or a condition: the object's own ToString. Editing is
    /// done through the property's editor, not by typing.
    /// </summary>
    public class ParameterConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                return value == null ? string.Empty : value.ToString();
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>
    /// Property grid text of an IConditionable argument, with its own properties expandable.
    /// </summary>
    public class ConditionableConverter : ExpandableObjectConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                return value == null ? string.Empty : value.ToString();
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>
    /// A DateTime shown and typed as a time of day ("HH:mm:ss").
    /// </summary>
    public class TimeParameterConverter : DateParameterConverter
    {
        protected override string Format { get { return "HH:mm:ss"; } }
    }

    /// <summary>
    /// A DateTime shown and typed as a date ("dd.MM.yyyy").
    /// </summary>
    public class DateParameterConverter : TypeConverter
    {
        /// <summary>
        /// Both ConvertFrom and ConvertTo read this property, so text written in one pattern parses
        /// back with the same pattern.
        /// </summary>
        protected virtual string Format { get { return "dd.MM.yyyy"; } }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string text = value as string;
            if (text != null)
            {
                // Text that does not match Format exactly throws FormatException. With the
                // time-only format, the parsed value gets the current date as its date part.
                return DateTime.ParseExact(text.Trim(), Format, CultureInfo.InvariantCulture);
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Non-DateTime values, or other target types, fall through to the base converter.
            if (destinationType == typeof(string) && value is DateTime)
            {
                return ((DateTime)value).ToString(Format, CultureInfo.InvariantCulture);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>
    /// Offers the names of the series the shown indicator computes.
    /// </summary>
    public class ResultStreamTypeConverter : StringConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            // GetStandardValuesExclusive is not overridden, so a name outside the offered list can
            // still be typed.
            return true;
        }

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // context is used without a null check, so a null context throws
            // NullReferenceException.
            var instance = context.Instance as AdsIndicatorDefinition;
            var points = new SortedList<string, SortedList<long, double>>();
            var drawing = new SortedList<string, AdsSeriesDrawing>();
            if (instance != null && instance.Indicator != null)
            {
                // The lists are new and empty, so only the names InitSeries adds are offered.
                // IndStandardDeviation adds just "STD".
                instance.Indicator.InitSeries(points, drawing);
            }
            // The names come out sorted by the SortedList. When there is no definition or no
            // indicator, the list is empty.
            return new StandardValuesCollection(new List<string>(points.Keys));
        }
    }
}
