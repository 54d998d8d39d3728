/*
 * Condition elements that implement IConditionable: constants and numbers, arithmetic operations,
 * money functions, variable-argument operations, series functions over one or two input streams,
 * and raw formulas. Each element renders itself as text through GetAsConditionPart, and several
 * rebuild themselves from a token through a static Parse. LookForIndicator walks child elements
 * and reports whether any of them matches the indicator list. IsTheSame compares element kind and,
 * where there is one, the operator or function. Display names and descriptions come from enum
 * description attributes, and the property attributes shape how a property grid shows each
 * element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using Core.Extensions;

namespace TA.Script
{
    #region AdsConstant
    /// <summary>
    /// Константа для наглядного представления аргументов в условиях НЛ
    /// </summary>
    public class AdsConstant : IConditionable
    {
        [ReadOnly(true)]
        [Category("Описание")]
        public string Description { get; set; }

        /// <summary>
        /// Тип константы
        /// </summary>
        public enumValues valueType;

        /// <summary>
        /// Название константы
        /// </summary>
        private string Name;

        /// <summary>
        /// Реализация константы
        /// </summary>
        protected string _value = "0";
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="val">Тип константы</param>
        public AdsConstant(enumValues val)
        {
            // Name comes from the enum's DescriptionAttribute and becomes the condition text for
            // True and False. Description comes from the EnumDescriptionAttribute text and is what
            // ToString shows.
            valueType = val;
            Name = ((DescriptionAttribute)valueType.GetDescriptionAttribute()).Description;
            Description = valueType.GetEnumDescriptionAttribute().Text;
        }

        /// <summary>
        /// Value returns the stored text (initially "0"), True and False return Name, and any other
        /// enum value gives an empty string; the type argument is not used.
        /// </summary>
        public string GetAsConditionPart(Type type = null)
        {
            switch (valueType)
            {
                case enumValues.Value:
                    return _value;
                case enumValues.True:
                case enumValues.False:
                    return Name;
            };
            return string.Empty;
        }

        /// <summary>
        /// A constant never refers to a variable, so type is always null and the result false.
        /// </summary>
        public bool ContainsVariable(AdsFuncParameter param, out Type type)
        {
            type = null;
            return false;
        }

        public override string ToString()
        {
            return Description;
        }

        /// <summary>
        /// Matches only True and False, by exact, case-sensitive comparison with their description
        /// names and without trimming; any other text, numbers included, gives null.
        /// </summary>
        public static IConditionable Parse(string sval)
        {
            IConditionable res = null;

            List<enumValues> operations = new List<enumValues>() { enumValues.True, enumValues.False };
            foreach (enumValues func in operations)
            {
                string name = func.GetDescriptionAttribute().Description;
                if (name == sval)
                {
                    res = new AdsConstant(func);
                    break;
                }
            }

            return res;
        }

        public bool LookForIndicator(List<AdsIndicatorDefinition> indicators)
        { return false; }
        #region IConditionable Members

        [Browsable(false)]
        public string ID
        {
            get { return ""; }
        }

        /// <summary>
        /// Compares only the constant kind, so two AdsValue objects holding different numbers count
        /// as the same.
        /// </summary>
        public bool IsTheSame(IConditionable value)
        { return value is AdsConstant && this.valueType == (value as AdsConstant).valueType; }

        [Browsable(false)]
        public enumGroupsOfConditions Group
        {
            get { return enumGroupsOfConditions.Mixed; }
            set { }
        }
        #endregion
    }

    /// <summary>
    /// Константа для наглядного представления аргументов в условиях НЛ (в виде числа)
    /// </summary>
    public class AdsValue : AdsConstant
    {
        [DisplayName("Значение")]
        [Category("Описание")]
        new public decimal Value
        {
            // Parses the stored text with the invariant culture; if parsing fails, TryParse leaves
            // res at 0, and that is what is returned.
            get 
            {
                decimal res = 0;
                decimal.TryParse(_value, System.Globalization.NumberStyles.Any,  System.Globalization.CultureInfo.InvariantCulture, out res);
                return res;
            }
            set 
            {
                // Stored with the invariant culture, so the condition text always uses '.' as the
                // decimal separator: 1.5m is stored as "1.5".
                _value = value.ToString(System.Globalization.CultureInfo.InvariantCulture); 
            }
        }
        /// <summary>
        /// Конструктор
        /// </summary>
        public AdsValue() : base(enumValues.Value)
        {}

        /// <summary>
        /// Unparsable input becomes 0. Because decimal keeps its scale, "2.50" is stored back as
        /// "2.50".
        /// </summary>
        public AdsValue(string value): this()
        {
            decimal res = 0;
            decimal.TryParse(value, System.Globalization.NumberStyles.Any,  System.Globalization.CultureInfo.InvariantCulture, out res);
            Value = res;
        }
    }
    #endregion

    #region AdsAriphmeticOperation
    /// <summary>
    /// Арифметическая операция для наглядного представления выражений в условиях НЛ
    /// </summary>
    public partial class AdsAriphmeticOperation : IConditionable
    {
        /// <summary>
        /// Аргументы операции
        /// </summary>
        public AdsCondictions Operator;
        /// <summary>
        /// Первый аргумент операции
        /// </summary>
        [DisplayName("X1")]
        [Description("Первый аргумент операции")]
        [Category("Аргументы")]
        public IConditionable X1 { get; set; }
        /// <summary>
        /// Второй аргумент операции
        /// </summary>
        [DisplayName("X2")]
        [Description("Второй аргумент операции")]
        [Category("Аргументы")]
        public IConditionable X2 { get; set; }

        /// <summary>
        /// LookForIndicator calls into both arguments, so X1 and X2 need to be set before it runs.
        /// </summary>
        public AdsAriphmeticOperation(AdsCondictions oper, IConditionable x1, IConditionable x2) : base() 
        {
            Operator = oper;
            X1 = x1;
            X2 = x2;
        }

        /// <summary>
        /// Shows only the operator's description, not its arguments.
        /// </summary>
        public override string ToString()
        {
            return Operator.GetDescriptionAttribute().Description;
        }

        public bool LookForIndicator(List<AdsIndicatorDefinition> indicators)
        {
           
            // Both arguments are visited, with no short-circuit, so both see the list.
            return X1.LookForIndicator(indicators) | X2.LookForIndicator(indicators);
        }
        #region IConditionable Members
        [Browsable(false)]
        public string ID
        {
            get { return ""; }
        }

        /// <summary>
        /// Matches on the operator alone and ignores both arguments.
        /// </summary>
        public bool IsTheSame(IConditionable value)
        { return value is AdsAriphmeticOperation && (value as AdsAriphmeticOperation).Operator == this.Operator; }

        [Browsable(false)]
        public enumGroupsOfConditions Group
        {
            get { return enumGroupsOfConditions.Mixed; }
            set { }
        }
        #endregion
    }

    #endregion
    #region AdsMoney
    /// <summary>
    /// Константа, характеризующая денежные средства
    /// </summary>
    public class AdsMoney : IConditionable
    {
        /// <summary>
        /// Тип денежной проблемы
        /// </summary>
        public readonly enumMoneyFunctions Function;
        /// <summary>
        /// Название денежной проблемы
        /// </summary>
        [ReadOnly(true)]
        public string Description { get; private set; }

        /// <summary>
        /// Реализация денежной проблемы
        /// </summary>
        private readonly string _name;
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="func">Тип денежной проблемы</param>
        public AdsMoney(enumMoneyFunctions func)
        {
            // _name is the enum identifier and is used in the condition text. Description is the
            // human-readable name shown in the grid.
            Function = func;
            _name = func.ToString();
            Description= Function.GetDescriptionAttribute().Description;
	    }

        /// <summary>
        /// Hook for derived types; here it is empty, so the condition text becomes "_name()".
        /// </summary>
        public virtual string GetParameters() { return string.Empty; }

        /// <summary>
        /// Produces "Name(parameters)" and ignores the type argument.
        /// </summary>
        public string GetAsConditionPart(Type type = null)
        {
            return string.Format("{0}({1})", _name, GetParameters());
        }

        public bool ContainsVariable(AdsFuncParameter param, out Type type)
        {
            type = null;
            return false;
        }

        public override string ToString()
        {
            return Description;
        }


        /// <summary>
        /// Trims the input and compares it with enum identifiers, not descriptions, which is the
        /// same form GetAsConditionPart writes. If nothing matches, the result is null.
        /// </summary>
        public static IConditionable Parse(string src)
        {
            IConditionable res = null;

            Array operations = Enum.GetValues(typeof(enumMoneyFunctions));
            string sval = src.Trim();
            foreach (enumMoneyFunctions func in operations)
            {
               if (func.ToString() == sval)
                {
                    res = new AdsMoney(func);
                    break;
                }
            }

            return res;
        }
        public bool LookForIndicator(List<AdsIndicatorDefinition> indicators)
        { return false; }
        #region IConditionable Members
        [Browsable(false)]
        public string ID
        {
            get { return string.Empty; }
        }

        public bool IsTheSame(IConditionable value)
        { return value is AdsMoney && (value as AdsMoney).Function == this.Function; }

        [Browsable(false)]
        public enumGroupsOfConditions Group
        {
            // This is the only element here that reports the Money group; the setter discards any
            // value.
            get { return enumGroupsOfConditions.Money; }
            set { }
        }
        #endregion
    }

    #endregion
    #region AdsUniversalOperation
    /// <summary>
    /// Функция с переменным количеством аргументов для наглядного представления условий НЛ
    /// </summary>
    public partial class AdsUniversalOperation : ICustomTypeDescriptor, IConditionable
    {
        /// <summary>
        /// Аргументы функции
        /// </summary>
        public List<IConditionable> Arguments;

        public AdsUniversalOperation() : base()
        { }

        #region IConditionable Members

        /// <summary>
        /// ORs over every argument without stopping early, so each argument sees the list.
        /// Arguments is not created by the constructor and must be assigned before this call.
        /// </summary>
        public bool LookForIndicator(List<AdsIndicatorDefinition> indicators)
        {
            bool look = false;
            foreach (IConditionable par in Arguments)
            { look |= par.LookForIndicator(indicators); }
            return look;
        }
        #endregion

        #region IAdsScriptElement Members
         [Browsable(false)]
        public string ID
        {
            get { return ""; }
        }

        /// <summary>
        /// Any universal operation matches any other, whatever its arguments.
        /// </summary>
        public bool IsTheSame(IConditionable value)
        { return value is AdsUniversalOperation; }
        
        [Browsable(false)]
        public enumGroupsOfConditions Group
        {
            get { return enumGroupsOfConditions.Mixed; }
            set { }
        }
        #endregion
    }
    #endregion
    #region AdsArgumented
    /// <summary>
    /// Аргументированные функции для наглядного представления условий в НЛ
    /// </summary>
    public  class AdsArgumented : IConditionable
    {
        /// <summary>
        /// Число учтенных предыдушщих баров
        /// </summary>
        [DisplayName("Число баров")]
        [Category("Параметры")]
        public int CountedBars {get;set;}

        /// <summary>
        /// Редактор значений (если есть)
        /// </summary>
        protected IEditorForm _valueEditor;

        [Browsable(false)]
        public IEditorForm ValueEditor { 
            get {return _valueEditor;}
            set { SetValueEditor(value); }
        }
        
        private void SetValueEditor(IEditorForm value)
        {
            _valueEditor  = value;
        }
        /// <summary>
        /// Тип массива
        /// </summary>
        public enumFunctions4Series function;
        
        /// <summary>
        /// Название функции, которая будет вызванна при вычмслении условия
        /// </summary>
        public string Name;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="func">Тип массива</param>
        /// <param name="valueEditor">Редактор значений аргументированной функции (может не быть)</param>
        public AdsArgumented(enumFunctions4Series func, IEditorForm valueEditor)
        {
            // Name is the enum identifier used as the function name in the condition text;
            // Description is taken from the enum's description attribute for display.
            function = func;
            ValueEditor = valueEditor;
            Name = function.ToString();
            Description = function.GetDescriptionAttribute().Description;
        }

        /// <summary>
        /// The base type has no streams: SetStream ignores its input, GetStream returns null, and
        /// derived types override StreamCount.
        /// </summary>
        public virtual void SetStream(int index, IConditionable stream) { }

        public virtual IConditionable GetStream(int index) { return null; }

        [Browsable(false)]
        public virtual int StreamCount { get; set; }

        public virtual string GetParameters() { return ""; }

        /// <summary>
        /// Condition text is the function name followed by the derived type's parameters in
        /// parentheses.
        /// </summary>
        public string GetAsConditionPart(Type type = null)
        { return Name + "(" + GetParameters() + ")"; }

        public bool ContainsVariable(AdsFuncParameter param, out Type type)
        {
            type = null;
            return false;
        }

        [ReadOnly(true)]
        public string Description { get; set; }

        #region TypeDescriptor
        public override string ToString()
        { return Description; }
        #endregion
        
        /// <summary>
        /// src is matched against enum identifiers. The matched member's
        /// EnumDescriptionAttribute.Value holds the derived type to create. The first StreamCount
        /// entries of list become streams. The next entry, if there is one, must be an
        /// AdsFuncParameter whose parValue parses as an integer for CountedBars; otherwise
        /// CountedBars is 1. For a Changes element, one more entry sets BarsBack. For example,
        /// [stream, 3, 2] gives Stream = stream, CountedBars = 3, BarsBack = 2. list must hold at
        /// least StreamCount entries.
        /// </summary>
        public static IConditionable Parse(string src, List<IConditionable> list)
        {
            //function - arg1 - arg2 - CountedBars - BarsBack ((arg1> 2, arg12))
            IConditionable res = null;

            Array operations = Enum.GetValues(typeof(enumFunctions4Series));
            string sval = src.Trim();
            foreach (enumFunctions4Series func in operations)
            {
                if (func.ToString() == sval)
                {
                    SELRABEX.Common.DataStructures.EnumDescriptionAttribute descr = func.GetEnumDescriptionAttribute();
                    // The Changes check comes first, but the Comparison check runs after it and
                    // replaces res if the type matches.
                    if (descr.Value as Type == typeof(AdsArgumentedChanges))
                        res = new AdsArgumentedChanges(func, null);

                    if (descr.Value as Type == typeof(AdsArgumentedComparison))
                        res = new AdsArgumentedComparison(func, null);
                    // If the description names neither derived type, the loop ends and null is
                    // returned.
                    if (res == null)
                        break;
                    AdsArgumented adsArg = (AdsArgumented)res;
                    int streamCount = adsArg.StreamCount;
                    for (int i = 0; i < streamCount; i++)
                        adsArg.SetStream(i, list[i]);
                    
                    // int.Parse throws on non-integer text, and the cast throws if the entry is
                    // not an AdsFuncParameter.
                    adsArg.CountedBars = list.Count > streamCount ? int.Parse(((AdsFuncParameter)list[streamCount]).parValue.ToString()) : 1;
                    if (res is AdsArgumentedChanges)
                    {
                        AdsArgumentedChanges adsArgChange = (AdsArgumentedChanges)res;
                        if (list.Count > streamCount + 1)
                            adsArgChange.BarsBack = int.Parse(((AdsFuncParameter)list[streamCount + 1]).parValue.ToString());
                    }
                    // Stops at the first matching identifier.
                    break;
                }
            }

            return res;
        }

        /// <summary>
        /// LookForIndicator delegates to this virtual method; the base type has no streams and
        /// reports false.
        /// </summary>
        public virtual bool DoLookForIndicator(List<AdsIndicatorDefinition> indicators)
        { return false; }

        public bool LookForIndicator(List<AdsIndicatorDefinition> indicators)
        {
            return this.DoLookForIndicator(indicators);
        }

        #region IConditionable Members
        [Browsable(false)]
        public string ID
        {
            get { return ""; }
        }

        /// <summary>
        /// Elements with the same function count as the same, whatever their streams or bar counts.
        /// </summary>
        public bool IsTheSame(IConditionable value)
        { return value is AdsArgumented && (value as AdsArgumented).function ==  this.function; }

        [Browsable(false)]
        public enumGroupsOfConditions Group
        {
            get { return enumGroupsOfConditions.Mixed; }
            set { }
        }
        #endregion
    }

    /// <summary>
    /// Аргументированные функции для наглядного представления условий в НЛ
    /// </summary>
    public class AdsArgumentedChanges : AdsArgumented
    {
        /// <summary>
        /// Использующийся ряд
        /// </summary>
        [DisplayName("Ряд")]
        [Category("Параметры")]
        [Editor("TA.AgrumentEditor, GUI", typeof(UITypeEditor))] 
        [TypeConverter(typeof(ConditionableConverter))]
        public IConditionable Stream { get; set; }

        /// <summary>
        /// Число баров назад
        /// </summary>
        [DisplayName("Баров назад")]
        [Category("Параметры")]
        public int BarsBack { get; set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="func">Тип массива</param>
        /// <param name="ValueEditor">Редактор значений аргументированной функции (может не быть)</param>
        public AdsArgumentedChanges(enumFunctions4Series func, IEditorForm ValueEditor)
            : base(func, ValueEditor) { CountedBars = 1;  }

        /// <summary>
        /// Emits "stream, CountedBars, BarsBack". With no stream, CountedBars 1 from the
        /// constructor and BarsBack 0, this is ", 1, 0".
        /// </summary>
        public override string GetParameters()
        { return string.Format("{0}, {1}, {2}", Stream == null ? string.Empty : Stream.GetAsConditionPart(), CountedBars, BarsBack); }

        /// <summary>
        /// Only index 0 is used; other indexes are ignored, which matches a StreamCount of 1.
        /// </summary>
        public override void SetStream(int index, IConditionable stream)
        {
            if (index == 0)
                Stream = stream;
        }

        public override int StreamCount { get { return 1; } }

        /// <summary>
        /// Calls into Stream directly, so Stream must be set first.
        /// </summary>
        public override bool DoLookForIndicator(List<AdsIndicatorDefinition> indicators)
        {
            return Stream.LookForIndicator(indicators);
        }
    }

    public class AdsArgumentedComparison : AdsArgumented
    {
        [DisplayName("Ряд №1")]
        [Category("Параметры")]
        [Editor("TA.AgrumentEditor, GUI", typeof(UITypeEditor))]
        [TypeConverter(typeof(ConditionableConverter))]
        public IConditionable Stream1 { get; set; }
        [DisplayName("Ряд №2")]
        [Category("Параметры")]
        [Editor("TA.AgrumentEditor, GUI", typeof(UITypeEditor))]
        [TypeConverter(typeof(ConditionableConverter))]
        public IConditionable Stream2 { get; set; }

        public AdsArgumentedComparison(enumFunctions4Series func, IEditorForm ValueEditor)
            : base(func, ValueEditor) { CountedBars = 1; }

        /// <summary>
        /// Both streams are rendered with IndicatorResult as the requested type and must both be
        /// set.
        /// </summary>
        public override string GetParameters()
        { return string.Format("{0}, {1}", Stream1.GetAsConditionPart(typeof(IndicatorResult)), Stream2.GetAsConditionPart(typeof(IndicatorResult))); }

        /// <summary>
        /// Index 0 sets Stream1 and index 1 sets Stream2, matching the two streams Parse reads when
        /// StreamCount is 2; other indexes are ignored.
        /// </summary>
        public override void SetStream(int index, IConditionable stream)
        {
            if (index == 0)
                Stream1 = stream;
            if (index == 1)
                Stream2 = stream;
        }

        public override int StreamCount
        {
            get
            {
                return 2;
            }
        }
        public override bool DoLookForIndicator(List<AdsIndicatorDefinition> indicators)
        {
            // Both streams are queried before the OR, so each sees the indicator list.
            bool res1 = Stream1.LookForIndicator(indicators);
            bool res2 = Stream2.LookForIndicator(indicators);
            return (res1 || res2);
        }
    }
    #endregion
    #region AdsFormula
    /// <summary>
    /// Формула
    /// </summary>
    public class AdsFormula : IConditionable
    {
        /// <summary>
        /// Сама формула
        /// </summary>
        [DisplayName("Формула")]
        [Category("Параметры")]
        public string Formula { get; set; }
        /// <summary>
        /// Конструкор класса
        /// </summary>
        public AdsFormula(string formula)
        {
            Formula = formula;
        }

        /// <summary>
        /// The formula text is passed through unchanged as the condition text.
        /// </summary>
        public string GetAsConditionPart(Type type = null)
        { return Formula; }

        public bool ContainsVariable(AdsFuncParameter param, out Type type)
        {
            type = null;
            return false;
        }
        public bool LookForIndicator(List<AdsIndicatorDefinition> indicators)
        { return false; }

        #region IConditionable Members
        [Browsable(false)]
        public string ID
        {
            get { return ""; }
        }

        /// <summary>
        /// Any two formulas count as the same, whatever their text.
        /// </summary>
        public bool IsTheSame(IConditionable value)
        { return value is AdsFormula; }

        [Browsable(false)]
        public enumGroupsOfConditions Group
        {
            get { return enumGroupsOfConditions.Mixed; }
            set { }
        }
        #endregion
    }
    #endregion
}
