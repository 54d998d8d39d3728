using System;
using System.Drawing;
using System.Windows.Forms;
using Core;
using Core.Enums.MetricaEnums;
using Core.Helpers;
using DevExpress.XtraEditors;
using SELRABEX.Common.DataStructures;

namespace GUI
{
    /// <summary>
    /// Торговый приказ: the order ticket. Its instrument part (NewOrderInstrumentSelection) holds the
    /// fields of the order; the ticket shows the order in a line and sends it through
    /// OrderSendManager. The instrument and sub-account follow the linked windows.
    /// </summary>
    public class NewOrderControl : ADControl, IGroupOutsideSelection
    {
        private int _groupInstrument;
        private int _groupSubAccount;
        internal NewOrderInstrumentSelection newOrderInstrumentSelection;
        internal LabelControl labelOrder;
        internal SimpleButton buttonSend;
        private PanelControl panelSend;

        public NewOrderControl(BaseForm parent) : base(parent)
        {
            InitializeComponent();
            Type = FormType.NewOrder;
            newOrderInstrumentSelection.Init(this);
            // the form is given its filter (the window's instrument) after it has made the ticket
            if (parent != null)
                parent.FilterChanged += previous => { if (parent.Filter != null && parent.Filter.SecurityID != 0) GroupInstrument = parent.Filter.SecurityID; };
        }

        /// <summary>
        /// Code of the sub-account chosen in the ticket.
        /// </summary>
        public string SelectedSubAccount { get; set; }

        public int GroupInstrument
        {
            get { return _groupInstrument; }
            set
            {
                _groupInstrument = value;
                if (value > 0)
                    newOrderInstrumentSelection.LinkedInstrumentChanged(value);
            }
        }

        public int GroupObject { get; set; }

        public int GroupSubAccount
        {
            get { return _groupSubAccount; }
            set
            {
                _groupSubAccount = value;
                SelectedSubAccount = DataStorageSharedHelper.GetCodeBySubAccountId(value);
                if (!string.IsNullOrEmpty(SelectedSubAccount))
                    newOrderInstrumentSelection.lookUpEditSubAccount.EditValue = SelectedSubAccount;
            }
        }

        public long GroupNumEDocument { get; set; }

        /// <summary>
        /// Drops the allowed order parameters the instrument part keeps, so they are read again.
        /// </summary>
        public void ClearDictionaries()
        {
            newOrderInstrumentSelection.ClearDictionaries();
        }

        /// <summary>
        /// The send button takes the colour and the word of the chosen direction.
        /// </summary>
        public void newOrderInstrumentSelection_OrderBuySellChanged(OrderDirection buySell)
        {
            bool buy = buySell == OrderDirection.Buy;
            buttonSend.Text = buy ? "Купить" : "Продать";
            buttonSend.Appearance.BackColor = buy ? MainBuyColor : MainSellColor;
            buttonSend.Appearance.Options.UseBackColor = true;
        }

        /// <summary>
        /// Sends the order the fields describe; the client number of the sent order, or null when
        /// a field is missing (it is highlighted) or the order could not be sent.
        /// </summary>
        public string SendOrder()
        {
            ClientOrderEntity order = newOrderInstrumentSelection.GetNewOrder(true);
            if (order == null)
                return null;
            string number = OrderSendManager.SendOrder(order, true, OrderSendFrom.OrderControl);
            if (number == null)
                XtraMessageBox.Show(this, "Заявка не отправлена: нет соединения с торговым сервером.", "Торговый приказ", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return number;
        }

        private void OrderUpdated(NewOrderInstrumentSelection sender)
        {
            labelOrder.Text = sender.GetSmallText();
        }

        private void IdFiChanged(int idFI, NewOrderInstrumentSelection sender)
        {
            _groupInstrument = idFI;
            if (BaseForm != null && idFI > 0)
                BaseForm.InstrumentSelected(idFI, BaseForm);
        }

        private void InitializeComponent()
        {
            labelOrder = new LabelControl { Dock = DockStyle.Fill, Name = "labelOrder", AutoSizeMode = LabelAutoSizeMode.None };
            newOrderInstrumentSelection = new NewOrderInstrumentSelection(NewOrderInstrumentFilter.Standard, OrderUpdated, IdFiChanged) { Dock = DockStyle.Top, Name = "newOrderInstrumentSelection" };
            buttonSend = new SimpleButton { Dock = DockStyle.Right, Width = 100, Text = "Отправить", Name = "buttonSend" };
            buttonSend.Click += (s, e) => SendOrder();
            panelSend = new PanelControl { Dock = DockStyle.Top, Height = 30, Name = "panelSend" };
            panelSend.Controls.Add(labelOrder);
            panelSend.Controls.Add(buttonSend);
            SuspendLayout();
            Controls.Add(panelSend);
            Controls.Add(newOrderInstrumentSelection);
            Name = "NewOrderControl";
            Size = new Size(newOrderInstrumentSelection.Width, newOrderInstrumentSelection.Height + panelSend.Height);
            ResumeLayout(false);
        }
    }
}
