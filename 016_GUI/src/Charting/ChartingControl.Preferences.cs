using System.Collections.Generic;

namespace GUI.Charting
{
    public partial class ChartingControl
    {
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
