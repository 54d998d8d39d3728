/*
 * Opens a browser window whose address comes from an IWebviewHostAddressProvider and whose look
 * comes from WebviewHostParams. The constructor builds the form and the browser. The Load handler
 * asks the provider for the address and starts navigation. Each successful navigation then hides
 * the wait label and may hide the scrollbars or fit the height to the page.
 */
using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using GUI.Controls.Browser;
using SELRABEX.Common.Helpers;

namespace GUI.Views.Forms
{
    /// <summary>
    /// How a web page window looks: its size, whether it can be resized, whether it takes the
    /// page's height, whether the page's scrollbars are hidden.
    /// </summary>
    public class WebviewHostParams
    {
        public Size Size { get; set; } = new Size(760, 722);
        public bool IsResizable { get; set; }
        public bool AutoSize { get; set; }
        public bool HideScroll { get; set; }
    }

    /// <summary>
    /// An address known beforehand (e.g. a help page).
    /// </summary>
    public class SimpleWebviewHostAddressProvider : IWebviewHostAddressProvider
    {
        private readonly string _address;

        public SimpleWebviewHostAddressProvider(string address)
        {
            _address = address;
        }

        /// <summary>
        /// Returns an already completed task, so the form's await continues at once.
        /// </summary>
        public Task<string> GetAddress()
        {
            return Task.FromResult(_address);
        }
    }

    /// <summary>
    /// A window showing the web page of its address provider in the browser (help); Escape
    /// closes it.
    /// </summary>
    public class WebviewHostForm : XtraForm
    {
        private readonly IWebviewHostAddressProvider _addressProvider;
        private readonly WebviewHostParams _params;
        private readonly IBrowser _browser = ADForm.BrowserFactory.CreateBrowser();
        private readonly Label _labelWait;

        public WebviewHostForm(IWebviewHostAddressProvider addressProvider, WebviewHostParams param)
        {
            _addressProvider = addressProvider;
            // A null param falls back to the defaults set in WebviewHostParams.
            _params = param ?? new WebviewHostParams();

            _labelWait = new Label
            {
                Dock = DockStyle.Fill,
                Font = new Font("Tahoma", 10F),
                Text = "Загрузка...",
                TextAlign = ContentAlignment.MiddleCenter
            };
            SuspendLayout();
            ClientSize = _params.Size;
            // A fixed window also gets no maximize box. Minimize is never offered.
            FormBorderStyle = _params.IsResizable ? FormBorderStyle.Sizable : FormBorderStyle.FixedSingle;
            MaximizeBox = _params.IsResizable;
            MinimizeBox = false;
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterScreen;
            Controls.Add(_labelWait);

            _browser.Initialize(this);
            _browser.KeyboardHandler = key => { if (key == 27) Close(); };
            _browser.AfterNavigationHandler = AfterNavigation;
            _browser.Control.Dock = DockStyle.Fill;
            Controls.Add(_browser.Control);
            _browser.Control.BringToFront();
            ResumeLayout();

            // The address is requested only when the form loads, so the window can show before the
            // provider answers.
            Load += WebviewHostForm_Load;
        }

        protected override bool SupportAdvancedTitlePainting => false;

        private async void WebviewHostForm_Load(object sender, EventArgs e)
        {
            try
            {
                string url = await _addressProvider.GetAddress();
                // A null or empty address leaves the page blank without an error.
                if (!string.IsNullOrEmpty(url))
                    _browser.Load(new Uri(url));
            }
            catch (Exception ex)
            {
                // Nothing awaits this async void handler, so errors are caught here: a failing
                // provider, or a malformed address that makes new Uri throw. Each is logged and
                // shown to the user.
                LogFileManager.AddError(nameof(WebviewHostForm), ex, "error");
                XtraMessageBox.Show(ex.Message, "Ошибка");
            }
        }

        private async void AfterNavigation(bool success, Uri uri)
        {
            // A failed navigation changes nothing, and the wait label stays hidden or shown as it
            // was.
            if (!success)
                return;
            _labelWait.Hide();
            try
            {
                // The scripts run in order, so the scrollbars are hidden before the body's height
                // is measured.
                if (_params.HideScroll)
                    await _browser.InvokeScriptAsync("eval", "document.querySelector('body').style.overflow='hidden'");
                if (_params.AutoSize)
                {
                    string result = await _browser.InvokeScriptAsync("eval", "document.querySelector('body').clientHeight");
                    int height;
                    // Only the height follows the page. For example, a result of "640" with the
                    // default size gives a client area of 760 by 640. A result that is not an
                    // integer leaves the size unchanged.
                    if (int.TryParse(result, out height))
                        ClientSize = new Size(ClientSize.Width, height);
                }
            }
            catch (Exception ex)
            {
                // Script failures are only logged, and the page stays shown.
                LogFileManager.AddError(nameof(WebviewHostForm), ex, "error");
            }
        }
    }
}
