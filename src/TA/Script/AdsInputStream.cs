using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using ChartEngines.Interfaces;
using TA;

namespace TA.Script
{
    /// <summary>
    /// Описатель входящей информации
    /// </summary>
    public class AdsInputStream : IConditionable, IInputSeries
    {
        AdsInput _baseInput;
        /// <summary>
        /// Базовый входящий ряд
        /// </summary>
        [DisplayName("Входной ряд")]
        [Category("Описание")]
        public AdsInput BaseInput
        {
            get { return _baseInput; }
            set { SetBaseInput(value); }
        }

        private void SetBaseInput(AdsInput value)
        {
            _baseInput = value;
            NameWithTheStream = "";
        }

        public DataPointsEnum StreamType;

        int barsBackward;
        /// <summary>
        /// Смещение ряда относительно текущего
        /// </summary>
        [DisplayName("Смещение")]
        [Description("Количество баров назад")]
        [Category("Описание")]
        public int BarsBackward
        {
            get { return barsBackward; }
            set { barsBackward = value; }
        }
        string streamName;
        /// <summary>
        /// Название ряда
        /// </summary>
        [DisplayName("Ряд")]
        [ReadOnly(true)]
        [Description("Имя ряда")]
        [Category("Описание")]
        [Browsable(false)]
        public string StreamName
        {
            get { return streamName; }
        }
        /// <summary>
        /// Конструктор входного ряда
        /// </summary>
        /// <param name="baseInput">Источник информации</param>
        /// <param name="name">Имя вычисляемого ряда</param>
        /// <param name="type">Тип вычисляемого ряда</param>
        public AdsInputStream(AdsInput baseInput, string name, DataPointsEnum type)
        {
            BaseInput = baseInput;
            streamName = name;
            StreamType = type;
        }

        /// <summary>
        /// A stream of the input's own type.
        /// </summary>
        public AdsInputStream(AdsInput baseInput, string name) : this(baseInput, name, baseInput.Type)
        {
        }

        public string Name
        {
            // Returns null when no base input is set.
            get { return BaseInput?.Name; }
        }

        private string NameWithTheStream = "";
        /// <summary>
        /// Имя входящей информации с именем обслуживающего класса Ads
        /// </summary>
        /// <remarks>Имя входящей информации с именем обслуживающего класса Ads</remarks>
        public static implicit operator string(AdsInputStream input)
        {
            return input.ToString();
        }
        /// <summary>
        /// Значение входящей информации в текущей точке
        /// </summary>
        /// <remarks>Значение входящей информации в текущей точке</remarks>
        public static implicit operator double(AdsInputStream input)
        {
            // Reads the value at offset 0, the current bar. BarsBackward is not applied here.
            return input.BaseInput.Owner.GetValue4Doubles(input.ToString(), 0);
        }

        /// <summary>
        /// Both sides are first turned into their current-bar values. Division and remainder follow
        /// double rules, so a zero divisor gives Infinity or NaN rather than an exception.
        /// </summary>
        public static double operator +(AdsInputStream value1, AdsInputStream value2)
        {
            return (double)value1 + (double)value2;
        }

        public static double operator -(AdsInputStream value1, AdsInputStream value2)
        {
            return (double)value1 - (double)value2;
        }

        public static double operator *(AdsInputStream value1, AdsInputStream value2)
        {
            return (double)value1 * (double)value2;
        }

        public static double operator /(AdsInputStream value1, AdsInputStream value2)
        {
            return (double)value1 / (double)value2;
        }

        public static double operator %(AdsInputStream value1, AdsInputStream value2)
        {
            return (double)value1 % (double)value2;
        }
        /// <summary>
        /// Значение входящени информации относительно текущей точки
        /// </summary>
        /// <param name="index">Количество и направление бар относительно текущих</param>
        /// <returns></returns>
        public double this[int index]
        {
            get
            {
                return BaseInput.Owner.GetValue4Doubles(ToString(), index);
            }
        }

        public double this[double index]
        {
            get
            {
                // The cast truncates toward zero, so 2.7 reads offset 2 and -1.5 reads offset -1.
                return BaseInput.Owner.GetValue4Doubles(ToString(), (int)index);
            }
        }

