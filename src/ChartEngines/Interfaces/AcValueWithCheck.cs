/*
 * A number paired with an "allowed" flag, stored as text in the form "value;flag". The number is
 * written and read with the invariant culture, so "2.5;True" round-trips through ToString and
 * TryParse whatever the locale. AsDouble substitutes 1 when the flag is off, and equality compares
 * both parts.
 */
using System;
using System.Globalization;

namespace ChartEngines.Interfaces
{
    public class AcValueWithCheck
    {
        private double _value;

        public double Value
        {
            get
            {
                return GetValue();
            }
            set
            {
                _value = value;
            }
        }
        private double GetValue()
        {
            return _value;
        }

        public bool Allowed
        {
            get;
            set;
        }

        /// <summary>
        /// Returns 1 when Allowed is false, whatever the stored value: (2.5, false) gives 1, while
        /// (2.5, true) gives 2.5.
        /// </summary>
        public double AsDouble
        {
            get
            {
                return Allowed ? _value : 1;
            }
        }

        public AcValueWithCheck()
        {
        }

        public AcValueWithCheck(double value, bool allowed)
        {
            Value = value;
            Allowed = allowed;
        }

        public override string ToString()
        {
            return Value.ToString(CultureInfo.InvariantCulture) + ";" + Allowed;
        }

        /// <summary>
        /// Requires exactly two parts around ';'. NumberStyles.Float accepts a sign, a decimal
        /// point and an exponent but no thousands separators. On failure it returns false with
        /// value null.
        /// </summary>
        public static bool TryParse(string text, out AcValueWithCheck value)
        {
            bool retval = false;

            value = null;

            string[] texts = text.Split(new[] { ';' });

            double val;
            bool allowed;

            if (texts.Length == 2 &&
                Double.TryParse(texts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out val) &&
                Boolean.TryParse(texts[1], out allowed))
            {
                value = new AcValueWithCheck(val, allowed);

                retval = true;
            }

            return retval;
        }

        /// <summary>
        /// Two nulls are equal; one null is not. Values match only when their difference is below
        /// double.Epsilon, the smallest positive double, which in practice means an exact match.
        /// </summary>
        public static bool operator == (AcValueWithCheck val1, AcValueWithCheck val2)
        {
            if ((object)val1 == null)
            {
                return (object)val2 == null;
            }

            return
                (object)val2 != null &&
                Math.Abs(val1.Value - val2.Value) < double.Epsilon &&
                val1.Allowed == val2.Allowed;
        }

        /// <summary>
        /// Mirrors == case by case, so the two operators always give opposite answers.
        /// </summary>
        public static bool operator != (AcValueWithCheck val1, AcValueWithCheck val2)
        {
            if ((object)val1 == null)
            {
                return (object)val2 != null;
            }
            if ((object)val2 == null)
            {
                return true;
            }

            return 
                Math.Abs(val1.Value - val2.Value) >= double.Epsilon ||
                val1.Allowed != val2.Allowed;
        }

        public override bool Equals(object obj)
        {
            return
                obj is AcValueWithCheck &&
                (this == (AcValueWithCheck)obj);
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode() ^ Allowed.GetHashCode();
        }
    }
}
