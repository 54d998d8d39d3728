/*
 * Holds a named script parameter that carries a number, a text or a flag, and can link to another
 * parameter. Implicit conversions and operator overloads let it act as a plain number in
 * expressions. Values arrive through SetValue, TrySetValue or Deserialize, which notify the
 * Changed delegate and the Owner. They leave as display text, condition parts, binary fields or C#
 * source lines built by Prepare4Compiler. While Link is set, display text and RealValue come from
 * the linked parameter. FuncParametersCollection groups parameters for a property grid through
 * per-index descriptors, and FuncParameterPropertyDescriptor edits one parameter as text, where a
 * name can become a link.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.Reflection;
using System.Globalization;
using SELRABEX.Common.Helpers;
using System.Drawing.Design;

namespace TA.Script
{
	/// <summary>
	/// The numeric parValue, the text stringValue and the flag boolValue are kept side by side, and
	/// parType decides which of them reads, writes, Serialize and Prepare4Compiler use.
	/// </summary>
	public class AdsFuncParameter : IConditionable
	{
		/// <summary>
		/// Written to XML as the "name" attribute; together with Value it is the only data kept in
		/// XML, since type, text, flag, link and multiplier are marked XmlIgnore.
		/// </summary>
		[XmlAttribute("name")]
		public string parName;
		[XmlIgnore]
		private AdsFuncParameter _link = null;

		[XmlIgnore]
		[Browsable(false)]
		public enumAllowedTypes parType
		{
			get => _parType;
			set => SetParType(value);
		}
		void SetParType(enumAllowedTypes value)
		{
			_parType = value;
		}

		[XmlIgnore]
		[Browsable(false)]
		public string Description { get; set; }

	    [XmlIgnore] [Browsable(false)] public AdsFuncParameter Link
	    {
	        get => _link;
	        set => SetLink(value);
	    }

	    void SetLink(AdsFuncParameter value)
	    {
	        _link = value;
	    }

		[XmlIgnore]
		public double DefaultValue;

		[XmlIgnore]
		public double parValue;
		[XmlIgnore]
		public string stringValue = null;
		[XmlIgnore]
		public bool boolValue = false;

		[XmlIgnore]
		enumAllowedTypes _parType = enumAllowedTypes.String;

		/// <summary>
		/// Receives ParameterWasChanged after every SetValue, and after each successful
		/// TrySetValue.
		/// </summary>
		[XmlIgnore] public ScriptedCode Owner;
		/// <summary>
		/// Emitted as the last constructor argument in generated code; no arithmetic shown here
		/// applies it.
		/// </summary>
		[XmlIgnore] public double multiplier = 1;
		[XmlIgnore]
        public Action<AdsFuncParameter> Changed;

        /// <summary>
        /// True only for a name equal to the empty string, as the implicit conversion from double
        /// produces; a null name from the default constructor gives false.
        /// </summary>
        public bool IsEmpty() => parName == string.Empty;

#region Constructors   

		public AdsFuncParameter() { }
		/// <summary>
		/// Sets only name and number; parType stays String, so SetValue, display text and
		/// Prepare4Compiler treat this parameter as text until the type is changed.
		/// </summary>
		public AdsFuncParameter(string name, double value) : this()
		{
			parName = name;
			parValue = value;
		}
		public AdsFuncParameter(string name, bool value) : this()
		{
			parName = name;
			boolValue = value;
		}
		public AdsFuncParameter(string name, string value) : this()
		{
			parName = name;
			stringValue = value;
		}
        public AdsFuncParameter(string name, string value, string description = null) : this(name, value)
        {
            parType = enumAllowedTypes.String;
            Description = description;
        }
        public AdsFuncParameter(string name, bool value, string description = null) : this(name, value)
        {
            parType = enumAllowedTypes.Boolean;
            Description = description;
        }
        /// <summary>
        /// DefaultValue is recorded only when type is Double; for Integer it stays 0.
        /// </summary>
        public AdsFuncParameter(string name, enumAllowedTypes type, double value, double mult = 1, string description = null) : this(name, value)
		{
			parType = type;
			multiplier = mult;
			if (type == enumAllowedTypes.Double)
				DefaultValue = value;
			Description = description;
        }
		public AdsFuncParameter(string name, enumAllowedTypes type, int value, double mult, string description = null) : this(name, (double)value)
		{
			parType = type;
			multiplier = mult;
			if (type == enumAllowedTypes.Double)
				DefaultValue = value;
			Description = description;
        }
        /// <summary>
        /// Copies name, type, number, multiplier and link, but not text, flag, Description, Owner
        /// or handlers. The unary minus relies on this copy.
        /// </summary>
        public AdsFuncParameter(AdsFuncParameter template) : this(template.parName, template.parType, template.parValue, template.multiplier)
        {
            Link = template.Link;
        }
        #endregion

		/// <summary>
		/// Parses the current-culture text of parValue, so only whole numbers that fit in Int32
		/// succeed; 3.5 gives "3.5", which Int32.Parse rejects.
		/// </summary>
		public int ParseToInt()
		{
			return Int32.Parse(parValue.ToString());
		}

		/// <summary>
		/// Builds an unnamed String-typed parameter, so IsEmpty is true and ToString gives an empty
		/// name.
		/// </summary>
		public static implicit operator AdsFuncParameter(double value)
		{
			return new AdsFuncParameter("", value);
		}
		/// <summary>
		/// Round-trips parValue through its current-culture text; a null reference gives NaN rather
		/// than an exception.
		/// </summary>
		public static implicit operator double(AdsFuncParameter value)
		{
			if((object)value != null)
				return Double.Parse(value.parValue.ToString());
			return Double.NaN;
		}

		[Browsable(false)]
		[XmlAttribute("value")]
		public double Value
		{
			get => parValue;
			set => parValue = value;
        }

	    /// <summary>
	    /// Equality stays by reference while == compares Value, so two distinct parameters that
	    /// both hold 3.0 are == but not Equals, and hash codes follow the reference.
	    /// </summary>
	    public override bool Equals(object obj)
	    {
	        return base.Equals(obj);
	    }

        public override int GetHashCode()
	    {
	        return base.GetHashCode();
	    }

        #region Операторы сравнения и арифметические операторы
	    public static double operator +(AdsFuncParameter param1, AdsFuncParameter param2)
		{
			return param1.parValue + param2.parValue;
		}

		public static double operator +(AdsFuncParameter param, double value)
		{
			return param.Value + value;
		}

		public static double operator +(double value, AdsFuncParameter param)
		{
			return param.Value + value;
		}

		/// <summary>
		/// The int overloads truncate Value toward zero before the integer math: 7.9 + 2 gives 9,
		/// and -7.9 + 2 gives -5.
		/// </summary>
		public static int operator +(AdsFuncParameter param, int value)
		{
			return (int)param.Value + value;
		}

		public static int operator +(int value, AdsFuncParameter param)
		{
			return (int)param.Value + value;
		}

		/// <summary>
		/// Changes the same instance in place and returns it, without firing Changed or notifying
		/// Owner.
		/// </summary>
		public static AdsFuncParameter operator ++(AdsFuncParameter param)
		{
			param.parValue = param.Value + 1;
			return param;
		}

		public static double operator -(AdsFuncParameter param1, AdsFuncParameter param2)
		{
			return param1.parValue - param2.parValue;
		}

		public static double operator -(AdsFuncParameter param, double value)
		{
			return param.Value - value;
		}

		public static double operator -(double value, AdsFuncParameter param)
		{
			return value - param.Value;
		}

		/// <summary>
		/// Returns a new parameter through the copy constructor with the sign flipped; the operand
		/// itself is not changed.
		/// </summary>
		public static AdsFuncParameter operator -(AdsFuncParameter param)
		{
			var res = new AdsFuncParameter(param)
			{
				Value = -1*param.Value
			};
			return res;
		}

		public static int operator -(AdsFuncParameter param, int value)
		{
			return (int)param.Value - value;
		}

		public static int operator -(int value, AdsFuncParameter param)
		{
			return value - (int)param.Value;
		}

		public static AdsFuncParameter operator --(AdsFuncParameter param)
		{
			param.parValue = param.Value - 1;
			return param;
		}

		public static double operator *(AdsFuncParameter param1, AdsFuncParameter param2)
		{
			return param1.parValue * param2.parValue;
		}

		public static double operator *(AdsFuncParameter param, double value)
		{
			return param.Value * value;
		}

		public static double operator *(double value, AdsFuncParameter param)
		{
			return param.Value * value;
		}

		public static int operator *(AdsFuncParameter param, int value)
		{
			return (int)param.Value * value;
		}

		public static int operator *(int value, AdsFuncParameter param)
		{
			return (int)param.Value * value;
		}

		public static double operator /(AdsFuncParameter param1, AdsFuncParameter param2)
		{
			return param1.parValue / param2.parValue;
		}

		public static double operator /(AdsFuncParameter param, double value)
		{
			// The parameter is not truncated, like the other double overloads. For example,
			// 7.9 / 2.0 gives 3.95.
			return param.Value / value;
		}

		public static double operator /(double value, AdsFuncParameter param)
		{
			return value / param.Value;
		}

		/// <summary>
		/// Integer division after truncation: 7.9 / 2 gives 3, and a divisor of 0 throws
		/// DivideByZeroException, unlike the double overloads, which give infinity or NaN.
		/// </summary>
		public static int operator /(AdsFuncParameter param, int value)
		{
			return (int)param.Value / value;
		}

		public static int operator /(int value, AdsFuncParameter param)
		{
			return value / (int)param.Value;
		}

		/// <summary>
		/// Against a double, a null parameter is never equal, so != returns true for it.
		/// </summary>
		public static bool operator ==(double value, AdsFuncParameter param)
		{
			return (object)param != null && value == param.Value;
		}

		public static bool operator ==(AdsFuncParameter param, double value)
		{
			return (object)param != null && value == param.Value;
		}

		/// <summary>
		/// Parameter-to-parameter comparisons all go through Compare, so a null operand sorts below
		/// any parameter and two nulls are equal.
		/// </summary>
		public static bool operator ==(AdsFuncParameter param1, AdsFuncParameter param2)
		{
			return Compare(param1, param2) == 0;
		}

		public static bool operator !=(double value, AdsFuncParameter param)
		{
			return (object)param == null || !(value == param.Value);
		}

		public static bool operator !=(AdsFuncParameter param, double value)
		{
			return (object)param == null || !(value == param.Value);
		}

		public static bool operator !=(AdsFuncParameter param1, AdsFuncParameter param2)
		{
			return Compare(param1, param2) != 0;
		}

		public static bool operator >(double value, AdsFuncParameter param)
		{
			return value > param.Value;
		}

		public static bool operator >(AdsFuncParameter param, double value)
		{
			return param.Value > value;
		}

		public static bool operator >(AdsFuncParameter param1, AdsFuncParameter param2)
		{
			return Compare(param1, param2) > 0;
		}

		public static bool operator <(double value, AdsFuncParameter param)
		{
			return value < param.Value;
		}

		public static bool operator <(AdsFuncParameter param, double value)
		{
			return param.Value < value;
		}

		public static bool operator <(AdsFuncParameter param1, AdsFuncParameter param2)
		{
			return Compare(param1, param2) < 0;
		}

		public static bool operator >=(double value, AdsFuncParameter param)
		{
			return value >= param.Value;
		}

		public static bool operator >=(AdsFuncParameter param, double value)
		{
			return param.Value >= value;
		}

		public static bool operator >=(AdsFuncParameter param1, AdsFuncParameter param2)
		{
			return Compare(param1, param2) >= 0;
		}

		public static bool operator <=(double value, AdsFuncParameter param)
		{
			return value <= param.Value;
		}

		public static bool operator <=(AdsFuncParameter param, double value)
		{
			return param.Value <= value;
		}

		public static bool operator <=(AdsFuncParameter param1, AdsFuncParameter param2)
		{
			return Compare(param1, param2) <= 0;
		}

		/// <summary>
		/// The identity check lets two nulls, or one instance compared with itself, give 0 before
		/// any Value is read. A null param1 yields Int32.MinValue and a null param2 Int32.MaxValue,
		/// so null counts as the smallest. Otherwise double.CompareTo decides: 2.0 against 5.0
		/// gives a negative result, so &lt; is true. NaN values differ under !=, but CompareTo
		/// ranks NaN below every number and equal to NaN.
		/// </summary>
		private static int Compare(AdsFuncParameter param1, AdsFuncParameter param2)
		{
			if ((object)param1 == (object)param2)
			{
				return 0;
			}

			if ((object)param1 == null)
			{
				return Int32.MinValue;
			}

			if ((object)param2 == null)
			{
				return Int32.MaxValue;
			}

			if (param1.Value != param2.Value)
			{
				return param1.Value.CompareTo(param2.Value);
			}

			return 0;
		}

		/// <summary>
		/// The int is widened to double, so 3 == 3.0 is true, but 3 == 3.2 is false.
		/// </summary>
		public static bool operator ==(int value, AdsFuncParameter param)
		{
			return value == param.Value;
		}

		public static bool operator ==(AdsFuncParameter param, int value)
		{
			return value == param.Value;
		}

		public static bool operator !=(int value, AdsFuncParameter param)
		{
			return !(value == param.Value);
		}

		public static bool operator !=(AdsFuncParameter param, int value)
		{
			return !(value == param.Value);
		}

		public static bool operator >=(int value, AdsFuncParameter param)
		{
			return value >= param.Value;
		}

		public static bool operator >=(AdsFuncParameter param, int value)
		{
			return param.Value >= value;
		}

		public static bool operator <=(int value, AdsFuncParameter param)
		{
			return value <= param.Value;
		}

		public static bool operator <=(AdsFuncParameter param, int value)
		{
			return param.Value <= value;
		}

		public static bool operator >(int value, AdsFuncParameter param)
		{
			return value > param.Value;
		}

		public static bool operator >(AdsFuncParameter param, int value)
		{
			return param.Value > value;
		}

		public static bool operator <(int value, AdsFuncParameter param)
		{
			return value < param.Value;
		}

		public static bool operator <(AdsFuncParameter param, int value)
		{
			return param.Value < value;
		}
#endregion

		/// <summary>
		/// Gives only the name; the value text comes from _Value.
		/// </summary>
		public override string ToString()
		{
			return parName;
		}

		/// <summary>
		/// p must not be null, since its text is read first. A parameter argument becomes the Link
		/// when its name differs or no link exists yet. Its text is then copied for a String
		/// target, and its parValue for any other type. Any other argument is parsed by parType,
		/// and a successful parse clears Link. Owner is notified even when parsing fails, but
		/// Changed fires only when callChanged is true.
		/// </summary>
		public void SetValue(object p, bool callChanged = false)
		{
			var pString = p.ToString();

			if (p is AdsFuncParameter value)
			{
				if (value._Name != this._Name || Link == null)
					Link = value;
				if (parType == enumAllowedTypes.String)
					stringValue = value.stringValue;
				else
					parValue = value.parValue;
			}
			else
			{
				// A Boolean text that cannot be parsed leaves the parameter untouched apart from
				// the notifications.
				switch (parType)
				{
					case enumAllowedTypes.String:
						stringValue = pString;
						Link = null;
						break;

					case enumAllowedTypes.Integer:
						var outInt = -1;
						if (Int32.TryParse(pString, out outInt))
						{
							parValue = outInt;
							Link = null;
						}
						break;
					// A comma is turned into a dot before invariant parsing, so "3,5" gives 3.5,
					// while "1,234.5" becomes "1.234.5" and fails.
					case enumAllowedTypes.Double:
						double outDoube = -1;
						if (Double.TryParse(pString.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out outDoube))
						{
							parValue = outDoube;
							Link = null;
						}
						break;
					case enumAllowedTypes.Boolean:
						bool outBool;
						if (Boolean.TryParse(pString, out outBool))
						{
							boolValue = outBool;
							Link = null;
						}
						break;
				}
			}
            if (callChanged)
                Changed?.Invoke(this);
			Owner?.ParameterWasChanged(this);
		}
		/// <summary>
		/// Unlike SetValue, this parses only Integer and Double, and Double uses the current
		/// culture without swapping commas. Passing a parameter sets Link but still returns false,
		/// so it fires no notifications. The return value is true only when a number was parsed.
		/// </summary>
		public bool TrySetValue(object p)
		{
			var result = false;

			var pString = p.ToString();
			if (p is AdsFuncParameter value)
			{
				Link = value;
			}
			else
			{
				switch (parType)
				{
					case enumAllowedTypes.Integer:
						var outInt = -1;
						if (Int32.TryParse(pString, out outInt))
						{
							parValue = outInt;
							result = true;
						}
						break;
					case enumAllowedTypes.Double:
						double outDoube = -1;
						if (Double.TryParse(pString, out outDoube))
						{
							parValue = outDoube;
							result = true;
						}
						break;
				}
			}
            if(result)
			    Changed?.Invoke(this);
			if(result)
				Owner?.ParameterWasChanged(this);
            return result;
		}

		/// <summary>
		/// Falls back to int for any parType outside the four listed.
		/// </summary>
		public Type GetTypeOfValue()
		{
			Type res = typeof(int);

			switch (parType)
			{
				case enumAllowedTypes.Integer:
					res = typeof(int);
					break;
				case enumAllowedTypes.Double:
					res = typeof(double);
					break;
				case enumAllowedTypes.String:
					res = typeof(string);
					break;
				case enumAllowedTypes.Boolean:
					res = typeof(bool);
					break;
			}

			return res;
		}

		#region IConditionable Members

		/// <summary>
		/// Handlers may veto a rename or retype by setting handled to true. With several handlers,
		/// the out value left by the last one decides.
		/// </summary>
		public event ParameterIsChanging Changing;

		[DisplayName("Имя"), Description("Имя параметра"), Category("Определение")]
		public string _Name => parName;
		public void Set_Name(string value)
		{
			bool handled = false;
			if (this.Changing != null)
				this.Changing(this, value, null, out handled);
			if (!handled)
				parName = value;
		}

		[XmlIgnore]
		[DisplayName("Тип"), Description("Тип параметра"), Category("Определение")]
		[TypeConverter(typeof(EnumTypeConverter))]
		public enumAllowedTypes _Type => parType;
		public void Set_Type(enumAllowedTypes value)
		{
			bool handled = false;
			if (this.Changing != null)
				this.Changing(this, null, value, out handled);
			if (!handled)
				parType = value;
		}
        [DisplayName("Значение"), Category("Определение"), Description("Значение параметра")]
        public string _Value => Get_Value();

        /// <summary>
        /// A linked parameter shows the link's name. A Double shows parValue with a comma swapped
        /// for a dot, so 2.5 under a comma culture still reads "2.5". Integer and any other type
        /// show parValue's current-culture text.
        /// </summary>
        private string Get_Value()
		{
			string res = "";

			if(HasLink)
				res = Link._Name;
			else
			{
				switch(parType)
				{
					case enumAllowedTypes.Double:
						res = parValue.ToString().Replace(',', '.');
						break;
					case enumAllowedTypes.String:
						res = stringValue;
						break;
					default:
						res = parValue.ToString();
						break;                        
				}
			}

			return res;
		}

		[XmlIgnore]
		[Browsable(false)]
		public object RealValue => GetRealValue();
        /// <summary>
        /// Follows the link recursively until a parameter without a link, or one linked to itself,
        /// is reached. It returns the text for String and a boxed double for every other type.
        /// </summary>
        object GetRealValue()
		{
			if(HasLink && Link != this)
				return Link.RealValue;

			if (parType == enumAllowedTypes.String)
				return stringValue;
			return parValue;
		}

		/// <summary>
		/// Returns the linked parameter object itself, not its value.
		/// </summary>
		public object GetRealValueForTesting()
		{
            if(HasLink)
			    return Link;
            return parValue;
		}

        [XmlIgnore]
		[DisplayName("Описание"), Description("Описание параметра"), Category("Определение")]
		public string _Description => Description;

        /// <summary>
        /// The name wins whenever it is non-empty. An unnamed parameter falls back to _Value, so
        /// the implicit double 4.5 yields "4.5", and only then to Value in invariant text.
        /// </summary>
        public string GetAsConditionPart(Type type = null)
		{
			if (!string.IsNullOrEmpty(parName))
				return parName;
            if(!string.IsNullOrEmpty(_Value))
                return _Value;
            if (!double.IsNaN(Value))
                return Value.ToString(CultureInfo.InvariantCulture);
            return string.Empty;
        }

		public bool ContainsVariable(AdsFuncParameter param, out Type type)
		{
			type = null;
			return false;
		}

        /// <summary>
        /// Null unless Description is set; FuncParameterPropertyDescriptor passes these to its base
        /// so the grid shows name, description and category.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
		public Attribute[] Attributes
		{
			get
			{
				if (Description != null)
					return new Attribute[]{new DisplayNameAttribute(parName),
												 new DescriptionAttribute(Description),
												 new CategoryAttribute("Параметры алгоритма")};
				else
					return null;
			}
		}

		/// <summary>
		/// Compares against the trimmed source, and the loop does not stop, so with duplicate names
		/// the last match wins; no match gives null.
		/// </summary>
		public static IConditionable Parse(string src, List<AdsFuncParameter> parameters)
		{
			IConditionable res = null;

			string tsrc = src.Trim();

			foreach (var item in parameters)
			{
				if(item._Name == tsrc)
					res = item;
			}
			return res;
		}

		public bool LookForIndicator(List<AdsIndicatorDefinition> indicators)
		{
			return false;
		}

        [XmlIgnore]
		[Browsable(false)]
		public string ID => _Value;
		public bool IsTheSame(IConditionable value)
		{
			return value is AdsFuncParameter;
		}

        [XmlIgnore]
        [Browsable(false)]
        public enumGroupsOfConditions Group
		{
			get
			{
				return enumGroupsOfConditions.Parameters;
			}
			// Assignments are ignored; the group is always Parameters.
			set { }
		}

		#endregion

        /// <summary>
        /// Builds C# source lines that declare a backing field __name and a property name, so
        /// parName must be a valid identifier. The number is written in round-trip form, read back
        /// in the current culture and reprinted invariantly. A name of Period with value 14 and
        /// multiplier 1 gives ExtractDouble(14) and (double)1. Variables use SetVariable and no
        /// attribute. Parameters get [ParameterProperty()] and SetParameter.
        /// </summary>
        public string Prepare4Compiler(bool isVariable)
		{
			StringBuilder sb = new StringBuilder();

			string valueString = Double.Parse(parValue.ToString("R")).ToString("R", CultureInfo.InvariantCulture);
			if (isVariable)
			{
				sb.AppendLine(String.Format("AdsFuncParameter __{0} = new AdsFuncParameter(\"{0}\", enumAllowedTypes.Double, AdsFuncParameter.ExtractDouble({1}), (double){2});",
					parName, valueString, multiplier.ToString(CultureInfo.InvariantCulture)));
				sb.AppendLine(String.Format("public AdsFuncParameter {0}", parName));
				sb.AppendLine(String.Format("{{ get {{ return __{0}; }} set {{ SetVariable(__{0}, value);}}}}", parName));
			}
			else
			{
				switch(_parType)
				{
					case enumAllowedTypes.String:
						// RealValue is placed inside quotes with quotes and backslashes escaped.
						// When the parameter has a link, the value comes from the end of the link
						// chain.
						sb.AppendLine(String.Format("AdsFuncParameter __{0} = new AdsFuncParameter(\"{0}\", \"{1}\");",
							parName, Convert.ToString(RealValue).Replace("\\", "\\\\").Replace("\"", "\\\"")));
						sb.AppendLine("[ParameterProperty()]");
						sb.AppendLine(String.Format("public AdsFuncParameter {0}", parName));
						sb.AppendLine(String.Format("{{ get {{ return __{0}; }} set {{ SetParameter(__{0}, value);}}}}", parName));
						break;
					// Every non-String type, Integer and Boolean included, is emitted as a Double
					// parameter built from parValue.
					default:
						sb.AppendLine(String.Format("AdsFuncParameter __{0} = new AdsFuncParameter(\"{0}\", enumAllowedTypes.Double, AdsFuncParameter.ExtractDouble({1}), (double){2});",
							parName, valueString, multiplier.ToString(CultureInfo.InvariantCulture)));
						sb.AppendLine("[ParameterProperty()]");
						sb.AppendLine(String.Format("public AdsFuncParameter {0}", parName));
						sb.AppendLine(String.Format("{{ get {{ return __{0}; }} set {{ SetParameter(__{0}, value);}}}}", parName));
						break;
				}
			}

			return sb.ToString();
		}

		public void Deserialize(BinaryReaderNullable reader)
		{
			// Reads the fields in the same order Serialize writes them. For String and Boolean the
			// text is the string or the flag; a flag text that does not parse (a number, as written
			// before) leaves boolValue as it was.
			parName = reader.ReadString();
			// The type must be set before the switch, which chooses which field the value text
			// fills.
			parType = (enumAllowedTypes)reader.ReadInt32();
			string val = reader.ReadString();
				switch(parType)
				{
					case enumAllowedTypes.Integer:
						// Integer text must be a plain whole number; grouped or fractional text
						// throws here.
						parValue = int.Parse(val);
						break;
					case enumAllowedTypes.Double:
						parValue = double.Parse(val.Replace(',', '.'), 
							NumberStyles.Any,
							CultureInfo.InvariantCulture);
						break;
					case enumAllowedTypes.String:
						stringValue = val;
						break;
					case enumAllowedTypes.Boolean:
						if (Boolean.TryParse(val, out bool outBool))
							boolValue = outBool;
						break;
				}
			
		}
		public void Serialize(BinaryWriterNullable writer)
		{
			// The layout is name, type code as Int32, then value text, and Deserialize reads it
			// back in that same order.
			writer.Write(parName);
			writer.Write((int)parType);
			// parValue is written in current-culture text. Deserialize turns commas into dots for
			// Double, but it would fail on Integer data written with grouping. A String parameter
			// writes its text instead (empty when it has none), a Boolean one its flag.
			writer.Write(parType == enumAllowedTypes.String ? stringValue ?? string.Empty
				: parType == enumAllowedTypes.Boolean ? boolValue.ToString() : parValue.ToString());
		}

		[XmlIgnore]
		[Browsable(false)]
		public SELRABEX.Common.Helpers.EntityType TypeID
		{
			get;
			set;
		}

		#region Временное

		/// <summary>
		/// Reads the backing field directly, so it never goes through the Link getter.
		/// </summary>
		[Browsable(false)]
		public bool HasLink => _link != null;

		#endregion

		#region Обеспечение совместимости со старой версией
		/// <summary>
		/// A null value gives defaultValue.
		/// </summary>
		public static double ExtractDouble(object value, double defaultValue = double.NaN, bool processWithNull = true)
		{
			var res = defaultValue;

			if (value != null || processWithNull)
			{
				if (value is AdsFuncParameter)
					res = ((AdsFuncParameter)value).Value;
				else
				{
					var src = Convert.ToString(value);
					src = src.Replace(",", ".");
					if (!double.TryParse(src, NumberStyles.Float, CultureInfo.InvariantCulture,
						out res))
					{
						res = defaultValue;
					}
				}

			}

			return res;
		}

		public static double ConvertDouble(object value, double defaultValue = double.NaN, bool processWithNull = true)
		{
			var res = defaultValue;

			if (value != null || processWithNull)
			{
				if (value is AdsFuncParameter)
					res = ((AdsFuncParameter)value).Value;
				else res = Convert.ToDouble(value);
			}

			return res;
		}

		/// <summary>
		/// A parameter gives its number in current-culture text rather than its name; null gives an
		/// empty string.
		/// </summary>
		public static string ConvertToString(object value)
		{
			var res = string.Empty;

			if (value != null)
			{
				if (value is AdsFuncParameter)
					res = ((AdsFuncParameter)value).Value.ToString();
				else res = value.ToString();
			}

			return res;
		}

		/// <summary>
		/// Returns the same instance for a parameter; otherwise wraps any readable number in a new
		/// unnamed parameter, so "3" gives one holding 3, and unreadable text or NaN gives null.
		/// </summary>
		public static AdsFuncParameter GetParameter(object x)
		{
			AdsFuncParameter param1 = null;
			if (x is AdsFuncParameter)
				param1 = ((AdsFuncParameter)x);
			else
			{
				var asDouble = ExtractDouble(x);
				if (!double.IsNaN(asDouble))
					param1 = new AdsFuncParameter(string.Empty, asDouble);
			}
			return param1;
		}
		#endregion
	}

	/// <summary>
	/// The editor is named by assembly-qualified text, so its type is only looked up when GetEditor
	/// runs.
	/// </summary>
	[Editor(
	"TA.FuncParameterEditor, GUI",
	typeof(System.Drawing.Design.UITypeEditor))]
	public class FuncParameterPropertyDescriptor : PropertyDescriptor
	{
		AdsFuncParameter _value;

		public FuncParameterPropertyDescriptor(AdsFuncParameter val) :
			base(val.parName, val.Attributes)
		{
			_value = val;
		}

		public override Type ComponentType
		{
			get
			{
				return null;
			}
		}

		public override bool IsReadOnly
		{
			get
			{
				return false;
			}
		}

		public override Type PropertyType
		{
			get
			{
				return typeof(System.String);
			}
		}

		public override bool CanResetValue(object component)
		{
			return false;
		}

		/// <summary>
		/// Mirrors _Value's choices but boxes parValue as a double for numeric types and gives the
		/// flag as text.
		/// </summary>
		public override object GetValue(object component)
		{
			if(_value.HasLink)
				return _value.Link._Name;
			if(_value.parType == enumAllowedTypes.String)
				return _value.stringValue;
			if(_value.parType == enumAllowedTypes.Boolean)
				return _value.boolValue.ToString();
			return _value.parValue;
		}

		public override void ResetValue(object component)
		{
		}

		/// <summary>
		/// For an indicator definition, the entered text is first looked up as a variable name. A
		/// match links the parameter to that variable; otherwise the text is parsed by type.
		/// SetValue is called without callChanged, so only Owner is notified.
		/// </summary>
		public override void SetValue(object component, object value)
		{
			AdsFuncParameter param = null;
			if(component is AdsIndicatorDefinition indDef)
			{
				if (indDef.GetVariableByName != null)
					param = indDef.GetVariableByName(value.ToString());
			}
			else if(component is IObjectWithParameters)
			{
				param = null;
			}
			if(param == null)
				_value.SetValue(value.ToString());
			else _value.SetValue(param);
		}

        /// <summary>
        /// Reads this class's Editor attribute and creates a new editor instance on every call.
        /// </summary>
        public override object GetEditor(Type editorBaseType)
        {
            var attr = typeof(FuncParameterPropertyDescriptor).GetCustomAttributes(typeof(EditorAttribute), true)
                .FirstOrDefault() as EditorAttribute;
            if (attr != null)
            {
                var myEditorTypeName = attr.EditorTypeName;
                var type = Type.GetType(myEditorTypeName);
                return Activator.CreateInstance(type);
            }
            else return null;
        }

		public override bool ShouldSerializeValue(object component)
		{
			return false;
		}
	}

	/// <summary>
	/// Holds parameters in CollectionBase's list and shows them to a property grid as one read-only
	/// entry per index.
	/// </summary>
	public class FuncParametersCollection:System.Collections.CollectionBase, ICustomTypeDescriptor, IEnumerable<AdsFuncParameter>
	{
		public void Add(AdsFuncParameter parameter)
		{
			List.Add(parameter);
		}
        public void Add(IList<AdsFuncParameter> parameters)
        {
            foreach (var param in parameters)
            {
                this.Add(param);
            }
        }

		public void Remove(AdsFuncParameter parameter)
		{
			List.Remove(parameter);
		}

		public AdsFuncParameter this[int index]
		{
			get
			{
				var action = this.List[index];
				return (AdsFuncParameter)action;
			}
			set
			{
				this.List[index] = value;
			}
		}

		public AdsFuncParameter this[string name]
		{
			get
			{
				return GetItemByName(name);
			}
			set
			{
				SetItemByName(name, value);
			}
		}

		/// <summary>
		/// Only the text for a String item, otherwise parValue, is copied, so link and type of
		/// value are not carried over; an unknown name is silently ignored.
		/// </summary>
		private void SetItemByName(string name, AdsFuncParameter value)
		{
			// Only the text for a String item, otherwise parValue, is copied, so link and type of
			// value are not carried over. An unknown name is silently ignored.
			var item = this.List.Cast<AdsFuncParameter>().FirstOrDefault(i=>i.parName == name);
			if (item != default(AdsFuncParameter))
			{
				if (item.parType == enumAllowedTypes.String)
					item.SetValue(value.stringValue ?? string.Empty);
				else
					item.SetValue(value.parValue);
			}
		}

		/// <summary>
		/// Gives the first item with that exact name, or null when none matches.
		/// </summary>
		private AdsFuncParameter GetItemByName(string name)
		{
			return this.List.Cast<AdsFuncParameter>().FirstOrDefault(i => i.parName == name);
		}

		#region ICustomTypeDescriptor Members

		public AttributeCollection GetAttributes()
		{
			return TypeDescriptor.GetAttributes(this, true);
		}

		public string GetClassName()
		{
			return TypeDescriptor.GetClassName(this, true);
		}

		public string GetComponentName()
		{
			return TypeDescriptor.GetComponentName(this, true);
		}

		public TypeConverter GetConverter()
		{
			return TypeDescriptor.GetConverter(this, true);
		}

		public EventDescriptor GetDefaultEvent()
		{
			return TypeDescriptor.GetDefaultEvent(this, true);
		}

		public PropertyDescriptor GetDefaultProperty()
		{
			return TypeDescriptor.GetDefaultProperty(this, true);
		}

		public object GetEditor(Type editorBaseType)
		{
			return TypeDescriptor.GetEditor(this, editorBaseType, true);
		}

		public EventDescriptorCollection GetEvents(Attribute[] attributes)
		{
			return TypeDescriptor.GetEvents(this, attributes, true);
		}

		public EventDescriptorCollection GetEvents()
		{
			return TypeDescriptor.GetEvents(this, true);
		}

		/// <summary>
		/// The attribute filter is ignored; all items are returned.
		/// </summary>
		public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
			return GetProperties();
		}

		public PropertyDescriptorCollection GetProperties()
		{
			PropertyDescriptorCollection pds = new PropertyDescriptorCollection(null);
			for (int i = 0; i < List.Count; i++)
			{
				FuncParametersCollectionPropertyDescriptor pd = new FuncParametersCollectionPropertyDescriptor(this, i);
				pds.Add(pd);
			}
			return pds;
		}

		public object GetPropertyOwner(PropertyDescriptor pd)
		{
			return this;
		}

		/// <summary>
		/// Joins items with ", ": a link shows its target's name, text is wrapped in single quotes,
		/// and a Double has its comma turned into a dot.
		/// </summary>
		public override string ToString()
		{
			string result = "";

			foreach (var item in this.List)
			{
				AdsFuncParameter param = item as AdsFuncParameter;

				if (result != "")
					result += ", ";

				if(param.HasLink)
					result += param.Link._Name;
				else if(param.parType == enumAllowedTypes.String)
					result += "\'" + param.stringValue + "\'";
				else if (param.parType == enumAllowedTypes.Double)
					result += param.parValue.ToString().Replace(',', '.');
				else result += param.parValue.ToString();
			}

			return result;
		}

		/// <summary>
		/// Joins with ";" and prints Double values invariantly. A Double 1.5, a String x and a link
		/// to b give 1.5;'x';b. Quotes inside text are not escaped.
		/// </summary>
		public string ToString4Compiler()
		{
			string result = "";

			foreach (var item in this.List)
			{
				AdsFuncParameter param = item as AdsFuncParameter;

				if (result != "")
					result += ";";

				if (param.HasLink)
					result += param.Link._Name;
				else if (param.parType == enumAllowedTypes.String)
					result += "\'" + param.stringValue + "\'";
				else if (param.parType == enumAllowedTypes.Double)
					result += param.parValue.ToString(CultureInfo.InvariantCulture);
				else result += param.parValue.ToString();
			}

			return result;
		}

		/// <summary>
		/// Clears first and then adds the same instances, so both collections share parameter
		/// objects.
		/// </summary>
		public void Copy(FuncParametersCollection parameters)
		{
			List.Clear();

			foreach (var item in parameters)
			{
				this.List.Add(item);
			}
		}
		#endregion

		#region IEnumerable<AdsFuncParameter> Members

		public IEnumerator<AdsFuncParameter> GetEnumerator()
		{
			for (int i = 0; i < this.List.Count; i++)
			{
				yield return (AdsFuncParameter)this.List[i];
			}
		}
		#endregion

		#region IEnumerable Members

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
		#endregion
	}

	/// <summary>
	/// Describes the item at a fixed index, so descriptors must be rebuilt through GetProperties
	/// after items are added or removed.
	/// </summary>
	public class FuncParametersCollectionPropertyDescriptor : PropertyDescriptor
	{
		private FuncParametersCollection collection = null;
		private int index = -1;

		public FuncParametersCollectionPropertyDescriptor(FuncParametersCollection coll, int idx)
			: base("#" + idx.ToString(), null)
		{
			this.collection = coll;
			this.index = idx;
		}


		public override AttributeCollection Attributes
		{
			get
			{
				return new AttributeCollection(null);
			}
		}

		public override bool CanResetValue(object component)
		{
			return true;
		}

		public override Type ComponentType
		{
			get
			{
				return this.collection.GetType();
			}
		}

		public override string DisplayName
		{
			get
			{
				AdsFuncParameter param = this.collection[index];
				return (param.parName);
			}
		}

		/// <summary>
		/// The grid's description line shows the current number rather than the parameter's
		/// Description.
		/// </summary>
		public override string Description
		{
			get
			{
				AdsFuncParameter param = this.collection[index];
				return param.parValue.ToString();
			}
		}

		public override object GetValue(object component)
		{
			return this.collection[index].parValue;
		}

		public override bool IsReadOnly
		{
			get { return true; }
		}

		public override string Name
		{
			get { return "#" + index.ToString(); }
		}

		public override Type PropertyType
		{
			get { return this.collection[index].GetType(); }
		}

		public override void ResetValue(object component)
		{
		}

		public override bool ShouldSerializeValue(object component)
		{
			return true;
		}

		/// <summary>
		/// Parses with the invariant culture, where a comma is a group separator, so "3,5" gives 35
		/// while "3.5" gives 3.5.
		/// </summary>
		public override void SetValue(object component, object value)
		{
			var res = value.ToString();
			this.collection[index].parValue = Double.Parse(res, CultureInfo.InvariantCulture);
		}
	}

	/// <summary>
	/// Both conversions pass straight to ExpandableObjectConverter, which lets the grid expand the
	/// object into its properties.
	/// </summary>
	public class FuncParameterConverter : ExpandableObjectConverter
	{
		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			return base.ConvertFrom(context, culture, value);
		}
	}

	/// <summary>
	/// CanConvertFrom accepts only a string source, and the conversions themselves are left to the
	/// base TypeConverter.
	/// </summary>
	public class OneParameterConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			var res = sourceType == typeof(string);

			return res;
		}
		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			return base.ConvertTo(context, culture, value, destinationType);
		}
    }
}
