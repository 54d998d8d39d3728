/*
 * Shows a popup asking the user to confirm moving a chart order to a new price. Run stores the
 * order, the chart order and the drag object, fills the confirmation control with the old price,
 * the new price and the price step, freezes the dragged object and opens the popup at the cursor.
 * OK sends a price edit for the order using the price left in the editor. Cancel, Escape or the
 * popup closing clear the shadow price and the chart's drag object.
 */
using System;
using System.Windows.Forms;
using SELRABEX.Common.Helpers;
using Core.Enums.MetricaEnums;
using DevExpress.XtraBars;
using GUI.Controls;

namespace GUI.Charting.Controls
{
    public sealed class OrderMoveConfirm : PopupControlContainer
    {
        SELRABEX.Common.DataStructures.OrderEntity Order;
        /// <summary>
        /// Изменяемый ордер
        /// </summary>
        ChartTradingOrder TradingOrder;

        ChartTradingDragObject DragObject;

        public OrderMoveConfirm()
        {
            InitializeComponent();
            // The control's buttons call back through these delegates, and the key handler invokes
            // the same delegates, so Enter and Escape act exactly like OK and Cancel.
            OrderConfirmation.DoOk = DoOk;
            OrderConfirmation.DoClose = DoCancel;
            KeyDown += OrderMoveConfirmKeyDown;
            CloseUp += OrderMoveConfirm_CloseUp;
        }


        #region Component Designer generated code
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) components.Dispose();
            base.Dispose(disposing);
        }

        private OrderConfirmationControl OrderConfirmation;

        private void InitializeComponent()
        {
            this.OrderConfirmation = new GUI.Controls.OrderConfirmationControl();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.SuspendLayout();
            // 
            // OrderConfirmation
            // 
            this.OrderConfirmation.Dock = System.Windows.Forms.DockStyle.Fill;
            this.OrderConfirmation.Location = new System.Drawing.Point(2, 2);
            this.OrderConfirmation.Name = "OrderConfirmation";
            this.OrderConfirmation.Size = new System.Drawing.Size(206, 156);
            this.OrderConfirmation.TabIndex = 0;
            // 
            // OrderMoveConfirm
            // 
            this.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.CloseOnOuterMouseClick = false;
            this.Controls.Add(this.OrderConfirmation);
            this.Location = new System.Drawing.Point(122, 57);
            this.Size = new System.Drawing.Size(210, 130);
            this.TabIndex = 141;
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion


        #region Filtemp
        private void DoCancel()
        {
            ClearObjectToDrag();
            HidePopup();
        }


        private void DoOk()
        {
            // The price comes from the editor, not the newPrice given to Run, so any change the
            // user made there is what gets sent.
            Core.OrderSendManager.EditOrderPrice(Order.NumEDocument, (double)OrderConfirmation.EPrice2.Value, false, OrderSendFrom.Auto);
            HidePopup();
        }

        /// <summary>
        /// TradingOrder and DragObject are only assigned in Run, so this needs Run to have been
        /// called first.
        /// </summary>
        private void ClearObjectToDrag()
        {
            var chart = DragObject.ChartControl;
            TradingOrder.ShadowPrice = null;
            chart.ObjectToDrag = null;
            // Flags the chart as changed so the removed shadow price and drag state are picked up.
            chart.Changed = true;
        }

        private void OrderMoveConfirm_CloseUp(object sender, EventArgs e)
        {
            ClearObjectToDrag();
        }

        private void OrderMoveConfirmKeyDown(object o, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
                OrderConfirmation.DoOk?.Invoke();

            else if (e.KeyCode == Keys.Escape)
                OrderConfirmation.DoClose?.Invoke();
        }
        #endregion


        public void Run (SELRABEX.Common.DataStructures.OrderEntity order, double oldPrice, double newPrice, double stepPrice, ChartTradingOrder ord, ChartTradingDragObject drag)
        {
            this.Order = order;

            this.OrderConfirmation.SetPriceStep(stepPrice);
            this.OrderConfirmation.Init(oldPrice, newPrice, stepPrice);

            this.TradingOrder = ord;
            this.DragObject = drag;

            // Stops the dragged object from moving while the confirmation is open; ObjectToDrag
            // must be non-null here.
            this.DragObject.ChartControl.ObjectToDrag.DisableMovement();

            this.OrderConfirmation.SetPriceStep(stepPrice);

            ShowPopup(Cursor.Position);
        }

        /// <summary>
        /// Hides the popup whichever item is removed; the argument is not inspected.
        /// </summary>
        public void OnItemRemove(TorlafenListItem item)
        {
            this.HidePopup();
        }


    }
}
