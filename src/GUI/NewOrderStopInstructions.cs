/*
 * Collects a stop order's activation condition in a small dialog and writes it into a
 * ClientOrderEntity. The constructor links the symbol box to its market box before either is
 * initialised. ObjectChanged seeds the price from the owning ticket only while the price is still
 * zero. FillOrderParams checks the symbol, the price and the instrument lookup before it sets any
 * order field, so a false result leaves the order untouched.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Core;
using DevExpress.XtraEditors;
using SELRABEX.Common.DataStructures;

namespace GUI
{
    /// <summary>
    /// Stop condition of a ticket's stop order: the order is activated when the chosen price
    /// (last, bid or ask) of the activating instrument goes above or below the activation price.
    /// </summary>
    public class NewOrderStopInstructions : XtraForm
    {
        private static readonly PriceControlType[] PriceTypes = { PriceControlType.Last, PriceControlType.Bid, PriceControlType.Ask };
        private readonly NewOrderInstrumentSelection _owner;
        internal AggregateSymbolControl symbolEdit;
        internal MarketBoardControl marketEdit;
        internal LookUpEdit lookUpEditPriceControlTypes;
        internal ComboBoxEdit comboDirection;
        internal ADSpinEdit ePriceLimit;
        private SimpleButton buttonOk;
        private SimpleButton buttonCancel;

        public NewOrderStopInstructions(NewOrderInstrumentSelection owner)
        {
            _owner = owner;
            InitializeComponent();
            symbolEdit.BuddyMarketControl = marketEdit;
            symbolEdit.Init();
            marketEdit.Init();
        }

        /// <summary>
        /// The activating instrument was set from outside: the ticket's price is the first
        /// activation price offered.
        /// </summary>
        public void ObjectChanged()
        {
            // A price the user already typed is kept; only a zero value is replaced by the
            // ticket's price.
            if (ePriceLimit.Value == 0)
                ePriceLimit.Value = _owner.PriceLimit;
        }

        /// <summary>
        /// Puts the stop condition in the order; false when the activating instrument or the
        /// activation price is missing.
        /// </summary>
        public bool FillOrderParams(ClientOrderEntity order)
        {
            int idFi;
            // All three checks run before the first assignment, so on false the order is
            // unchanged. The instrument id is looked up by the pair of symbol and market board.
            if (symbolEdit.SymbolObject == -1 || ePriceLimit.Value == 0 ||
                !DataStorageShared.IdFIs.TryGetValue(new DataStorageShared.IdFiKey(symbolEdit.SymbolObject, marketEdit.MarketBoard), out idFi))
                return false;
            order.IdFiActivate = idFi;
            // Index 1 is the "<=" item added in InitializeComponent, so it maps to Lower. Index 0
            // (">="), or no selection (-1), gives Upper.
            order.ActivationPriceDirection = comboDirection.SelectedIndex == 1 ? OrderStopPriceDirection.Lower : OrderStopPriceDirection.Upper;
            order.StopPrice = (double)ePriceLimit.Value;
            // Falls back to Last when the lookup holds no PriceControlType.
            order.IdPriceControlType = lookUpEditPriceControlTypes.EditValue is PriceControlType ? (PriceControlType)lookUpEditPriceControlTypes.EditValue : PriceControlType.Last;
            return true;
        }

        private void InitializeComponent()
        {
            symbolEdit = new AggregateSymbolControl { Location = new Point(12, 12), Size = new Size(120, 20), Name = "symbolEdit" };
            marketEdit = new MarketBoardControl { Location = new Point(140, 12), Size = new Size(120, 20), Name = "marketEdit" };
            lookUpEditPriceControlTypes = new LookUpEdit { Location = new Point(12, 40), Size = new Size(120, 20), Name = "lookUpEditPriceControlTypes" };
            lookUpEditPriceControlTypes.Properties.DataSource = PriceTypes;
            lookUpEditPriceControlTypes.EditValue = PriceControlType.Last;
            comboDirection = new ComboBoxEdit { Location = new Point(140, 40), Size = new Size(50, 20), Name = "comboDirection" };
            comboDirection.Properties.Items.AddRange(new object[] { ">=", "<=" });
            comboDirection.SelectedIndex = 0;
            ePriceLimit = new ADSpinEdit { Location = new Point(196, 40), Size = new Size(64, 20), Name = "ePriceLimit", NeedSelectAll = true };
            ePriceLimit.Properties.IsFloatValue = true;
            ePriceLimit.Maximum = decimal.MaxValue;
            buttonOk = new SimpleButton { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(104, 72), Size = new Size(75, 23) };
            buttonCancel = new SimpleButton { Text = "Отмена", DialogResult = DialogResult.Cancel, Location = new Point(185, 72), Size = new Size(75, 23) };
            SuspendLayout();
            Controls.AddRange(new Control[] { symbolEdit, marketEdit, lookUpEditPriceControlTypes, comboDirection, ePriceLimit, buttonOk, buttonCancel });
            AcceptButton = buttonOk;
            CancelButton = buttonCancel;
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            StartPosition = FormStartPosition.Manual;
            ShowInTaskbar = false;
            ClientSize = new Size(272, 105);
            Text = "Условие активации";
            ResumeLayout(false);
        }
    }
}
