/*
 * Shows a web page inside a fixed-size dialog and sizes the dialog to fit the page. When the form
 * loads, it fetches an address asynchronously and points the embedded browser at it. A
 * "Loading..." label covers the browser until a navigation succeeds. After that, the page's
 * scrolling is turned off and the dialog height is set to the page body height. Escape closes the
 * dialog as Cancel; any failure is logged, shown to the user, and ends the dialog as Abort.
 */
using SELRABEX.Common.Helpers;
using DevExpress.XtraEditors;
using GUI.Controls.Browser;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace GUI.Views.Forms
{
    /// <summary>
    /// Форма перевода денег
    /// </summary>
    public class MoneyTransferForm : XtraForm
    {
        private readonly MoneyTransferAddressProvider addressProvider;
        private IContainer components;
        private Label labelWait;
        /// <summary>
        /// The browser is created during field initialization, before the constructor body runs, so
        /// it already exists when Initialize is called.
        /// </summary>
        private readonly IBrowser browser = ADForm.BrowserFactory.CreateBrowser();

        /// <summary>
        /// Конструктор формы перевода денег
        /// </summary>
        public MoneyTransferForm(MoneyTransferAddressProvider addressProvider)
        {
            this.addressProvider = addressProvider;

            InitializeComponent();

            // Initialize is called before the handlers are assigned, and the handlers before any
            // Load call, so no navigation event can arrive unhandled.
            browser.Initialize(this);
            browser.KeyboardHandler = WebViewKeyboardHandler;
            browser.AfterNavigationHandler = WebViewAfterNavigationHandler;
            browser.BeforeNavigationHandler = WebViewBeforeNavigationHandler;

            browser.Control.Dock = DockStyle.Fill;
            SuspendLayout();
            // The browser is added after InitializeComponent has added labelWait, so it sits
            // behind the label in z-order; hiding the label reveals the page.
            Controls.Add(browser.Control);
            ResumeLayout();
        }

        /// <summary>
        /// Обработчик загрузки окна
        /// </summary>
        private async void MoneyTransferFormLoadAsync(object sender, EventArgs e)
        {
            try
            {
                string url = await addressProvider.GetAddressAsync();

                // A null or empty address loads nothing, so the "Loading..." label stays visible.
                if (!string.IsNullOrEmpty(url))
                {
                    LogFileManager.AddInfo("MoneyTransferForm loading from " + url, "AuthRequests");
                    // A malformed address makes the Uri constructor throw, which lands in the
                    // catch below.
                    browser.Load(new Uri(url));
                }
            }
            catch (Exception ex)
            {
                LogFileManager.AddError(nameof(MoneyTransferForm), ex, "error");
                XtraMessageBox.Show(ex.Message, "Ошибка");
                // Setting DialogResult closes a form that was shown with ShowDialog.
                DialogResult = DialogResult.Abort;
            }
        }

        protected override bool SupportAdvancedTitlePainting => false;

        private void WebViewKeyboardHandler(int key)
        {
            // 27 is the Escape key code.
            if (key == 27)
            {
                DialogResult = DialogResult.Cancel;
            }
        }

        private void WebViewBeforeNavigationHandler(Uri uri)
        {
            SuspendLayout();
            browser.Control.Location = new System.Drawing.Point(1, 0);
            ResumeLayout();
            browser.Control.Focus();
        }

        private async void WebViewAfterNavigationHandler(bool success, Uri uri)
        {
            // A failed navigation leaves the label visible and keeps the designer size of 760x722.
            if (success)
            {
                labelWait.Hide();

                try
                {
                    await browser.InvokeScriptAsync("eval", "document.querySelector('body').style.overflow='hidden'");

                    string result = await browser.InvokeScriptAsync("eval", "document.querySelector('body').clientHeight");

                    // The script result comes back as a string. For example, "640" resizes the
                    // client area to 760x640. A result that does not parse leaves the size
                    // unchanged.
                    if (Int32.TryParse(result, out int height))
                    {
                        ClientSize = new System.Drawing.Size(ClientSize.Width, height);
                    }
                }
                catch (Exception ex)
                {
                    LogFileManager.AddError(nameof(MoneyTransferForm), ex, "error");
                    XtraMessageBox.Show(ex.Message, "Ошибка");
                    DialogResult = DialogResult.Abort;
                }
            }
        }

        /// <summary> 
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором форм Windows

        /// <summary> 
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelWait = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // labelWait
            // 
            this.labelWait.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelWait.Font = new System.Drawing.Font("Tahoma", 10F);
            this.labelWait.Location = new System.Drawing.Point(0, 0);
            this.labelWait.Name = "labelWait";
            this.labelWait.TabIndex = 0;
            this.labelWait.Text = "Загрузка...";
            this.labelWait.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // MoneyTransferForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(760, 722);
            this.Controls.Add(this.labelWait);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MoneyTransferForm";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Load += MoneyTransferFormLoadAsync;
            this.ResumeLayout(false);
        }
        #endregion
    }
}
