using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using TA;
using System.Globalization;
using System.Xml.Serialization;

namespace GUI.Charting
{
    /// <summary>
    /// Описание параметра индикатора
    /// </summary>
    public class ParameterDefinition
    {
        /// <summary>
        /// Название параметра
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Значение параметра как строка
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Имя типа параметра в сборке
        /// </summary>
        public string TypeName 
        { 
            get
            {
                return GetTypeName();
            }

            set
            {
                SetTypeName(value);
            }
        }

        private string GetTypeName()
        {
            if (_Type != null)
            {
                return _Type.FullName;
            }
            return "";
        }

        private void SetTypeName(string value)
        {
            // Type.GetType only finds assembly-qualified names or types in mscorlib and the
            // calling assembly; anything else falls back to the referenced-assembly scan. If both
            // fail, _Type stays null and TypeName reads back as "".
            _Type = Type.GetType(value) ?? GetTypeByName(value);
        }
        /// <summary>
        /// Содержит ссылку на тип параметра (но сам в сериализацию не идет)
        /// (для автоматического определения типа по строке параметра)
        /// </summary>
        [XmlIgnore]
        private Type _Type { get; set; }

        /// <summary>
        /// Конструктор. Создает новое описание параметра индикатора
        /// </summary>
        public ParameterDefinition()
        {
        }
        /// <summary>
        /// Конструктор. Создает новое описание параметра индикатора и инициализирует его
        /// </summary>
        /// <param name="name">Имя параметра</param>
        /// <param name="value">значение параметра</param>
        public ParameterDefinition(string name, object value)
        {
            Name = name;
            // The runtime type of value is kept so GetValue can pick a converter, so value must
            // not be null.
            _Type = value.GetType();
            if (value is double)
            {
                // Floating-point values are written with the invariant culture because GetValue
                // parses with it, e.g. 0.02 is stored as "0.02" and never "0,02" on a Russian
                // locale.
                Value = ((double)value).ToString(CultureInfo.InvariantCulture);
            }
            else if (value is float)
            {
                Value = ((float)value).ToString(CultureInfo.InvariantCulture);
            }
            else if (value is System.Drawing.Color)
            {
                // A Color is stored as its ARGB integer, e.g. Color.Red becomes "-65536".
                Value = ((System.Drawing.Color)value).ToArgb().ToString();
            }
            else
            {
                Value = value.ToString();
            }
        }
        /// <summary>
        /// Возвращает значение параметра
        /// </summary>
        public object GetValue()
        {
            TypeConverter converter = TypeDescriptor.GetConverter(_Type);
            return converter.ConvertFromString(null, CultureInfo.InvariantCulture, Value);
        }
        /// <summary>
        /// Пробегает по всем сборкам, на которые ссылаемся, и ищет в них тип по имени.
        /// </summary>
        /// <param name="name">имя типа</param>
        /// <returns>найденный тип или NULL, если ничего не нашли</returns>
        public static Type GetTypeByName(string name)
        {
            // The list is filled on the first call only, from the direct references of the
            // executing assembly. References that fail to load are logged and skipped; if none
            // load, the scan is repeated on the next call.
            if (ReferencedAssembly.Count == 0)
            {
                foreach (var ass in System.Reflection.Assembly.GetExecutingAssembly().GetReferencedAssemblies())
                {
                    try
                    {
                        ReferencedAssembly.Add(System.Reflection.Assembly.Load(ass));
                    }
                    catch (Exception ex)
                    {
                        var msg = "ParameterDefinition assembly load exception";
                        SELRABEX.Common.Helpers.LogFileManager.AddError(msg, ex, "error");
                    }
                }
            }

            // The first assembly that defines the name wins; null when none does.
            foreach (var ass in ReferencedAssembly)
            {
                var type = ass.GetType(name);
                if (type != null)
                {
                    return type;
                }
            }

            return null;
        }
        /// <summary>
        /// Список сборок, на которые мы ссылаемся
        /// </summary>
        protected static List<Assembly> ReferencedAssembly = new List<Assembly>();
    }
}