        public string GetAsConditionPart(Type type = null)
        {
            // Builds the text that Parse reads back. For example, input SBER, stream Close and
            // BarsBackward 2 give "SBER.Close[2]", while a stream of the input's own type with
            // offset 0 gives just "SBER".
            return $"{(BaseInput.Type != StreamType ? BaseInput.Name + "." + StreamName : BaseInput.Name)}{(BarsBackward != 0 ? "[" + BarsBackward.ToString() + "]" : "")}";
        }

        /// <summary>
        /// An input stream holds no variables, so the out type is always null.
        /// </summary>
        public bool ContainsVariable(AdsFuncParameter param, out Type type)
        {
            type = null;
            return false;
        }

        /// <summary>
        /// Every input is checked and a later match overwrites an earlier one, so the last input
        /// with the same name wins. If no input matches, or the stream named after the dot does not
        /// exist, the result is null.
        /// </summary>
        static public IConditionable Parse(string src, List<AdsInput> inputs)
        {
            IConditionable result = null;
            // For example, "\"SBER.Close[2]\"" becomes SBER.Close[2] and is split into "SBER" and
            // "Close[2]".
            string srcBase = src.Replace("\"", "").Trim();  // убрать двойные кавычки и пробелы
            string[] parts = srcBase.Split('.');
            string baseName = parts[0].Split('[')[0];

            foreach (AdsInput inp in inputs)
            {
                if (inp.Name == baseName)
                {
                    AdsInput baseInp = inp;
                    // далее - ищем имя базового входящего ряда, после нее бывает точка, 
                    // поэтому отрезаем ее
                    string variable = (parts.Length == 1 ? parts[0].Substring(baseName.Length) : parts[1]).Trim();
                    // выделить из имени входящего ряда колчество баров назад
                    string[] tmp = variable.Split('[', ']');

                    if (tmp.Length > 1)
                    {
                        variable = tmp[0];
                    }

                    // теперь - проверяем на существование такого ряда в базовом входящем

                    if (variable == "" || baseInp.StreamExists(variable))
                    {
                        result = new AdsInputStream(baseInp,
                                variable != "" ? variable : baseName,
                                (parts.Length > 1) ? DataPointsEnum.userSeries : baseInp.Type);

                        int barsBackward = 0;
                        if (tmp.Length > 1)
                            int.TryParse(tmp[1], out barsBackward);
                        ((AdsInputStream)result).BarsBackward = barsBackward;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// This text is the key passed to the owner for values and points, so it must match the
        /// series names the owner holds.
        /// </summary>
        public override string ToString()
        {
            if (BaseInput == null)
                return StreamName;
            if (BaseInput.Type == StreamType)
                return BaseInput.Name;
            // The combined name is built once, on the first call, and then reused.
            if (NameWithTheStream == "")
                NameWithTheStream = $"{BaseInput.Name}.{StreamName}";
            return NameWithTheStream;
        }

        public bool LookForIndicator(List<AdsIndicatorDefinition> indicators)
        {
            return false;
        }

        /// <summary>
        /// Идентификатор условия
        /// </summary>
        /// <remarks>Идентификатор условия</remarks>
        [Browsable(false)]
        public string ID
        {
            get { return ToString(); }
        }

        /// <summary>
        /// Only the type is compared, so any two input streams count as the same kind of condition.
        /// </summary>
        public bool IsTheSame(IConditionable value)
        {
            return value is AdsInputStream;
        }

        /// <summary>
        /// Группа описателя
        /// </summary>
        /// <remarks>Группа описателя</remarks>
        [Browsable(false)]
        public enumGroupsOfConditions Group { get => enumGroupsOfConditions.Inputs; set { } }
        /// <summary>
        /// The points are fetched by ID, the full stream name, but are stored under StreamName.
        /// Times and the current index are fetched by the base input name.
        /// </summary>
        static public implicit operator IndicatorResult(AdsInputStream value)
        {
            SortedList<string, SortedList<long, double>> points = new SortedList<string, SortedList<long, double>>
            {
                { value.StreamName, value.BaseInput.Owner.GetDoublePoints(value.ID) }
            };
            return new IndicatorResult(value.StreamName, points,
                value.BaseInput.Owner.GetTimes(value.Name), 
                value.BaseInput.Owner.GetCurrentIndex(value.Name), value);
        }
    }

    /// <summary>
    /// Декоратор входящего ряда
    /// </summary>
    public class InputDescriptor : PropertyDescriptor
    {
        /// <summary>
        /// Shows one input as a string property whose value is the input's IdFI.
        /// </summary>
        AdsInput _input;
        /// <summary>
        /// Конструктор декоратора
        /// </summary>
        public InputDescriptor(AdsInput inp)
            : base(inp.Name, inp.Attributes)
        {
            _input = inp;
        }

        /// <summary>
        /// Тип декорируемого класса
        /// </summary>
        public override Type ComponentType
        {
            get { return null; }
        }
        /// <summary>
        /// Возращает, является ли свойство доступным только для чтения
        /// </summary>
        public override bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Тип декорируемого свойства
        /// </summary>
        public override Type PropertyType
        {
            get { return typeof(string); }
        }

        /// <summary>
        /// Выполняется ли сброс значения свойства компонента
        /// </summary>
        public override bool CanResetValue(object component)
        {
            return false;
        }
        /// <summary>
        /// Получает значение свойства компонента
        /// </summary>
        public override object GetValue(object component)
        {
            // Returns the same value for any component, because the value comes from the stored
            // input.
            return _input.IdFI;
        }
        /// <summary>
        /// Возвращает значение свойства по умолчанию для этого компонента
        /// </summary>
        public override void ResetValue(object component)
        {
        }
        /// <summary>
        /// Устанавливает значение свойства компонента
        /// </summary>
        public override void SetValue(object component, object value)
        {
        }
        /// <summary>
        /// Возвращает редактор, поддерживаемый вместе со свойством
        /// </summary>
        public override object GetEditor(Type editorBaseType)
        {
            // An editor registered by name with ScriptsManager takes precedence. The standard
            // lookup is used only when none is found.
            object editor = ScriptsManager.Instance.GetEditor(editorBaseType.Name);
            if (editor == null)
                editor = base.GetEditor(editorBaseType);
            return editor;
        }
        /// <summary>
        /// Определяет, следует ли сохранять значение свойства компонента
        /// </summary>
        public override bool ShouldSerializeValue(object component)
        {
            return false;
        }
    }
    /// <summary>
    /// Декоратор ввходящей информации
    /// </summary>
    public class InputCollectionPropertyDescriptor : PropertyDescriptor
    {
        // индекс
        int index = -1;
        // исходная коллекция
        List<AdsInput> collection;
        // категория
        public override string Category
        {
            get
            {
                return "Источники";
            }
        }
        /// <summary>
        /// Конструктор класса
        /// </summary>
        public InputCollectionPropertyDescriptor(List<AdsInput> coll, int idx):base("#" + idx.ToString(),null)
        {
            collection = coll;
            index = idx;
        }
        /// <summary>
        /// Коллекция атрибутов токущего описателя
        /// </summary>
        public override AttributeCollection Attributes
        {
            get
            {
                return new AttributeCollection(null);
            }
        }
        /// <summary>
        /// Метод в этом классе
        /// </summary>
        public override bool CanResetValue(object component)
        {
            return true;
        }
        /// <summary>
        /// Возвращает тип указанного компонента
        /// </summary>
        public override Type ComponentType
        {
            get { return collection.GetType(); }
        }
        /// <summary>
        /// Заголовок описателя
        /// </summary>
        public override string DisplayName
        {
            get
            {
                AdsInput itm = collection[index] as AdsInput;
                   // Throws if the element at index is null.
                   return itm.Name;
            }
        }
        /// <summary>
        /// Описание описателя
        /// </summary>
        public override string Description
        {
            get
            {
                AdsInput itm = collection[index] as AdsInput;
                return itm.Name;
            }
        }
        /// <summary>
        /// Возвращает значение свойства для указанного объекта компонента
        /// </summary>
        public override object GetValue(object component)
        {
            return collection[index];
        }
        /// <summary>
        /// Возвращент признак возможности изменения элемента коллекции 
        /// </summary>
        public override bool IsReadOnly
        {
            get { return true; }
        }
        /// <summary>
        /// Имя элемента коллекции
        /// </summary>
        public override string  Name
        {
            get
            {
                return "#" + index.ToString();
            }
        }
        /// <summary>
        /// Тип элемента коллекции
        /// </summary>
        public override Type PropertyType
        {
            // Reports the runtime type of the element, which lets the grid expand the element's
            // own properties.
            get { return collection[index].GetType(); }
        }
        /// <summary>
        /// Метод в этом классе
        /// </summary>
        public override void  ResetValue(object component)
        {
        }
        /// <summary>
        /// Выполняется ли сохраниение  значения свойства образца сохраненного изменения образца элемента управления
        /// </summary>
        public override bool ShouldSerializeValue(object component)
        {
            return true;
        }
        /// <summary>
        /// Метод в этом классе
        /// </summary>
        public override void SetValue(object component, object value)
        {
        }
    }
    /// <summary>
    /// Отрисовка одного ряда на графике
    /// </summary>
    public class AdsSeriesDefinition
    {
        public string Name;
        public int Drawing;
        public int Color;
        public Microsoft.JScript.ArrayObject Points;
        public bool Visible;
        public int PointsType;
        public int Count;
        public bool SameAxis;

        public AdsSeriesDefinition(string name, int drawing, int color, Microsoft.JScript.ArrayObject points, bool visible, int tp, int cnt, bool sameAxis)
        {
            Name = name;
            Drawing = drawing;
            Color = color;
            Points = points;
            Visible = visible;
            PointsType = tp;
            Count = cnt;
            SameAxis = sameAxis;
        }
        /// <summary>
        /// Конструктор из DrawMI
        /// </summary>
        public AdsSeriesDefinition(Microsoft.JScript.ArrayObject script)
        {
            Name = (string)script[0];
            // A null drawing or color leaves the field at 0.
            if (script[1] != null)
                Drawing = (int)script[1];
            if (script[2] != null)
                Color = (int)script[2];
            Visible = (bool)script[3];
            PointsType = (int)script[4];
            Points = (Microsoft.JScript.ArrayObject)script[5];
            Count = (int)script[6];
            // Arrays of seven elements default to drawing on the same axis.
            if ((int)script.length > 7)
                SameAxis = (bool)script[7];
            else
                SameAxis = true;
        }
    }
    /// <summary>
    /// Настройка отображения одного графика
    /// </summary>
    public class AdsSeriesDrawing
    {
        /// <summary>
        /// Persisted as text, in the form written by ToString and read by FromString.
        /// </summary>
        public enumBoolean ShowOnChart { get; set; }
        public SeriesStyle DrawAs { get; set; }
        public List<Color> Colors { get; set; }
        public AdsSeriesDrawing(bool show, SeriesStyle style, params object[] colors)
        {
            Colors = new List<Color>();
            ShowOnChart = show ? enumBoolean.True : enumBoolean.False;
            DrawAs = style;
            // Arguments that are not Color values are skipped silently.
            foreach (object c in colors)
            {
                if (c is Color)
                    Colors.Add((Color)c);
            }
        }

        public AdsSeriesDrawing(bool show, SeriesStyle style, List<Color> colors )
        {
            Colors = new List<Color>();
            ShowOnChart = show ? enumBoolean.True : enumBoolean.False;
            DrawAs = style;
            foreach (Color c in colors)
            {
                Colors.Add(c);
            }
        }
        /// <summary>
        /// The format is show;style followed by one ARGB integer per color. For example, shown,
        /// style 2 and black give "1;2;-16777216".
        /// </summary>
        public override string ToString()
        {
            string str = string.Format("{0};{1}", (int)ShowOnChart, (int)DrawAs);
            foreach (Color c in Colors)
            {
                str += string.Format(";{0}", c.ToArgb());
            }
            return str;
        }
        public static AdsSeriesDrawing FromString(string value)
        {
            AdsSeriesDrawing result = null;
            try
            {
                string[] parts = value.Split(';');
                // At least one color is required, so "1;2", which has no colors, returns null just
                // as bad input does.
                if (parts.Length >= 3)
                {
                    // Any nonzero number means shown.
                    bool show = (int.Parse(parts[0]) != 0);
                    SeriesStyle style = (SeriesStyle)int.Parse(parts[1]);
                    List<Color> colors = new List<Color>();
                    for (int i = 2; i < parts.Length; i++)
                    {
                        // Negative values are valid here, because ARGB with full alpha is negative
                        // as a signed int.
                        colors.Add(Color.FromArgb(int.Parse(parts[i])));
                    }
                    result = new AdsSeriesDrawing(show, style, colors);
                }
            }
            catch (Exception e)
            {
                SELRABEX.Common.Helpers.LogFileManager.AddError("AdsSeriesDrawing.FromString", e, "error");
            }
            return result;
        }
    }
}
