using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Core.Extensions;
using SELRABEX.Common.DataStructures;
using Microsoft.JScript;

namespace TA.Script
{
    /// <summary>
    /// A script-declared output series. Points are keyed by bar time in seconds, and the bar offset
    /// is turned into a time through Owner.
    /// </summary>
    public class XSeries
    {
        #region Нестатические поля
        public string Name;
        public bool Visible { get; set; }
        public DrawAs Style;
        public Color Color;
        public int LineWidth = 1;
        public LineStyles LineStyle;
        public SortedList<long, double> Points;


        private bool _NewArea = true;
      
        
        
        public AxesKindList _PriceStudy;

        public bool PriceStudy => GetPriceStudy();

        public bool ZeroBased { get; set; }

        public bool NeedToCorrect { get; set; }

        private ScriptedCode _Owner;
        public bool NewArea
        {
            get
            {
                return _NewArea;
            }
            set
            {
                _NewArea = value;
            }
        }
        /// <summary>
        /// Значение для корректировки размера оси для текущего индикатора
        /// </summary>
        private int _AxisSize = 100;
        #endregion

        public XSeries()
        {
            Init();
        }

        public int AxisSize
        {
            get
            {
                return _AxisSize;
            }
            set
            {
                // The allowed range is 10 to DefaultAlphaFigure, which is 100. The constant is
                // reused here as a percentage cap.
                if (value >= 10 && value <= DefaultAlphaFigure)
                {
                    _AxisSize = value;
                }
                else
                {
                    throw new ArgumentOutOfRangeException("AxisSize", "Parameter should be in the range [10, 100]!");
                }
            }
        }

        private bool GetPriceStudy()
        {
            bool res;
            // With ByOwner, the value comes from the owning indicator only when the owner is a
            // ScriptedIndicator. Otherwise only Parent counts as a price study.
            if (Owner is ScriptedIndicator)
            {
                if (_PriceStudy == AxesKindList.ByOwner)
                {
                    res = (Owner as ScriptedIndicator).PriceStudy;
                }
                else
                {
                    res = _PriceStudy == AxesKindList.Parent;
                }
            }
            else
            {
                res = _PriceStudy == AxesKindList.Parent;
            }
            return res;
        }

        #region Методы
     


        public ScriptedCode Owner
        {
            get
            {
                return _Owner;
            }
            set
            {
                SetOwner(value);
            }
        }

        private void SetOwner(ScriptedCode value)
        {
            _Owner = value;
        }

        /// <summary>
        /// Инициализация коллекции точек
        /// </summary>
        public void Init()
        {
            Points = new SortedList<long, double>();
        }

        #region Одно значение
        /// <summary>
        /// Both accessors need Owner to be set. An offset the owner cannot turn into a time reads
        /// as NaN and the write is dropped.
        /// </summary>
        public double this[int index]
        {
            get
            {
                return GetValue(index);
            }
            set
            {
                SetValue(index, value);
            }
        }

        public double this[AdsFuncParameter index]
        {
            get
            {
                return GetValue((int)(double)index);
            }
            set
            {
                SetValue((int)(double)index, value);
            }
        }

        public static implicit operator double(XSeries value)
        {
            return value[0];
        }

        /// <summary>
        /// These conversions only fill LastValue. The resulting series has no Owner and no points,
        /// so indexing it needs an owner to be set first.
        /// </summary>
        public static implicit operator XSeries(double value)
        {
            return new XSeries { LastValue = value };
        }

        public static implicit operator XSeries(AdsInputStream value)
        {
            return new XSeries { LastValue = value[0] };
        }


        public static implicit operator XSeries(AdsFuncParameter value)
        {
            return new XSeries { LastValue = value };
        }
        public double LastValue;


        /// <summary>
        /// Inserts or overwrites the value at the bar time, so writing the same bar again replaces
        /// the earlier value.
        /// </summary>
        void SetValue(int index, double value)
        {
            if (Owner.TryGetTime(index, out var time))
            {
                var t = DataPoint.SecondsFromDateTime(time);
                if (Points.ContainsKey(t))
                    Points[t] = value;
                else
                    Points.Add(t, value);
            }
        }

        double GetValue(int index)
        {
            var value = double.NaN;
            if (Owner.TryGetTime(index, out var time))
            {
                var t = DataPoint.SecondsFromDateTime(time);
                // When the bar time is missing, TryGetValue leaves value at 0, so it is set back to NaN.
                if (!Points.TryGetValue(t, out value))
                    value = double.NaN;
            }

            return value;
        }

