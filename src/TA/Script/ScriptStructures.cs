using System;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;

namespace TA.Script
{
    /// <summary>
    /// Свойство с типом, значением и ошибкой
    /// </summary>
    public class AdsProperty
    {
        /// <summary>
        /// Название свойства
        /// </summary>
        public string Name;

        /// <summary>
        /// Тип значения
        /// </summary>
        public Type Type;

        /// <summary>
        /// Значение строгого типа
        /// </summary>
        public object Value;

        /// <summary>
        /// Ошибка, возникшая при преобразовании в строгий тип значения
        /// </summary>
        public Exception Error;

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="name"></param>
        /// <param name="type"></param>
        /// <param name="value"></param>
        public AdsProperty(string name, Type type, object value)
        {
            Name = name; Type = type;
            try
            {
                // A value-type value for an array type leaves Value null instead of converting.
                if (type.IsArray && value.GetType().IsValueType)
                    Value = null;
                else if (!type.IsPrimitive || value != null)
                    Value = Convert.ChangeType(value, type);
            }
            catch (Exception ex)
            {
                // A failed conversion is kept in Error rather than thrown, so the caller must
                // check it.
                Error = ex;
            }
        }
    }

    /// <summary>
    /// Свойство со строчными типом, представлением значения и описанием.
    /// Также может хранить значение для графического интерфейса. Для идентификации свойства в
    /// нём требуется использоватьчисло - MTSID
    /// </summary>
    public class AdsPropertyStr
    {
        /// <summary>
        /// Название свойства
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Тип свойства
        /// </summary>
        public Type Type { get; set; }

        /// <summary>
        /// Строковое представление значения свойства
        /// </summary>
        public string ValueStr { get; set; }

        /// <summary>
        /// Идентификатор свойства
        /// </summary>
        public int MTSID { get; set; }

        /// <summary>
        /// Конструктор по умолчанию 
        /// </summary>
        public AdsPropertyStr()
        { }

        /// <summary>
        /// Конструктор из произвольных обэектов
        /// </summary>
        /// <param name="name">Название</param>
        /// <param name="type">Тип</param>
        /// <param name="valueStr">Описание</param>
        public AdsPropertyStr(int mtsid, string name, Type type, string valueStr)
        {
            this.MTSID = mtsid;
            Name = name;
            Type = type;
            // Null text is stored as empty so later string checks need no null test.
            ValueStr = valueStr ?? string.Empty;
        }

        /// <summary>
        /// Конструктор из данных системы
        /// </summary>
        public AdsPropertyStr(int mtsid, string name, Type type, object value)
        {
            // сохраняем атрибуты

            this.MTSID = mtsid;
            Name = name;
            Type = type;

            // A null value is replaced with the type's empty object, so the text shows its
            // default, e.g. "0" for int.
            if (value == null) // пустую строку сделаем как пустой объект
                value = GetEmptyObject(type);

            if (!type.IsArray && !type.IsGenericType)
            {
                // если обэект не массив - пишем просто значение
                ValueStr = value != null ? value.ToString() : null;
            }
            else
            {
                // если массив - то напишем в значение список его элементов в строковом виде
                if (value is System.Collections.IEnumerable)
                {
                    var sb = new System.Text.StringBuilder();
                    foreach (var elem in (System.Collections.IEnumerable)value)
                    {
                        sb.Append(elem.ToString());
                        sb.Append(";");
                    }
                    // Elements are joined by ';', e.g. {1, 2, 3} gives "1;2;3"; GetObject splits
                    // on the same character, so element text must not contain ';'.
                    ValueStr = sb.ToString().TrimEnd(';');
                }
            }
        }

        /// <summary>
        /// Получение объекта из строки
        /// </summary>
        /// <returns>Заполненный объект</returns>
        public object GetObject()
        {
            // если строка пустая - вернём пустой объект
            if (string.IsNullOrWhiteSpace(ValueStr))
                return GetEmptyObject(Type);

