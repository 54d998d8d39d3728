/*
 * Describes one robot input series, a named instrument and time frame, with display names for a
 * property grid.
 */
using System.ComponentModel;

namespace Core.Classes
{
    public class RobotInputDto
    {
        [Category("")]
        [DisplayName("Название")]
        public string Name { get; set; }

        [Category("")]
        [DisplayName("Инструмент")]
        public BaseDto FinInstrument { get; set; }

        [Category("")]
        [DisplayName("Таймфрейм")]
        public BaseDto TimeFrame { get; set; }

        public override string ToString()
        {
            // Expects FinInstrument and TimeFrame to be set.
            return $"{Name}: {FinInstrument.Name} ({TimeFrame.Name})";
        }
    }
}
