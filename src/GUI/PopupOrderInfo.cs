/*
 * Shows one shared borderless popup with the details of a single order, found either by order
 * number or by client document guid. Show fills the labels from the order and stacks only the rows
 * that apply, moving each row down by a running height. It then sizes the form from its panels and
 * places it beside a caller-supplied rectangle. The fields orderNum and guid remember the order on
 * display, and firstShow makes the very first call lay everything out twice.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using Core.Extensions.EntityExtensions;
using System.Globalization;

namespace GUI
{
    public partial class PopupOrderInfo : ADPopupForm
    {
        /// <summary>
        /// Created once in the static constructor, so every caller gets this same form through
        /// Instance.
        /// </summary>
        static PopupOrderInfo instance;
        static PopupOrderInfo()
        {
            instance = new PopupOrderInfo();
        }
        public static PopupOrderInfo Instance
        {
            get
            {
                return instance;
            }
        }

        private PopupOrderInfo()
        {
            InitializeComponent();
            initialWidth = panelMain.Width;
        }

        int initialWidth;
        /// <summary>
        /// Key of the order on display, used with guid to skip a redraw when the same order is
        /// asked for while the popup is visible.
        /// </summary>
        long orderNum;
        string guid;
        /// <summary>
        /// Stays true until the first Show call finishes, which then lays out a second time and
        /// clears it.
        /// </summary>
        bool firstShow = true;

        public void Show(long OrderNum, string Guid, Rectangle rect, string description)
        {
            // Requesting the same order while visible does nothing, so repeated hover calls do not
            // rebuild the layout.
            if (Visible && orderNum == OrderNum && guid == Guid)
            {
                return;
            }
            orderNum = OrderNum;
            guid = Guid;

            // A nonzero OrderNum is looked up by number. Zero falls back to the client guid
            // lookup. If no order is found, the popup hides.
            OrderEntityEx order = orderNum != 0 ? Core.OrdersManager.Instance[OrderNum] : Core.OrdersManager.Instance.GetOrderByClientNumEDocument(Guid);
            if (order == null)
            {
                Hide();
                return;
            }

            // If the board is unknown, its numeric id is shown instead of a name.
            var marketBoard = Core.DataStorageShared.MarketBoards[order.IdMarketBoard];
            if(marketBoard != null)
                MarketBoard.Text =  marketBoard.NameMarketBoard;
            else
                MarketBoard.Text = order.IdMarketBoard.ToString();
                    
            NumEDocument.Text = "#" + order.NumEDocument;
            ClientOrderNum.Text = order.ClientNumEDocument;
            // Zero ticks means the time was never set, so the field is left blank rather than
            // showing the minimum date.
            lTimeSend.Text = (order.SendTime.Ticks == 0 ? "" : order.SendTime.ToString("yyyy.MM.dd HH:mm:ss.fff"));

            lTImeFirstAnswer.Text = (order.AnswerRecieved.Ticks == 0 ? "" : order.AnswerRecieved.ToString("yyyy.MM.dd HH:mm:ss.fff"));
            // The delay is appended only when both times are set and the answer is later. For
            // example, send at 10:00:00.000 and answer at 10:00:00.250 gives " (250ms)".
            if (order.SendTime.Ticks > 0 && order.AnswerRecieved.Ticks > 0 && order.AnswerRecieved > order.SendTime)
                lTImeFirstAnswer.Text += " (" + (order.AnswerRecieved - order.SendTime).TotalMilliseconds.ToString("n0") + "ms)";

            lTimeWorking.Text = (order.AcceptedToWorking.Ticks == 0 ? "" : order.AcceptedToWorking.ToString("yyyy.MM.dd HH:mm:ss.fff"));
            // Same delay suffix, but it is also dropped when the delay reaches 10000 ms.
            if (order.SendTime.Ticks > 0 && order.AcceptedToWorking.Ticks > 0 && order.AcceptedToWorking > order.SendTime)
                if ((order.AcceptedToWorking - order.SendTime).TotalMilliseconds < 10000)
                    lTimeWorking.Text += " (" + (order.AcceptedToWorking - order.SendTime).TotalMilliseconds.ToString("n0") + "ms)";

            // A rejection time replaces both the row caption and the time text set just above.
            if (order.RejectedTime.Ticks != 0 )
            {
                labelControl9.Text = "Отклонен:";
                lTimeWorking.Text = order.RejectedTime.ToString("yyyy.MM.dd HH:mm:ss.fff");
            }
            else
            {
                labelControl9.Text = "На бирже:";
            }
            if (order.SendTime.Ticks > 0 && order.RejectedTime.Ticks > 0 && order.RejectedTime > order.SendTime)
                if ((order.AcceptedToWorking - order.SendTime).TotalMilliseconds < 10000)
                   lTimeWorking.Text += " (" + (order.RejectedTime - order.SendTime).TotalMilliseconds.ToString("n0") + "ms)";

            lCodeSubAccount.Text = order.GetSubAccountDescription();
            // Right-aligns the subaccount code inside panelMain with a 5 px margin.
            lCodeSubAccount.Left = panelMain.Right - lCodeSubAccount.Width - 5;

            // The running top of the next row starts just below the comment row. With the designer
            // values (Top 103 + Height 13 = 116) it is 121, and each visible row adds defaultStep.
            int height = CommentLabel.Bottom + 5;
            int defaultStep = 14;

       

            // Visible quantity is shown only when it is nonzero and differs from the total
            // quantity. Only then does it take up a row.
            if (order.OpenQuantity != order.Quantity && order.OpenQuantity != 0)
            {
                OpenQty.Text = order.OpenQuantity.ToString();
                height += defaultStep;
                lOpenQty.Visible = true;
                OpenQty.Visible = true;
            }
            else
            {
                lOpenQty.Visible = false;
                OpenQty.Visible = false;
            }

            lRest.Top = height;
            labelControl8.Top = height;
            height += defaultStep;
            lRest.Text = order.Rest.ToString();

            Curency.Top = height;
            lCurency.Top = height;
            height += defaultStep;
            Curency.Text = order.GetCurrencySymbol();

            // The format "0.########" with invariant culture prints at most eight decimals, drops
            // trailing zeros and always uses a dot. For example, 192.50 becomes "192.5".
            if (order.LimitPrice != 0)
            {
                lLimitPrice.Visible = true;
                LimitPrice.Visible = true;
                lLimitPrice.Top = height;
                LimitPrice.Top = height;
                height += defaultStep;
                LimitPrice.Text = order.LimitPrice.ToString("0.########", CultureInfo.InvariantCulture);
            }
            else
            {
                lLimitPrice.Visible = false;
                LimitPrice.Visible = false;
            }

            if (order.StopPrice != 0)
            {
                StopPrice.Visible = true;
                lStopPrice.Visible = true;
                StopPrice.Top = height;
                lStopPrice.Top = height;
                height += defaultStep;
                StopPrice.Text = order.StopPrice.ToString("0.########", CultureInfo.InvariantCulture);
            }
            else
            {
                StopPrice.Visible = false;
                lStopPrice.Visible = false;
            }

            // Slippage and trailing rows are always hidden here and take no height.
            Slip.Visible = false;
            lSlip.Visible = false;
            lTrailingDelta.Visible = false;
            TrailingDelta.Visible = false;

            WithdrawTime.Top = height;
            lWithdrawTime.Top = height;
            height += defaultStep;
            WithdrawTime.Text = order.GetWithDrawTimeDescription();


            if (order.OCOGroup != 0)
            {
                lOCO.Visible = true;
                OCO.Visible = true;
                lOCO.Top = height;
                OCO.Top = height;
                height += defaultStep;
                OCO.Text = order.OCOGroup.ToString();
            }
            else
            {
                OCO.Visible = false;
                lOCO.Visible = false;
            }

            if (order.ActivationTime.Ticks != 0)
            {
                lActivationTime.Visible = true;
                ActivationTime.Visible = true;
                lActivationTime.Top = height;
                ActivationTime.Top = height;
                height += defaultStep;
                ActivationTime.Text = order.ActivationTime.ToString("dd.MM.yyyy  HH:mm");
            }
            else
            {
                lActivationTime.Visible = false;
                ActivationTime.Visible = false;
            }


            // A 10 px gap comes before the description. Its height is read after Text is set, so a
            // label that auto-sizes vertically counts all of its wrapped lines. 4 px are then
            // added below it.
            height += 10;
            ObjectDescription.Top = height;
            ObjectDescription.Text = order.GetObjectDescription();
            height += ObjectDescription.Height + 4;

            panelMain.Height = height;

            if (order.BrokerComment != null && order.BrokerComment != "")
            {
                // Split on the characters '\r' and '\n' leaves empty pieces. "a\r\nb" becomes "a",
                // "", "b", and only "a" is shown.
                string[] comment = order.BrokerComment.Split("\r\n".ToCharArray());

                if (comment.Length > 0)
                {
                    BrokerComment.Text = comment[0];
                }
            }
            else if (order.BrokerErrorCode != Messages.NoErrors)
            {
                string _text;
                // Codes strictly between 40000 and 49999 are formatted with the order's client
                // number as an argument. Other codes are read straight from the container. A null
                // text falls back to "Error " plus the code.
                if ((int)order.BrokerErrorCode > 40000 && (int)order.BrokerErrorCode < 49999)
                {
                    List<object> _args = new List<object> { order.ClientNumEDocument };
                    _text = ADMessages.Instance.GetMessage((int)order.BrokerErrorCode, _args).Text;
                }
                else
                {
                    _text = ADMessages.Instance.MessagesContainer[(int)order.BrokerErrorCode].Text;
                }
                if (_text != null)
                {
                    BrokerComment.Text = _text;
                }
                else
                {
                    BrokerComment.Text = "Error " + order.BrokerErrorCode.ToString();
                }
            }
            else
            {
                BrokerComment.Text = "";
            }

            Comment.Text = String.IsNullOrEmpty(description) ? "-" : description;
            lCaption.Text = order.GetCaption();
            Instruction.Text = order.GetInstructionDescription();
            lLogin.Text = order.Login;
            lQty.Text = order.Quantity.ToString();

            // Bottom + Top gives the same margin above and below the message. With Top 3 and
            // Height 13, the panel is 19 high.
            if (BrokerComment.Text != "")
            {
                panelError.Height = BrokerComment.Bottom + BrokerComment.Top;
                panelError.Visible = true;
            }
            else
            {
                panelError.Visible = false;
            }

            // Twice panelMain.Top adds the outer panel's inset at the top and the bottom. With the
            // designer value 2, that is 4 px.
            int h = panelMain.Height + panelStatistic.Height + panelMain.Top*2;

            if (panelError.Visible)
            {
                h += panelError.Height;
            }
            Height = h;
            // The popup goes below the rectangle if it fits on that rectangle's screen, otherwise
            // above it. Likewise it goes to the right if it fits, otherwise to the left.
            Screen screen = Screen.FromRectangle(rect);

            if (rect.Bottom + Height < screen.Bounds.Bottom)
            {
                Top = rect.Bottom;
            }
            else
            {
                Top = rect.Top - Height;
            }

            if (rect.Right + Width < screen.Bounds.Right)
            {
                Left = rect.Right;
            }
            else
            {
                Left = rect.Left - Width;
            }
            ShowInactive();
            // The keys are cleared so the nested call passes the early-return check and runs the
            // whole layout again with the form already shown. firstShow is set false first, so
            // this recursion happens only once.
            if (firstShow)
            {
                firstShow = false;
                orderNum = 0;
                guid = null;
                Show(OrderNum, Guid, rect, description);
            }
        }

        /// <summary>
        /// Returns the enum member's name as text.
        /// </summary>
        string GetOrderType(OrderType type)
        {
            return type.ToString();
        }
    }
}
