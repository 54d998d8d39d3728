using SELRABEX.Common.DataStructures;
using System.Collections.Generic;
using System.Linq;

namespace Core.Archive
{
    /// <summary>
    /// Определяет возможности поставщика данных.
    /// </summary>
    public class DataProviderCapabilities
    {
        /// <summary>
        /// Типы данных, которые поддерживает поставщик.
        /// </summary>
        public IEnumerable<DataPointsEnum> DataPointTypes { get; }

        /// <summary>
        /// Таймфреймы, которые поддерживает поставщик.
        /// </summary>
        public IEnumerable<TradeFrame> FixedTimeFrames { get; }

        /// <summary>
        /// Минимальный поддерживаемый таймфрейм, если поставщик допускает произвольные таймфреймы.
        /// </summary>
        public System.TimeSpan? MinimumFloatingTimeFrame { get; }

        /// <summary>
        /// Шаг, с которым меняются поддерживаемые таймфреймы.
        /// </summary>
        public System.TimeSpan FloatingTimeFrameStep { get; }

        /// <summary>
        /// Является ли тайфрейм поставщика данных фиксированным.
        /// </summary>
        public bool IsFixed => MinimumFloatingTimeFrame == null;

        /// <summary>
        /// Возвращает значение, определяющее, поддерживается ли указанный таймфрейм.
        /// </summary>
        public bool IsTimeFrameSupported(TradeFrame timeFrame)
        {
            // A fixed list takes precedence; the floating rule is used only when no list was
            // given.
            if (FixedTimeFrames != null)
            {
                return FixedTimeFrames.Contains(timeFrame);
            }
            else
            {
                // Only valid for instances from the floating constructor, where
                // MinimumFloatingTimeFrame is always set.
                var min = MinimumFloatingTimeFrame.Value;
                var tf = (System.TimeSpan)timeFrame;
                // With minimum 1 min and step 1 min, 5 min passes, while 90 s fails on the step
                // test.
                return tf >= min && tf.Ticks % FloatingTimeFrameStep.Ticks == 0;
            }
        }

        /// <summary>
        /// Создаёт новый экземпляр DataProviderCapabilities с указанным набором фиксированных таймфреймов и поддерживаемых типов данных.
        /// </summary>
        public DataProviderCapabilities(IEnumerable<DataPointsEnum> pointTypes, IEnumerable<TradeFrame> fixedTimeFrames)
        {
            DataPointTypes = pointTypes;
            // This constructor leaves MinimumFloatingTimeFrame null, so IsFixed is true.
            FixedTimeFrames = fixedTimeFrames;
        }

        /// <summary>
        /// Создаёт новый экземпляр DataProviderCapabilities с указанными типами данных, минимальным таймфреймом и шагом, с которым меняется поддерживаемый таймфрейм.
        /// </summary>
        public DataProviderCapabilities(IEnumerable<DataPointsEnum> pointTypes, System.TimeSpan minimumTimeFrame, System.TimeSpan timeFrameStep)
        {
            // FixedTimeFrames stays null here, which sends IsTimeFrameSupported to the minimum and
            // step check.
            DataPointTypes = pointTypes;
            MinimumFloatingTimeFrame = minimumTimeFrame;
            FloatingTimeFrameStep = timeFrameStep;
        }
    }
}
