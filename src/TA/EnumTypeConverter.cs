/*
 * Converts enum values to and from strings through their DescriptionAttribute text, falling back
 * to the plain member name when a member has no description.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace TA
{
    internal class EnumTypeConverter : EnumConverter
    {
        private Type _enumType;
        public EnumTypeConverter(Type type)
            : base(type)
        {
            _enumType = type;
        }
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destType)
        {
            return destType == typeof(string);
        }
        public override object ConvertTo(ITypeDescriptorContext context,
        CultureInfo culture, object value, Type destType)
        {
            // Finds the member field by the value's name so that its attributes can be read; a
            // member without a description converts through ToString.
            FieldInfo fi = _enumType.GetField(Enum.GetName(_enumType, value));
            DescriptionAttribute dna =
                (DescriptionAttribute)Attribute.GetCustomAttribute(
                fi, typeof(DescriptionAttribute));

            if (dna != null)
                return dna.Description;
            else
                return value.ToString();
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type srcType)
        {
            return srcType == typeof(string);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            // The first member whose description equals the text exactly, case included, wins;
            // otherwise Enum.Parse takes the text as a member name, so with a description "Foo
            // bar" on Foo both "Foo bar" and "Foo" give Foo.
            foreach (FieldInfo fi in _enumType.GetFields())
            {
                DescriptionAttribute dna =
                    (DescriptionAttribute)Attribute.GetCustomAttribute(
                    fi, typeof(DescriptionAttribute));

                if ((dna != null) && ((string)value == dna.Description))
                    return Enum.Parse(_enumType, fi.Name);
            }
            return Enum.Parse(_enumType, (string)value);
        }

    }
}
