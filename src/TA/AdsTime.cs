/*
 * Three condition operands for the script condition builder: a fixed time of day, a fixed calendar
 * date, and a per-bar time or date stream. Each one writes itself into the condition text through
 * GetAsConditionPart. Its static Parse turns a function name and argument list back into an
 * instance, so the two must stay in step. AsTime and AsDate take three numeric arguments, while
 * BarTime and BarDate take an optional bar offset. All three classes report the Times group, hold
 * no variables or indicators, and treat any other instance of the same class as the same operand.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing.Design;
using TA.Script;

namespace TA
{
    /// <summary>
    /// Класс-параметр - время.
    /// </summary>
    public class AdsTime : IConditionable
    {
        /// <summary>
        /// Значение параметра.
        /// </summary>
        [DisplayName("Время")]
        [Description("Время")]
        [Category("Описание")]
        [TypeConverter(typeof(TimeParameterConverter))]
        [Editor("TA.GuiTimeEdit, GUI", typeof(UITypeEditor))]
        public DateTime Value
        {
            get;
            set;
        }

        /// <summary>
        /// Инициализирует объект начальными значениями.
        /// </summary>
        public AdsTime()
        {
            // The starting value is midnight on 1 January of DateTime.MinValue's year, which is
            // year 1. GetAsConditionPart writes only the hour, minute and second, so the date part
            // never reaches the condition text.
            DateTime now = DateTime.MinValue;
            Value = new DateTime(now.Year, 1, 1, 0, 0, 0);
        }

        /// <summary>
        /// Возвращает представление условия в строковом виде.
        /// </summary>
        /// <param name="type">Тип параметра.</param>
        /// <returns>Строковое представление условия.</returns>
        public string GetAsConditionPart(Type type = null)
        {
            // Only the time of day is written. For 14:05:30 this yields "AsTime(14, 5, 30)", which
            // Parse reads back into the same time on the year-1 date the constructor also uses.
            return string.Format("AsTime({0}, {1}, {2})", Value.Hour, Value.Minute, Value.Second);
        }

        public override string ToString()
        {
            // Lists and the property grid show a fixed label here, not the stored time.
            return ("Время");
        }

        /// <summary>
        /// A literal time holds no script variable, so the out type is null and the answer is
        /// false.
        /// </summary>
        public bool ContainsVariable(AdsFuncParameter param, out Type type)
        {
            type = null;
            return false;
        }

        /// <summary>
        /// Returns null for any name other than AsTime, so the caller can try other operand
        /// parsers. With exactly three arguments, each argument's parValue text is read as an
        /// integer for hours, minutes and seconds. Any other count leaves the time at 00:00:00.
        /// Non-numeric text makes int.Parse throw a FormatException, and an out-of-range value such
        /// as hour 25 makes the DateTime constructor throw.
        /// </summary>
        public static IConditionable Parse(string src, List<IConditionable> list)
        {
            IConditionable result = null;
            //По синтаксическому анализу, определяем, является ли этот объект параметром
            if (src == "AsTime")
            {
                result = new AdsTime();
                int hours = 0;
                int minuts = 0;
                int seconts = 0;
                if (list.Count == 3)
                {
                    // Очевидное преобразование.
                    hours = int.Parse((list[0] as AdsFuncParameter).parValue.ToString());
                    minuts = int.Parse((list[1] as AdsFuncParameter).parValue.ToString());
                    seconts = int.Parse((list[2] as AdsFuncParameter).parValue.ToString());
                }
                (result as AdsTime).Value = new DateTime(DateTime.MinValue.Year, DateTime.MinValue.Month, DateTime.MinValue.Day, hours, minuts, seconts);
            }
            return result;
        }

        public bool LookForIndicator(List<AdsIndicatorDefinition> indicators)
        {
            return false;
        }

        [Browsable(false)]
        public string ID
        {
            get { return ""; }
        }

        /// <summary>
        /// Equality is by type only: any two AdsTime objects count as the same operand, whatever
        /// their values.
        /// </summary>
        public bool IsTheSame(IConditionable value)
        {
            return (value is AdsTime);
        }

        [Browsable(false)]
        public enumGroupsOfConditions Group
        {
            // The group is fixed at Times, and the setter discards whatever is assigned.
            get { return enumGroupsOfConditions.Times; }
            set { }
        }
    }

    /// <summary>
    /// Класс-параметр - дата.
    /// </summary>
    public class AdsDate : IConditionable
    {
        /// <summary>
        /// Значение параметра.
        /// </summary>
        [DisplayName("Дата")]
        [Description("Дата")]
        [Category("Описание")]
        [TypeConverter(typeof(DateParameterConverter))]
        [Editor("TA.DateParameterEditor, GUI", typeof(UITypeEditor))]
        public DateTime Value
        {
            get;
            set;
        }

        /// <summary>
        /// Инициализирует объект начальными значениями.
        /// </summary>
        public AdsDate()
        {
            // Defaults to today's local date with the time part cleared.
            Value = DateTime.Now.Date;
        }

        /// <summary>
        /// Возвращает представление условия в строковом виде.
        /// </summary>
        /// <param name="type">Тип параметра.</param>
        /// <returns>Строковое представление условия.</returns>
        public string GetAsConditionPart(Type type = null)
        {
            // Year, month and day are written in that order, and Parse reads them back by
            // position, so the argument order must match in both places.
            return string.Format("AsDate({0}, {1}, {2})", Value.Year, Value.Month, Value.Day);
        }

        public override string ToString()
        {
            return ("Дата");
        }

        public bool ContainsVariable(AdsFuncParameter param, out Type type)
        {
            type = null;
            return false;
        }

        /// <summary>
        /// Follows the same contract as AdsTime.Parse. It returns null for any name but AsDate and
        /// reads three integer arguments as year, month and day. A value out of range, such as
        /// month 13, makes the DateTime constructor throw.
        /// </summary>
        public static IConditionable Parse(string src, List<IConditionable> list)
        {
            IConditionable result = null;
            //По синтаксическому анализу, определяем, является ли этот объект параметром
            if (src == "AsDate")
            {
                result = new AdsDate();
                int year = 0;
                int month = 0;
                int day = 0;

                if (list.Count == 3)
                {
                    // Очевидное преобразование.
                    year = int.Parse((list[0] as AdsFuncParameter).parValue.ToString());
                    month = int.Parse((list[1] as AdsFuncParameter).parValue.ToString());
                    day = int.Parse((list[2] as AdsFuncParameter).parValue.ToString());
                }
                (result as AdsDate).Value = new DateTime(year, month, day, 0, 0, 0);                
            }
            return result;
        }

        public bool LookForIndicator(List<AdsIndicatorDefinition> indicators)
        {
            return false;
        }

        [Browsable(false)]
        public string ID
        {
            get { return ""; }
        }

        public bool IsTheSame(IConditionable value)
        {
            return (value is AdsDate);
        }

        [Browsable(false)]
        public enumGroupsOfConditions Group
        {
            get { return enumGroupsOfConditions.Times; }
            set { }
        }
    }

    /// <summary>
    /// Класс-параметр в виде временного ряда
    /// </summary>
    public class AdsTimeStream : IConditionable
    {
        /// <summary>
        /// Режим времени
        /// </summary>
        public enum TimeMode
        {
            /// <summary>
            /// The Now modes take the current bar. The Back modes take a bar counted backward by
            /// BarsBackward.
            /// </summary>
            BarTimeNow,
            BarDateNow,
            BarTimeBack,
            BarDateBack
        }
        /// <summary>
        /// Режим работы
        /// </summary>
        public readonly TimeMode Mode;
        /// <summary>
        /// Смещение в барах назад
        /// </summary>   
        private int barsBackward;

        [DisplayName("Смещение")]
        [Description("Количество баров назад")]
        [Category("Описание")] 
        public int BarsBackward
        {
            // The offset only matters in the two Back modes. In the Now modes the getter reports 0
            // whatever was stored, so the stored value survives but is never written out.
            get { return Mode == TimeMode.BarDateBack || Mode == TimeMode.BarTimeBack ? barsBackward : 0; }
            set
            {
                barsBackward = value;
            }
        }

        /// <summary>
        /// Mode is readonly and set only here, so changing between time and date, or between now
        /// and back, means creating a new instance.
        /// </summary>
        public AdsTimeStream(TimeMode mode)
        {
            Mode = mode;
        }

        /// <summary>
        /// Возвращает представление условия в строковом виде.
        /// </summary>
        /// <param name="type">Тип параметра.</param>
        /// <returns>Строковое представление условия.</returns>
        public string GetAsConditionPart(Type type = null)
        {
            // The Now modes produce a call with no arguments, and the Back modes put the offset
            // inside the call. For BarTimeBack with offset 3 the text is "BarTime(3)". Any
            // unlisted mode falls through to BarTime().
            switch (Mode)
            {                
                case TimeMode.BarDateNow:
                    return "BarDate()";
                case TimeMode.BarDateBack:
                    return string.Format("BarDate({0})", BarsBackward);
                case TimeMode.BarTimeBack:
                    return string.Format("BarTime({0})", BarsBackward);
                case TimeMode.BarTimeNow:
                default:
                    return "BarTime()";
            }
        }

        public override string ToString()
        {
            // Builds the readable label shown in the editor, for example the "Время 3 бара(ов)
            // назад" text for BarTimeBack with offset 3.
            switch (Mode)
            {
                case TimeMode.BarDateNow:
                    return "Текущая дата";
                case TimeMode.BarDateBack:
                    return String.Format("Дата {0} бара(ов) назад", BarsBackward);
                case TimeMode.BarTimeBack:
                    return String.Format("Время {0} бара(ов) назад", BarsBackward);
                case TimeMode.BarTimeNow:
                default:
                    return "Текущее время";
            }
        }

        public bool ContainsVariable(AdsFuncParameter param, out Type type)
        {
            type = null;
            return false;
        }

        /// <summary>
        /// Разбор строки на части и подбор нужного класса для условия
        /// </summary>
        /// <param name="src">Строка условия</param>
        /// <param name="list">Параметры условия</param>
        /// <returns>Инструмент условия</returns>
        public static IConditionable Parse(string src, List<IConditionable> list)
        {            
            // Any argument at all switches the call to a Back mode. Its text goes through
            // int.TryParse, so a non-numeric argument gives an offset of 0 instead of an error.
            // With no arguments the Now mode is chosen. So "BarTime(3)" from GetAsConditionPart
            // parses back to BarTimeBack with offset 3.
            if (src == "BarTime")
            {
                if (list.Count > 0)
                {
                    int barsBack = 0;
                    int.TryParse(((AdsFuncParameter)list[0]).parValue.ToString(), out barsBack);
                    return new AdsTimeStream(TimeMode.BarTimeBack) { BarsBackward = barsBack };
                }
                else
                    return new AdsTimeStream(TimeMode.BarTimeNow);
            }
            if (src == "BarDate")
            {
                if (list.Count > 0)
                {
                    int barsBack = 0;
                    int.TryParse(((AdsFuncParameter)list[0]).parValue.ToString(), out barsBack);
                    return new AdsTimeStream(TimeMode.BarDateBack) { BarsBackward = barsBack };
                }
                else
                    return new AdsTimeStream(TimeMode.BarDateNow);
            }            

            // Null tells the caller the name is neither BarTime nor BarDate.
            return null;
        }

        public bool LookForIndicator(List<AdsIndicatorDefinition> indicators)
        {
            return false;
        }

        [Browsable(false)]
        public string ID
        {
            get { return ""; }
        }

        public bool IsTheSame(IConditionable value)
        {
            return (value is AdsTimeStream);
        }

        [Browsable(false)]
        public enumGroupsOfConditions Group
        {
            get { return enumGroupsOfConditions.Times; }
            set { }
        }
    }
}
