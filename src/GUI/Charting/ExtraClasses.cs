/*
 * Helper types for the charting GUI. AcSecurityDescription ties an instrument id to its entity in
 * Core.DataStorageShared and builds its text label from that id. AcPropertyDefinition reads and
 * writes one field or property by reflection; for a ciScriptIndicator owner it can instead go
 * through a script parameter or the wrapped Indicator. GetValueType supplies the type that callers
 * can pass to SetValue for converting strings. SeriesToSelect pairs a series with extra data to
 * give a list label and an equality test, and SeriesControlLink pairs a series with its pen
 * editor.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using SELRABEX.Common.DataStructures;
using ChartEngines.Interfaces;
using Core;
using TA.Script;

namespace GUI.Charting
{
    public class AcSecurityDescription : IInstrumentDescription
    {
        private int _IdFI;
        public int IdFI 
        { 
            get 
            {
                // The linked entity's id wins over the stored field, so the value given to the
                // setter is only returned while Security is null.
                return Security == null ? _IdFI : Security.IdFi;
            }
            set
            {
                _IdFI = value;
            }
        }
        /// <summary>
        /// Rebuilt on every read from the current IdFI, so it follows later changes to Security or
        /// the id.
        /// </summary>
        public string Description { get { return GetDescription(); } }
        public FinInstrumentEntity Security { get; set; }
        public DataPointsEnum DataKind { get; set; }
        public IDataAggregator Aggregator { get; set; }

        public IDataVisualization DataVisualization { get; set; }

        public string GetDescription()
        {
            return Core.DataStorageShared.GetSecurityCode(IdFI, true, false);
        }

        public AcSecurityDescription(int Id, DataPointsEnum kind, IDataAggregator aggregator, IDataVisualization dataVisualization)
        {
            IdFI = Id;
            DataKind = kind;
            FinInstrumentEntity s = null;
            Aggregator = aggregator;
            DataVisualization = dataVisualization;

            // If the id is not in FinInstruments, s stays null, Security is null, and IdFI falls
            // back to the id passed in.
            Core.DataStorageShared.FinInstruments.TryGetValue(IdFI, out s);
            Security = s;
        }
        public AcSecurityDescription(IInstrumentDescription desc)
        {
            IdFI = desc.IdFI;
            DataKind = desc.DataKind;
            Security = desc.Security;
            Aggregator = desc.Aggregator;
        }
        public override string ToString()
        {
            return Description;
        }
        /// <summary>
        /// Returns false whenever Security is null, even if the stored id equals id.
        /// </summary>
        public bool SameAs(int id)
        {
            bool res = false;
            if (Security != null)
                res = Security.IdFi == id;
            return res;
        }
    }
    public class AcPropertyDefinition
    {
        public Object Owner;
        public MemberInfo MInfo;
        public AdsFuncParameter Parameter;
        /// <summary>
        /// MInfo is expected to be a field or a property, so one of FInfo and PInfo is non-null;
        /// callers fall back to PInfo whenever FInfo is null.
        /// </summary>
        public FieldInfo FInfo
        {
            get
            {
                return MInfo as FieldInfo;
            }
        }
        public PropertyInfo PInfo
        {
            get
            {
                return MInfo as PropertyInfo;
            }
        }
        public ChartEngines.EditableProperty CProperty;
        public ITorlafenControl LinkedControl;
        public Control LinkedLabel;
        public object oldValue;

        public AcPropertyDefinition(Object owner, MemberInfo m, ChartEngines.EditableProperty cp)
        {
            Owner = owner;
            MInfo = m;
            CProperty = cp;
        }

        public void LinkToControl(ITorlafenControl ctrl, Control lbl)
        {
            LinkedControl = ctrl;
            LinkedLabel = lbl;
        }

        /// <summary>
        /// Guid has no Parse(string) lookup here, so it is built through its constructor. Other
        /// types use a public static Parse(string) found by reflection. For example, Int32 and "42"
        /// give int.Parse("42"), the boxed value 42. A type with no such method gets the string
        /// back unchanged.
        /// </summary>
        public static object Convert(Type type, String value)
        {
            if (type == typeof(Guid))
                return new Guid(value);
            else
            {
                MethodInfo Parser = type.GetMethod("Parse", new[] { typeof(String) });
                if (Parser == null)
                    return value;
                else
                    return Parser.Invoke(null, new[] { (object)value });
            }
        }

        internal Type GetValueType()
        {
            // Starts from the member's declared type. For script indicators, a parameter whose
            // name equals the property label overrides it, and the break stops at the first match.
            Type valueType = FInfo != null ? FInfo.FieldType : PInfo.PropertyType;
            if (Owner is ciScriptIndicator)
            {
                List<AdsFuncParameter> pars = (Owner as ciScriptIndicator).GetFuncParameters();
                foreach (var par in pars)
                    if (par.parName == CProperty.Label)
                    {
                        switch (par.parType)
                        {
                            case enumAllowedTypes.et_int: valueType = typeof(Int32); break;
                            case enumAllowedTypes.et_double: valueType = typeof(double); break;
                            case enumAllowedTypes.et_string: valueType = typeof(String); break;
                            case enumAllowedTypes.et_bool: valueType = typeof(bool); break;
                            default:
                                // Parameter types with no case here keep the member's own type.
                                valueType = FInfo != null ? FInfo.FieldType : PInfo.PropertyType;
                                break;
                        }
                        break;
                    }
            }
            return valueType;
        }

        internal void SetValue(Type t, object val, bool convert)
        {
            // For script indicators, only Artificial properties are written through the wrapped
            // Indicator. Others are written on the wrapper itself.
            Object o = Owner is ciScriptIndicator && CProperty.Artificial ? (Owner as ciScriptIndicator).Indicator : Owner;
            // Text is parsed only when convert is set. A non-null Parameter always receives val as
            // given, in either branch, so it skips Convert.
            if (val is String && convert)
            {
                if (Parameter != null)
                    Parameter.SetValue(val, true);
                else if (FInfo != null)
                    FInfo.SetValue(o, Convert(t, val as string));
                else
                    PInfo.SetValue(o, Convert(t, val as string), null);
            }
            else
            {
                if (Parameter != null)
                    Parameter.SetValue(val, true);
                else if (FInfo != null)
                    FInfo.SetValue(o, val);
                else
                    PInfo.SetValue(o, val, null);
            }
        }

        public object GetValue()
        {
            // Uses the same owner rule as SetValue: Artificial properties are read from the
            // wrapped Indicator.
            if (Owner is ciScriptIndicator)
            {
                Object o = CProperty.Artificial ? (Owner as ciScriptIndicator).Indicator : Owner;
                if (Parameter == null)
                {
                    return FInfo != null ? FInfo.GetValue(o) : PInfo.GetValue(o, null);
                }
                else
                {
                    // String parameters expose RealValue, and all other types expose parValue.
                    if (Parameter.parType == enumAllowedTypes.et_string)
                        return Parameter.RealValue;
                    else
                        return Parameter.parValue;
                }
            }
            else
                return FInfo != null ? FInfo.GetValue(Owner) : PInfo.GetValue(Owner, null);
        }

        public int RowIndex { get; set; }

        public override string ToString()
        {
            return CProperty.ToString();
        }
    }
    public class SeriesToSelect
    {
        private IAcAggregatedSeries _aggreagate;
        private object _additional;

        public IAcAggregatedSeries aggreagate { get { return _aggreagate; } set {SetAggregate(value);} }
        private void SetAggregate(IAcAggregatedSeries value)
        {
            _aggreagate = value;
        }
        public string label { get { return GetLabel(); } }
        public object additional { get { return _additional; }
            set { SetAdditional(value); } }

        private void SetAdditional(object value)
        {
            _additional = value;
        }
        public SeriesToSelect(IAcAggregatedSeries ag, object add)
        {
            aggreagate = ag; additional = add;
        }
        /// <summary>
        /// For AdSeries, additional must hold an OhlcStreams value, or the unboxing cast throws.
        /// Series of any other kind get an empty label.
        /// </summary>
        protected string GetLabel()
        {
            string label = "";
            if (aggreagate is AdSeries)
                label = aggreagate.GetCaption(true, false) + GUI.Charting.ChartingControl.StreamNames((OhlcStreams)additional);
            else
                if (aggreagate is ComplexIndicator)
                {
                    label = aggreagate.GetCaption(false, false);
                    // For ComplexIndicator the suffix is added only when additional is a string;
                    // other values leave just the caption.
                    if (additional is string)
                        label += (string)additional;
                }
            return label;
        }
        public override string ToString()
        {
            return label;
        }
        /// <summary>
        /// The kind is checked on the argument's series, and both sides must share the same
        /// aggregate reference. ComplexIndicator entries compare additional by ToString, so neither
        /// may be null. AdSeries entries compare the stream values. Any other kind is never equal.
        /// </summary>
        public bool IsEqual(SeriesToSelect series)
        {
            bool result = false;
            if (series.aggreagate is ComplexIndicator)
            {
                if (aggreagate == series.aggreagate)
                    result = additional.ToString() == series.additional.ToString();
            }
            else
                if (series.aggreagate is AdSeries)
                    if (aggreagate == series.aggreagate)
                        result = (OhlcStreams)additional == (OhlcStreams)series.additional;            
            return result;
        }
    }
    public class SeriesControlLink
    {
        public IAcSeries Series;
        public ExtraPenEdit LinkedControl;
        /// <summary>
        /// The hard cast throws InvalidCastException unless ctrl is an ExtraPenEdit.
        /// </summary>
        public SeriesControlLink(IAcSeries ser, ITorlafenControl ctrl)
        {
            Series = ser;
            LinkedControl = (ExtraPenEdit)ctrl;
        }
    }
}