        /// <summary>
        /// Использовать только после вычисления индикатора
        /// </summary>
        double GetValueByTime(long time)
        {
            // The indexer throws KeyNotFoundException for a time that has not been calculated.
            return Points[time];
        }

        void SetValueByTime(long time, double value)
        {
            if (Points.ContainsKey(time))
                Points[time] = value;
            else
                Points.Add(time, value);
        }
        #endregion


        #endregion

        /// <summary>
        /// Обнуляет данные на оси
        /// </summary>
        public void Clear()
        {
            if (Points != null)
            {
                Points.Clear();
            }
        }

        /// <summary>
        /// Emits source text for a backing field __Name and a property Name whose setter goes
        /// through SetSeries. Name must therefore be a valid identifier.
        /// </summary>
        public string Prepare4Compiler()
        {
            string pref = "XSeries __" + Name + " = new XSeries() {" + string.Format(" Name = \"{0}\", Style = DrawAs.{1}, Color = Color.{2}, Visible = {3} ",
                Name,
                Style.ToString(),
                Color.ToKnownColor().ToString(),
                Visible.ToString().ToLower()) + "};" + "\n";
            return pref + "public XSeries " + Name + "\n" + "{ get { return __" + Name + "; } set { " + string.Format("SetSeries(__{0}, value);", Name) + "}}";
        }

        #region Default Drawing

        // Скрыть точку
        public void Hide()
        {
            Owner.CustomDrawPoint(this, DrawPointAs.Hidden);
        }

        // Обычная линия
        // Параметр: цвет линии, стиль и ширина линии
        public void DrawLine(Color color, LineStyles style, int width)
        {
            Owner.CustomDrawPoint(this, DrawPointAs.Line, color, style, width, true);
        }

        // Обычная линия
        // Параметр: цвет, тип и ширина линии указанные при объявлении
        public void DrawLine()
        {
            // Color.Empty asks the owner to use the series' declared color, while the line style
            // and width come from this series.
            DrawLine(Color.Empty, LineStyle, LineWidth);
        }

        // Горизонтальная линия + отступ по левому краю
        // Параметр: цвет линии, стиль и ширина линии, отступ от левого края
        public void DrawDash(Color color, LineStyles style, int width, int delta = 0)
        {
            Owner.CustomDrawPoint(this, DrawPointAs.HorizontalLine, color, style, width, delta, true);
        }

        // Горизонтальная линия + отступ по левому краю
        // Параметр: цвет, стиль и ширина линии указанные при объявлении, отступ от левого края
        public void DrawDash(int delta = 0)
        {
            DrawDash(Color.Empty, LineStyle, LineWidth, delta);
        }

        // Вертикальная линия
        // Параметр: цвет, стиль и ширина линии из объявления, ряд проекции на линию
        public void DrawVertical(XSeries series)
        {
            Owner.CustomDrawPoint(this, DrawPointAs.VerticalLine, Color.Empty, LineStyle, LineWidth, series != null ? series.Name : string.Empty, true);
        }

        // Вертикальная линия
        // Параметр: цвет, стиль и ширина линии, ряд проекции на линию
        public void DrawVertical(XSeries series, Color color, LineStyles style = LineStyles.Solid, int width = 1)
        {
            Owner.CustomDrawPoint(this, DrawPointAs.VerticalLine, color, style, width, series != null ? series.Name : string.Empty, true);
        }

        // Вертикальная линия
        // Параметр: цвет, стиль и ширина линии, без ряда проекции
        public void DrawVertical(Color color, LineStyles style, int width)
        {
            DrawVertical(null, color, style, width);
        }

        // Вертикальная линия
        // Параметр: цвет, стиль и ширина линии из объявления, без ряда проекции
        public void DrawVertical()
        {
            DrawVertical(Color.Empty, LineStyle, LineWidth);
        }

        // Фигура
        // Параметр: тип фигуры, цвет линии (границы), стиль и ширина линии (границы), цвет заливки
        public void DrawFigure(PointFigure figure, Color color, LineStyles style, int width, Color fill, int alpha = DefaultAlphaFigure)
        {
            Owner.CustomDrawPoint(this, DrawPointAs.Point, figure, true, color, style, width, fill, alpha);
        }

