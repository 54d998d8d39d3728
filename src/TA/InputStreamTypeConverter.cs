using System.ComponentModel;
using System.Collections.Generic;

namespace TA
{
    /// <summary>
    /// Класс конвертера типа, позволяющий дать селектор скрипта какие варианты доступны для выбора
    /// </summary>
    public class InputStreamTypeConverter : StringConverter
    {
        /// <summary>
        /// Будем отображать значения по выбору из списка
        /// </summary>
        /// <param name="context">Контекст конвертера</param>
        /// <returns>Всегда true</returns>
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// Выдает контекст возможных значений для параметра
        /// </summary>
        /// <param name="context">Контекст просмотра</param>
        /// <returns>Контекст возможных значений для параметра</returns>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // Works only when the grid shows an AdsIndicatorDefinition; any other object gives
            // null and a NullReferenceException.
            var instance = context.Instance as TA.Script.AdsIndicatorDefinition;
            var inputs = new List<TA.Script.AdsInput>();
            instance.GetAvailableInputs(inputs); // собираем доступные входные параметры скрипта
            var values = new List<string>();
            foreach (var input in inputs)
            {
                var streams = new List<TA.Script.AdsInputStream>();
                input.GetSeriesByType(instance.Indicator.InputType, streams);
                foreach (var stream in streams)
                {
                    // Streams of another type than their input are qualified as "Input.Stream";
                    // the rest use the bare stream name.
                    if (stream.StreamType != input.Type)
                        values.Add(string.Format("{0}.{1}", input.Name, stream.StreamName));
                    else
                        values.Add(stream.StreamName);
                }
            }
            return new StandardValuesCollection(values);
        }
    }
}
