/*
 * Gives indicators and strategies one dialog entry point by holding both presenters. Showing the
 * dialog hands the filter text and strategy flag to the indicators presenter, which passes them on
 * to its view.
 */
using SELRABEX.Common.DataStructures;
using Core;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Columns;
using GUI.MAT;

namespace GUI.MAT
{
    public class UpdateIndicatorsAndStrategiesPresenter
    {
        UpdateIndicatorsPresenter updateIndicatorsPresenter;
        UpdateStrategiesPresenter updateStrategiesPresenter;

        public UpdateIndicatorsAndStrategiesPresenter(UpdateIndicatorsPresenter updateIndicatorsPresenter, UpdateStrategiesPresenter updateStrategiesPresenter)
        {
            this.updateIndicatorsPresenter = updateIndicatorsPresenter;
            this.updateStrategiesPresenter = updateStrategiesPresenter;
        }

        public void ViewShowDialog(string filterText = null, bool strategy = true)
        {
            // Both arguments pass through unchanged, so the defaults here become the defaults the
            // view receives.
            updateIndicatorsPresenter.ViewShowDialog(filterText, strategy);
        }
    }
}