        // Фигура - круг
        // Параметр: цвет линии (границы), стиль и ширина линии (границы), цвет заливки
        public void DrawCircle(Color color, LineStyles style, int width, Color fill, int alpha = DefaultAlphaFigure)
        {
            DrawFigure(PointFigure.Circle, color, style, width, fill, alpha);
        }

        // Фигура - круг
        // Параметр: цвет линии и заливки из объявления, сплошная линия шириной 1
        public void DrawCircle()
        {
            DrawCircle(Color.Empty, LineStyles.Solid, 1, Color.Empty);
        }

        // Фигура - квадрат
        // Параметр: цвет линии (границы), стиль и ширина линии (границы), цвет заливки
        public void DrawSquare(Color color, LineStyles style, int width, Color fill, int alpha = DefaultAlphaFigure)
        {
            DrawFigure(PointFigure.Square, color, style, width, fill, alpha);
        }

        // Фигура - квадрат
        // Параметр: цвет линии и заливки из объявления, сплошная линия шириной 1
        public void DrawSquare()
        {
            DrawSquare(Color.Empty, LineStyles.Solid, 1, Color.Empty);
        }

        // Фигура - стрелка вверх
        // Параметр: цвет линии (границы), стиль и ширина линии (границы), цвет заливки
        public void DrawArrowUp(Color color, LineStyles style, int width, Color fill, int alpha = DefaultAlphaFigure)
        {
            DrawFigure(PointFigure.Up, color, style, width, fill, alpha);
        }

        // Фигура - стрелка вверх
        // Параметр: цвет линии и заливки из объявления, сплошная линия шириной 1
        public void DrawArrowUp()
        {
            DrawArrowUp(Color.Empty, LineStyles.Solid, 1, Color.Empty);
        }

        // Фигура - стрелка вниз
        // Параметр: цвет линии (границы), стиль и ширина линии (границы), цвет заливки
        public void DrawArrowDown(Color color, LineStyles style, int width, Color fill, int alpha = DefaultAlphaFigure)
        {
            DrawFigure(PointFigure.Down, color, style, width, fill, alpha);
        }

        // Фигура - стрелка вниз
        // Параметр: цвет линии и заливки из объявления, сплошная линия шириной 1
        public void DrawArrowDown()
        {
            DrawArrowDown(Color.Empty, LineStyles.Solid, 1, Color.Empty);
        }

        // Фигура - стрелка влево
        // Параметр: цвет линии (границы), стиль и ширина линии (границы), цвет заливки
        public void DrawArrowLeft(Color color, LineStyles style, int width, Color fill, int alpha = DefaultAlphaFigure)
        {
            DrawFigure(PointFigure.Left, color, style, width, fill, alpha);
        }

        // Фигура - стрелка влево
        // Параметр: цвет линии и заливки из объявления, сплошная линия шириной 1
        public void DrawArrowLeft()
        {
            DrawArrowLeft(Color.Empty, LineStyles.Solid, 1, Color.Empty);
        }

        // Фигура - стрелка вправо
        // Параметр: цвет линии (границы), стиль и ширина линии (границы), цвет заливки
        public void DrawArrowRight(Color color, LineStyles style, int width, Color fill, int alpha = DefaultAlphaFigure)
        {
            DrawFigure(PointFigure.Right, color, style, width, fill, alpha);
        }

        // Фигура - стрелка вправо
        // Параметр: цвет линии и заливки из объявления, сплошная линия шириной 1
        public void DrawArrowRight()
        {
            DrawArrowRight(Color.Empty, LineStyles.Solid, 1, Color.Empty);
        }

        // Гистограмма
        // Параметр: ряд проекции, цвет линии, стиль и ширина линии, цвет заливки
        public void DrawHistogram(XSeries series, Color color, LineStyles style, int width, Color fill, int alpha = DefaultAlpha)
        {
            Owner.CustomDrawPoint(this, DrawPointAs.Histogram, color, style, width, true, fill, alpha, series != null ? series.Name : string.Empty);
        }

        // Гистограмма
        // Параметр: цвет линии, стиль и ширина линии, цвет заливки
        public void DrawHistogram(Color color, LineStyles style, int width, Color fill, int alpha = DefaultAlpha)
        {
            Owner.CustomDrawPoint(this, DrawPointAs.Histogram, color, style, width, true, fill, alpha, string.Empty);
        }

        // Гистограмма + прозрачность заливки
        // Параметр: цвет линии и заливки, прозрачность заливки
        public void DrawHistogram(Color color, int alpha = DefaultAlpha)
        {
            DrawHistogram(null, color, LineStyles.Solid, 1, color, alpha);
        }

