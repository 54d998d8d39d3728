/*
 * A highlighting rule that compares a numeric column of a DataRow with either the constant Value
 * or a second column, using a ConditionEnum. It saves to and restores from a semicolon-separated
 * string. Matches(DataRow) looks columns up by name, converts their values with GetDouble, and
 * resolves PropertyInfo from the type named in each column caption, caching it once found. The
 * double overload maps the comparison result onto ranges of ConditionEnum, so the order of that
 * enum's members matters.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Reflection;

namespace SELRABEX.Common.Helpers
{
    public class Indicator
    {
        public string FieldName;
        public ConditionEnum Condition;
        public string SecondFieldName;
        public PropertyInfo FieldInfo;
        public PropertyInfo SecondFieldInfo;
        public double Value;
        public int ImageIndex;
        public bool IsActive; //отмечен для подсветки - несколько подсвеченных подсвечиваются вместе
        public bool IsShown; //тоже несколько показанных вместе мигают

        public string Serialize()
        {
            // Gives "FieldName;Condition;SecondFieldName;Value;ImageIndex", with an empty third
            // part when there is no second field, e.g. "Price;2;;10.5;3". Value uses the current
            // culture, as does the parse in Deserialize.
            string value = string.Format("{0};{1};", FieldName, (int)Condition);

            if (SecondFieldName != null)
                value += SecondFieldName;
            return string.Format("{0};{1};{2}", value, Value, ImageIndex);
        }

        public Stopwatch ProcessTimer = new Stopwatch();

        /// <summary>
        /// Returns false when a column is missing or its value is null or not IComparable.
        /// GetDouble throws for IComparable values it does not handle, such as strings, and the
        /// exception propagates.
        /// </summary>
        public bool Matches(DataRow dr)
        {
            DataColumn col = dr.Table.Columns[FieldName];
            if (col == null)
                return false;

            object value = dr[col];
            if (value == null || !(value is IComparable))
                return false;

            if (FieldInfo == null)
            {
                // Type.GetType with false returns null for an unknown caption, leaving FieldInfo
                // null so the lookup is tried again on the next call.
                Type rowType = Type.GetType(col.Caption, false);
                if (rowType != null)
                    FieldInfo = rowType.GetProperty(FieldName);
            }

            double firstValue = GetDouble(value);
            double secondValue = Value;
            if (SecondFieldName != null)
            {
                col = dr.Table.Columns[SecondFieldName];
                if (col == null)
                    return false;
                value = dr[SecondFieldName];
                if (value == null || !(value is IComparable))
                    return false;
                secondValue = GetDouble(value);

                if (SecondFieldInfo == null)
                {
                    Type rowType = Type.GetType(col.Caption, false);
                    if (rowType != null)
                        SecondFieldInfo = rowType.GetProperty(SecondFieldName);
                }
            }

            return Matches(firstValue, secondValue);
        }

        public bool Matches(double FirstValue, double SecondValue)
        {
            // Conditions up to LessOrEqual accept "less", LessOrEqual through GreaterOrEqual
            // accept "equal", and GreaterOrEqual and above accept "greater". Any other CompareTo
            // result falls through to false.
            switch (FirstValue.CompareTo(SecondValue))
            {
                case -1:
                    if (Condition <= ConditionEnum.LessOrEqual)
                        return true;
                    break;
                case 0:
                    if (Condition >= ConditionEnum.LessOrEqual && Condition <= ConditionEnum.GreaterOrEqual)
                        return true;
                    break;
                case 1:
                    if (Condition >= ConditionEnum.GreaterOrEqual)
                        return true;
                    break;
            }
            return false;
        }

        public static double GetDouble(object value)
        {
            // Dispatches on the runtime type's simple name; types not listed, such as Byte or
            // Single, throw NotSupportedException.
            switch (value.GetType().Name)
            {
                case "Int16": return (Int16)value;
                case "Int32": return (Int32)value;
                case "Int64": return (Int64)value;
                case "UInt16": return (UInt16)value;
                case "UInt32": return (UInt32)value;
                case "UInt64": return (UInt64)value;
                case "Double": return (double)value;
                case "Decimal": return (double)(Decimal)value;
                default: throw new NotSupportedException();
            }
        }

        public static Indicator Deserialize(string value)
        {
            var str = value.Split(';');
            // Anything other than exactly five parts, for example a field name containing ';',
            // yields null. Parse errors are logged and also yield null.
            if (str.Length == 5)
            {
                var item = new Indicator();

                try
                {
                    item.FieldName = str[0];
                    item.Condition = (ConditionEnum)int.Parse(str[1]);
                    if (str[2] != "")
                        item.SecondFieldName = str[2];
                    item.Value = double.Parse(str[3]);
                    item.ImageIndex = int.Parse(str[4]);
                    return item;
                }
                catch (Exception exp)
                {
                    LogFileManager.AddError("Indicator Deserialize exception", exp, Constants.LogError);
                    return null;
                }

            }
            return null;
        }
    }
}
