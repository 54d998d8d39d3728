using SytaNia;
using SytaNia.ReportsSystem;
using DataStorage.ObjectSerialization;
using DevExpress.XtraEditors.Controls;
using Ecommerce;
using Ecommerce.DataCollections;
using Ecommerce.ReportUtils;
using GUI.Forms.Controls.Transactions;
using GUI.ProcessModes;
using GUI.ReportUtils;
using GUI.Utils;
using GUI.ViewModels.ViewModelsFilters;
using Logic.EconomicEntities;
using Logic.NomenclatureEntities;
using Logic.Operations;
using System;
using System.Windows.Forms;

namespace GUI
{
    /// <summary>
    /// Operations list fixed to transfers, with its global filter limited to transactions.
    /// </summary>
    public class OperationsControlTransfers : OperationsControl
    {


        public OperationsControlTransfers(BaseForm parent) : base(parent) {
            Type = FormType.OperationsTransfer;
            GlobalFilter = OrderGlobalFilterType.Transactions;
        }

        /// <summary>
        /// For use without a parent window; keep Type and GlobalFilter matching the constructor
        /// above.
        /// </summary>
        public OperationsControlTransfers()
        {
            Type = FormType.OperationsTransfer;
            GlobalFilter = OrderGlobalFilterType.Transactions;
        }
    }
}