            if (!Type.IsArray && !Type.IsGenericType)// если не массив, просто преобразуем
                return MyConvert(ValueStr, Type);

            // если массив - конвертируем элементы в массив
            Type[] elemTypes = null;

            if (Type.IsArray) //для массива берем тип элемента
                elemTypes = new[] { Type.GetElementType() };
            else if (Type.IsGenericType) // для типов Generic (коллекций) - берем последний параметр типа
                elemTypes = Type.GetGenericArguments().ToArray();

            List<object> list = null;

            if (elemTypes.Length == 1)
                // если в типе всего 1 тип - то просто преобразовываем 
                list = ValueStr.Split(';').Select(it => MyConvert(it, elemTypes[0])).ToList();
            else if (elemTypes.Length == 2)
                // а если в нём два (то бишь словарь) - то нужно прочитать и парную штуку
                list = ValueStr.Split(';').Select(it => DictionaryConvert(it, elemTypes)).ToList();

            if (Type.IsArray)
                // если это массив - возвратим массив
                return list.ToArray();
            if (Type.IsGenericType)
                // иначе - для коллекции возвратим список
                return list;

            return null;// если не массив и не коллекция - то возвращаем 
        }

        /// <summary>
        /// Преобразовать обект
        /// </summary>
        /// <param name="o">Входной объект (obj)</param>
        /// <param name="type">Требуемый тип</param>
        /// <returns>Объект с типом type</returns>
        private object MyConvert(object o, Type type)
        {
            switch (type.ToString())
            {
                case "System.Int32": return Convert.ToInt32(o);
                case "System.Int64": return Convert.ToInt64(o);
                case "System.Double":
                    {
                        string s = o.ToString();
                        // A comma becomes a point before invariant parsing, so "1,5" and "1.5"
                        // both give 1.5; a thousands separator comma would be misread.
                        return double.Parse(s.Replace(',', '.'),
                            System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture);
                    }
                case "System.String": return Convert.ToString(o);
                case "System.DateTime": return Convert.ToDateTime(o);
                case "System.Boolean": return Convert.ToBoolean(o);
                // Types other than these six give null rather than an error.
                default: return null;
            }
        }

        /// <summary>
        /// Чтобы конвертировать объект в элемент словаря типа <type1, type2>
        /// </summary>
        /// <param name="o">Входной объект</param>
        /// <param name="types">Типы элементов (2 типа в массиве)</param>
        /// <returns>Элемент пары словаря</returns>
        private object DictionaryConvert(object o, Type[] types)
        {
            string s = o.ToString().Trim('[', ']');
            // Splits on comma plus space, the separator KeyValuePair.ToString uses; any other
            // count of parts gives null.
            string[] pair = s.Split(new[] { ", " }, StringSplitOptions.RemoveEmptyEntries);
            if (pair.Length == 2)
                return new System.Collections.DictionaryEntry()
                {
                    Key = MyConvert(pair[0], types[0]),
                    Value = MyConvert(pair[1], types[1])
                };
            else return null;
        }

        private object GetEmptyObject(Type type)
        {
            if (!type.IsArray)
            {
                if (type == typeof(string))
                    return string.Empty;

                // Needs a parameterless constructor; value types get their default, e.g. 0 or
                // false.
                return Activator.CreateInstance(type);
            }
            var elemType = Type.GetElementType();
            // An array type gets a zero-length array.
            return Activator.CreateInstance(type, new object[] { 0 });
        }
    }

    /// <summary>
    /// Список типов, которые можно добавить
    /// </summary>
    public class TypesList
    {
        public Type Int { get { return typeof(int); } }
        public Type Long { get { return typeof(long); } }
        public Type String { get { return typeof(string); } }
        public Type Boolean { get { return typeof(bool); } }
        public Type Double { get { return typeof(double); } }
        public Type DateTime { get { return typeof(System.DateTime); } }
        public Type IntArray { get { return typeof(int[]); } }
        public Type DoubleArray { get { return typeof(double[]); } }
        public Type IntList { get { return typeof(List<int>); } }
        public Type DoubleList { get { return typeof(List<double>); } }
        public Type DoubleDictionary { get { return typeof(Dictionary<double, double>); } }
        // можно добавлять ещё какие-то типы в список