        // Гистограмма + прозрачность заливки
        // Параметр: цвет линии, цвет заливки, прозрачность заливки
        public void DrawHistogram(Color color, Color fill, int alpha = DefaultAlpha)
        {
            DrawHistogram(null, color, LineStyles.Solid, 1, fill, alpha);
        }

        // Гистограмма + прозрачность заливки
        // Параметр: ряд проекции, цвет заливки, прозрачность заливки
        public void DrawHistogram(XSeries series, Color fill, int alpha = DefaultAlpha)
        {
            DrawHistogram(series, Color.Empty, LineStyles.Solid, 1, fill, alpha);
        }

        // Гистограмма
        // Параметр: цвет линии из объявления, ряд проекции
        public void DrawHistogram(XSeries series)
        {
            DrawHistogram(series, Color.Empty, LineStyles.Solid, 1, Color.Empty, DefaultAlpha);
        }

        // Гистограмма
        // Параметр: цвет линии и заливки индикатора из объявления
        public void DrawHistogram()
        {
            DrawHistogram(Color.Empty, LineStyles.Solid, 1, Color.Empty, DefaultAlpha);
        }

        // Область (канал + цвет + прозрачность заливки)
        // Параметр: цвет линии, стиль и ширина линии, цвет заливки, прозрачность заливки
        public void DrawArea(Color color, LineStyles style, int width, Color fill, int alpha = DefaultAlpha)
        {
            Owner.CustomDrawPoint(this, DrawPointAs.Area, color, style, width, true, fill, alpha);
        }

        // Область (цвет + прозрачность заливки)
        // Параметр: цвет и стиль линии из объявления, цвет заливки, прозрачность заливки
        public void DrawArea(Color fill, int alpha)
        {
            DrawArea(Color.Empty, LineStyle, LineWidth, fill, alpha);
        }

        // Область (цвет + прозрачность заливки)
        // Параметр: цвет и стиль линии из объявления, цвет заливки по умолчанию, прозрачность заливки по умолчанию
        public void DrawArea()
        {
            DrawArea(Color.Empty, 30);
        }

        // Область (цвет + прозрачность заливки и в данном случае - ограничение области снизу опертым рядом)
        // Параметр: цвет и стиль линии из объявления, цвет заливки, прозрачность заливки
        public void DrawChannel(Color fill, int alpha)
        {
            DrawArea(Color.Empty, LineStyle, LineWidth, fill, alpha);
        }

        // Область (цвет + прозрачность заливки и в данном случае - ограничение области с одной из сторон опертым рядом)
        // Параметр: цвет и стиль линии из объявления, цвет заливки, прозрачность заливки, ряд третьей оси
        public void DrawChannel(XSeries series, Color fill, int alpha)
        {
            Owner.CustomDrawPoint(this, DrawPointAs.Area, Color.Empty, LineStyle, LineWidth, true, fill, alpha, series != null ? series.Name : string.Empty);
        }

        // Область (цвет + прозрачность заливки и в данном случае - ограничение области с одной из сторон опертым рядом)
        // Параметр: цвет, стиль и ширина линии из объявления, цвет заливки, прозрачность заливки, ряд третьей оси
        public void DrawChannel(XSeries series)
        {
            DrawChannel(series, Color.Empty, 30);
        }

        // Трендовая линия
        // Параметр: цвет трендовой линии и маркеров, стиль и ширина трендовой линии, отступ трендовой линии от левого края
        public void DrawSection(Color color, LineStyles style, int width, int delta)
        {
            Owner.CustomDrawPoint(this, DrawPointAs.TrendLine, color, style, width, delta, true);
        }

        // Трендовая линия
        // Параметр: цвет, стиль и ширина трендовой линии из объявления, отступ трендовой линии от левого края
        public void DrawSection(int delta)
        {
            DrawSection(Color.Empty, LineStyle, LineWidth, delta);
        }
        #endregion

        public const int DefaultAlpha = 50;
        public const int DefaultAlphaFigure = 100;

        /// <summary>
        /// Maps a percentage 0 to 100 onto alpha 0 to 255 with integer division, so 50 gives 127.
        /// Results outside 0 to 255 fall back to 120.
        /// </summary>
        public static int PercentToAlpha(int percent)
        {
            int alpha = (percent * 255) / DefaultAlphaFigure;

            if (alpha < 0 || alpha > 255)
            {
                alpha = 120;
            }

            return alpha;
        }

