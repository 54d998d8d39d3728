using Core;
using Core.Extensions;
using MTS;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace GUI.MAT {
    /// <summary>
    /// Форма расчета учетной цены
    /// </summary>
    public partial class StrategyReportTypeEdit : ADControl {
        /// <summary>
        /// Set by InitPositions; the change handler uses it, so it needs InitPositions to have run
        /// first.
        /// </summary>
        private IWorkerReport workerReport;

        public StrategyReportTypeEdit() {
            InitializeComponent();
        }

        /// <summary>
        /// Инициализация формы
        /// </summary>
        public void InitPositions(IWorkerReport workerReport, IParametersOfMTS mts) {
            this.workerReport = workerReport;

            var descriptions = new Dictionary<ReportType, string>();
            foreach (ReportType v in Enum.GetValues(typeof(ReportType)))
                descriptions.Add(v, v.GetDescriptionAttribute().Description);

            lueReportType.Properties.DataSource = descriptions;
            lueReportType.Properties.ShowHeader = false;

            // The initial value is assigned before the handler is attached, so it does not trigger
            // a report generation.
            lueReportType.EditValue = workerReport.ReportType;
            lueReportType.EditValueChanged += LueReportType_EditValueChanged;
            // Two decimal places in the current culture, e.g. 254.123 shows as 254.12.
            lbUchPrice.Text = workerReport.AveragePrice.ToString("f2");
        }

        /// <summary>
        /// Выбранный метод расчета
        /// </summary>
        public ReportType NewReportType
            => (ReportType)lueReportType.EditValue;

        /// <summary>
        /// Обработка изменения метода расчета
        /// </summary>
        private void LueReportType_EditValueChanged(object sender, EventArgs e) {
            // Cast relies on the lookup's value being a ReportType key from the dictionary bound
            // above.
            ReportType type = (ReportType)lueReportType.EditValue;
            BuildReportResult report = workerReport.GenerateReport(type);
            // A null average price from the report is shown as 0.00.
            lbUchPrice.Text = report.ReportAveragePrice.GetValueOrDefault().ToString("f2");
        }
    }
}
