/*
 * Holds an integer in a small wrapper, and builds named display columns from a flat list of
 * values, one column for each group of four, so one column can be read back as an int by its name.
 */
using System.Collections.Generic;
using SELRABEX.Common.Helpers;
using GUI.Charting;

namespace GUI
{
    public class AcInteger
    {
        public int Value { get; set; }

        public AcInteger()
        {
            Value = 0;
        }

        public AcInteger(int value)
        {
            Value = value;
        }
    }

    public class AcComplexParameter : IMultiColumnValue
    {
        public List<ColumnValue> Columns = new List<ColumnValue>();

        public AcComplexParameter() { }

        /// <summary>
        /// Reads values in groups of name, label, value and an int, so 8 values make two columns.
        /// If the length is not divisible by 4, Columns stays empty, and a group whose first item
        /// is not a string is skipped.
        /// </summary>
        public AcComplexParameter(params object[] values)
        {
            Columns.Clear();
            if (values.Length % 4 == 0)
            {
                for (int i = 0; i < values.Length / 4; i++)
                {
                    if (values[i * 4] is string)
                    {
                        string name = values[i * 4] as string;
                        string label = values[i * 4 + 1] as string;
                        Columns.Add(new ColumnValue(name, label, values[i * 4 + 2], (int)values[i * 4 + 3]));
                    }
                }
            }
        }

        public IList<ColumnValue> GetColumns()
        {
            return Columns;
        }

        /// <summary>
        /// Parses the string form of the first column whose Name matches. Returns false with value
        /// -1 when no column matches, and false with value 0 when parsing fails.
        /// </summary>
        public bool ParseToInt(string name, out int value)
        {
            bool Result = false;
            value = -1;
            foreach (ColumnValue Column in Columns)
            {
                if (Column.Name == name)
                {
                    Result = int.TryParse(Column.Value.ToString(), out value);
                    break;
                }
            }
            return Result;
        }
    }
}