        /// <summary>
        /// The inverse of PercentToAlpha, also with truncation, so 127 gives 49 and not 50. Values
        /// out of range fall back to DefaultAlpha.
        /// </summary>
        public static int AlphaToPercent(int alpha)
        {
            int percent = (alpha * DefaultAlphaFigure) / 255;

            if (percent < 0 || percent > DefaultAlphaFigure)
            {
                percent = DefaultAlpha;
            }

            return percent;
        }
    }

    
    /// <summary>
    /// Класс для определения параметров, хранимых в переменных
    /// </summary>
    public class XParameter
    {
        public string Name; // Имя параметра
        public double Value; // Значение параметра
        public bool AsPeriod;
    }

    /// <summary>
    /// Класс для определения параметров, определяемых в разделе №1 и помечаемых атрибутом ParameterProperty
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class ParameterProperty : Attribute
    {
        public string Name; // Имя параметра
        public int Order; // Порядковый номер параметра
        public bool AsPeriod;

        public ParameterProperty()
        {

        }

        public ParameterProperty(string name, int order, bool asPeriod) : this()
        {
            Name = name;
            Order = order;
            AsPeriod = asPeriod;
        }
    }


    /// <summary>
    /// Класс для определения переменных помечаемых атрибутом GlobalVariable
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class GlobalVariable : Attribute
    {
        public string Name; // Имя параметра
    }

    /// <summary>
    /// Исключение для ошибок при работе со странными индикаторами и/или вызовом несуществующих индикаторов.
    /// Общий базовый класс для ошибок, информацию о которых передаёт данный тип исключений,
    /// </summary>
    public class IndicatorInitException : Exception
    {
        public IndicatorErrors ErrorCode;

        public IndicatorInitException(IndicatorErrors error, string message)
            : base(message)
        {
            ErrorCode = error; 
        }

        /// <summary>
        /// Without parameters, the input name is left out and only the algorithm appears. An error
        /// code other than the two handled gives an empty message.
        /// </summary>
        protected static string BuildMessage(string algorithm, string input, object[] parameters, IndicatorErrors code)
        {
            string res = "";

            string param = "";
            if (parameters != null)
            {
                param = "(" + input;
                // A null element throws NullReferenceException here, because ToString is called on
                // each parameter.
                param = parameters.Aggregate(param, (current, p) => current + ", " + p.ToString());
                param += ")";
            }
            switch (code)
            {
                case IndicatorErrors.Indicator:
                    res = string.Format("Индикатор {0}{1} не найден.", algorithm, param);
                    break;
                case IndicatorErrors.Parameter:
                    res = string.Format("Вызов индикатора {0}{1} не корректен по параметрам.", algorithm, param);
                    break;
            }
            return res;
        }

    }



    public class IndicatorInitIndicatorException : IndicatorInitException
    {
        /// <summary>
        /// Параметры индикатора
        /// </summary>
        public object[] Parameters { get; private set; }

        /// <summary>
        /// Входной ряд
        /// </summary>
        public string Input { get; private set; }

        /// <summary>
        /// Алгоритм индикатора
        /// </summary>
        public string Algorithm { get; private set; }

        public IndicatorInitIndicatorException(string algorithm, string input, object[] parameters, IndicatorErrors code)
            : base(code, BuildMessage(algorithm, input, parameters, code))
        {
            Parameters = parameters;
            Input = input;
            Algorithm = algorithm;
        }
    }


public class SimplePoint
    {
        /// <summary>
        /// Время в секундах
        /// </summary>
        public long X { get; set; }
        public double Y { get; set; }

    }

    public struct ExtLineStylesList
    {
        public LineStyles Solid { get { return LineStyles.Solid; } }
        public LineStyles DashBig { get { return LineStyles.DashBig; } }
        public LineStyles DashSmall { get { return LineStyles.DashSmall; } }
        public LineStyles Dot { get { return LineStyles.Dot; } }
    }

    public struct ExtPointFigureList
    {
        public PointFigure Square { get { return PointFigure.Square; } }
        public PointFigure Circle { get { return PointFigure.Circle; } }
        public PointFigure Left { get { return PointFigure.Left; } }
        public PointFigure Right { get { return PointFigure.Right; } }
        public PointFigure Down { get { return PointFigure.Down; } }
        public PointFigure Up { get { return PointFigure.Up; } }
    }
}