        /// <summary>
        /// Конвертирует System.Type в строку, например System.Int32 - в "int",
        /// System.Collection.List`1[System.Int32] - в "List<int>"
        /// </summary>
        /// <param name="type">Конвертируемый тип</param>
        /// <returns>Строковое представление конвертируемого типа</returns>
        public static string TypeAsString(Type type)
        {
            string s = type.Name;
            // Only List and Dictionary generics get angle-bracket form; arguments use the short
            // CLR name, so List<int> shows as "List<Int32>".
            if (s.Contains("List`") || s.Contains("Dictionary`"))
            {
                var type1 = s.Substring(0, s.IndexOf("`"));
                s = type1 + "<";
                Type[] genericArgs = type.GetGenericArguments();
                for (int i = 0; i < genericArgs.Length; i++)
                {
                    string sparam = genericArgs[i].Name;
                    if (i != 0) s += ", ";
                    s += sparam;
                }
                s += ">";
            }
            return s;
        }
    }

    /// <summary>
    /// Список возможный значений Y для графика
    /// </summary>
    public class AxesKind
    {
        /// <summary>
        /// Не указан
        /// </summary>
        public AxesKindList Undefined { get { return AxesKindList.Undefined; } }

        /// <summary>
        /// Новая ось
        /// </summary>
        public AxesKindList New { get { return AxesKindList.New; } }

        /// <summary>
        /// Родительская (основная) ось
        /// </summary>
        public AxesKindList Parent { get { return AxesKindList.Parent; } }
    }
}

namespace TA.Script
{
    /// <summary>
    /// Звук, который требуется проиграть
    /// </summary>
    public class SoundToPlay : Core.ISound
    {
        /// <summary>
        /// Проигрываемый звук
        /// </summary>
        public InnerSystemSounds Sound { get; set; }

        /// <summary>
        /// Время проигрывания звука
        /// </summary>
        public DateTime Time { get; set; }

        /// <summary>
        /// Возвращает запрос на проигрывание звука
        /// </summary>
        /// <returns>Запрос на проигрывание звука</returns>
        public SoundRequest GetRequest()
        {
            // The text carries both the requested Time and the moment the request was made.
            return new SoundRequest(Sound, string.Format("need to play {0} at {1}", Time, DateTime.Now));
        }
    }
}

namespace TA.Script
{
    #region события стратегии
    /// <summary> События возникающие на разных стадиях работы стратегий </summary>
    public class StrategyEventArgs
    { }
    /// <summary> Существует по умолчанию. Заглушка </summary>
    public class IndicatorEventArgs
    {
    }
    #endregion

}

namespace TA.Script
{
    /// <summary> Атрибут, помечающий переменную класса стратегии/индикатора как параметр пользователя </summary>
    public class UserParameter : Attribute
    {
        /// <summary> Подпись к параметру </summary>
        public string Description = "";
        /// <summary> Порядковый номер параметра </summary>
        public int Order = -1;
        /// <summary> Использовать не по прямому назначению, а как период </summary>
        public bool UseAsPeriod = false;
        /// <summary> Минимально возможное значение параметра </summary>
        public double MinValue = double.MinValue;
        /// <summary> Максимально возможное значение параметра </summary>
        public double MaxValue = double.MaxValue;

        public UserParameter() : base() { }

        /// <summary>
        /// Defaults leave the order unset (-1) and the range unbounded, from double.MinValue to
        /// double.MaxValue.
        /// </summary>
        public UserParameter(string description, bool period = false, int order = -1, double min = double.MinValue, double max = double.MaxValue)
            : this()
        {
            this.Description = description;
            this.Order = order;
            this.UseAsPeriod = period;
            this.MinValue = min;
            this.MaxValue = max;
        }
    }
}
