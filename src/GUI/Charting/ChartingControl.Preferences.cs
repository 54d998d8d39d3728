using System.Collections.Generic;
using System.Drawing;
using ChartEngines;

namespace GUI.Charting
{
    public partial class ChartingControl
    {
        // The chart's own settings that Настройки > Основные edits: the engine draws with them (the grid
        // kept as ShowGridY, which ApplyAll hands on to the engine again).
        [EditableProperty("Фон", "Фон графика", null, 1, 120, 23, false, "")]
        public Color ChartBackColor { get { return _chartEngine.BackColor; } set { _chartEngine.BackColor = value; } }

        [EditableProperty("Шрифт", "Шрифт графика", null, 2, 120, 23, false, "")]
        public AcFont ChartFont { get { return _chartEngine.ChartFont; } set { _chartEngine.ChartFont = value; } }

        [EditableProperty("Сетка", "Сетка значений", null, 3, 120, 23, false, "")]
        public bool ChartGrid { get { return ShowGridY; } set { ShowGridY = _chartEngine.ShowGridY = value; } }

        /// <summary>
        /// Edits applied from the chart's settings dialog: as the object popup does, a critical
        /// change rebuilds the chart and corrects the changed fields.
        /// </summary>
        public override void ChangesWasMade(bool withReset, List<AcPropertyDefinition> changed)
        {
            if (withReset)
            {
                ReBuild(275, true);
                CorrectChangedFields(changed);
            }
        }
    }
}
