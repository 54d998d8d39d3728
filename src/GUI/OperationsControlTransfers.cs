/*
 * Specializes OperationsControl for transfers: both constructors set the same form type and a
 * transactions global filter, so either way of building it gives identical settings.
 */
using DevExpress.XtraEditors.Controls;
using System;
using System.Windows.Forms;

namespace GUI
{
    public class OperationsControlTransfers : OperationsControl
    {


        public OperationsControlTransfers(BaseForm parent) : base(parent) {
            Type = FormType.OperationsTransfer;
            GlobalFilter = OrderGlobalFilterType.Transactions;
        }

        /// <summary>
        /// Keeps the same two settings as the constructor above but passes no parent form to the
        /// base.
        /// </summary>
        public OperationsControlTransfers()
        {
            Type = FormType.OperationsTransfer;
            GlobalFilter = OrderGlobalFilterType.Transactions;
        }
    }
}
