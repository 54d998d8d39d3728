/*
 * Converts enum values to display text and back for property grids, by reading attributes on the
 * enum's fields through reflection. The converter instance remembers the enum type it was built
 * for and uses it when only a name or description string is at hand. The static helpers fall back
 * to the field name when a field has no attribute. The reverse lookups return the input string
 * unchanged when nothing matches.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Globalization;
using SELRABEX.Common.DataStructures;

namespace TA
{
	/// <summary>
	/// Name: EnumDescConverter
	/// Description: Класс конвертирует перечисления, для вывода значений в расширенном варианте.
	///              Берет описание из EnumDescription свойств перечисления.
	///              Применяется при отображении значений в таблице настроек.
	///              Как использовать: [TypeConverter(typeof(EnumDescConverter))]
	///              над перечислением, которое нужно отобразить
	/// </summary>
	public class EnumDescConverter : EnumConverter
	{
        // тип перечисления для конвертации
        protected Type myVal;

        // Метод конвертации перечисления
        public static string GetEnumDescription2(Enum value)
        {
            // Finds the field named after the value and reads its DescriptionAttribute, whereas
            // GetEnumDescription reads EnumDescriptionAttribute instead.
            FieldInfo fi = value.GetType().GetField(value.ToString());
            DescriptionAttribute[] attributes = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);

            if (attributes.Length == 0)
                return value.ToString();
            else
                return attributes[0].Description;
        }

		// Метод конвертации перечисления
		public static string GetEnumDescription2(Type value, string name)
		{
			FieldInfo fi = value.GetField(name);
			DescriptionAttribute[] attributes = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);

			if (attributes.Length == 0)
				return name;
			else
				return attributes[0].Description;
		}

		public static object GetEnumValue(Type value, string description)
		{
			// Each field is matched first by its EnumDescriptionAttribute text and then by its own
			// name, so both display text and raw member names convert back. The first field that
			// matches wins. The string target passed to GetValue is ignored for static fields such
			// as enum members.
			FieldInfo[] fis = value.GetFields();

			foreach (var fi in fis)
			{
			    var attributes =
			        (EnumDescriptionAttribute[]) fi.GetCustomAttributes(typeof (EnumDescriptionAttribute), false);

			    if (attributes.Length != 0 && (attributes[0].Text == description))
					return fi.GetValue(fi.Name);
				else if (fi.Name == description)
					return fi.GetValue(fi.Name);
			}

			// Unmatched text comes back as the same string, not as an enum value.
			return description;
		}

		/// <summary>
		/// Конструктор
		/// </summary>
		public EnumDescConverter(Type type)
			: base(type) 
		{
			this.myVal = type;
		}

		/// <summary>
		/// Метод конвертации перечисления
		/// </summary>
		public static string GetEnumDescription(Enum value)
		{
			FieldInfo fi = value.GetType().GetField(value.ToString());            
		    var attributes =
		        (EnumDescriptionAttribute[]) fi.GetCustomAttributes(typeof (EnumDescriptionAttribute), false);

		    if (attributes.Length == 0)
                return value.ToString();
            else
                return attributes[0].Text;
		}

		public static string GetEnumDescription(Type value, string name)
		{
			FieldInfo fi = value.GetField(name);
		    var attributes =
		        (EnumDescriptionAttribute[]) fi.GetCustomAttributes(typeof (EnumDescriptionAttribute), false);

		    if (attributes.Length == 0)
				return name;
			else
				return attributes[0].Text;
		}

		/// <summary>
		/// Unlike GetEnumValue, this matches only description text. A member name passed in comes
		/// back unchanged through the fallback.
		/// </summary>
		public static string GetEnumName(Type value, string description)
		{
			FieldInfo[] fis = value.GetFields();

			foreach (var fi in fis)
			{						
			    var attributes =
			        (EnumDescriptionAttribute[]) fi.GetCustomAttributes(typeof (EnumDescriptionAttribute), false);

			    if (attributes.Length != 0 && (attributes[0].Text == description))
					return fi.Name;
			}

			return description;
		}

		/// <summary>
		/// A string converted to string is read as a member name of the converter's enum type and
		/// replaced by that member's description.
		/// </summary>
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if ((value is Enum) && (destinationType == typeof(string)))
				return GetEnumDescription((Enum)value);

			if ((value is string) && (destinationType == typeof(string)))
				return GetEnumDescription(myVal, (string)value);

			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string)
			{
				// Display text is turned back into the enum value, so an edit in the grid stores
				// the member rather than its description.
				return GetEnumValue(myVal, (string)value);
			}

			if (value is Enum)
			{
				// An Enum value passed in comes back as its description text, the same result
				// ConvertTo gives.
				return GetEnumDescription((Enum)value);
			}

			return base.ConvertFrom(context, culture, value);
		}
	}
}
